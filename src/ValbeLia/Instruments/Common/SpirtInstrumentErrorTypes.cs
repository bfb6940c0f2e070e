namespace ValbeLia.Instruments.Common
{
    /// <summary>
    /// Why a transfer from a Spirit instrument failed.
    /// </summary>
    public enum SpirtInstrumentErrorTypes
    {
        NoConnectionToInstrument,
        MissingPatient,
        MissingSession
    }
}
