namespace IXTADOR.RemoteAudFramework.RemoteCommands
{
    using System;

    /// <summary>
    /// Wave file exception.
    /// </summary>
    public class WaveFileNotFoundException : Exception
    {
    }

    /// <summary>
    /// Cd Exception
    /// </summary>
    public class CdNotFoundException : Exception
    {
    }

    /// <summary>
    /// Cd Not Set Exceptiion.
    /// </summary>
    public class CdNotSetException : Exception
    {
    }

    /// <summary>
    /// Word List not set.
    /// </summary>
    public class WordListNoSetException : Exception
    {
    }
}
