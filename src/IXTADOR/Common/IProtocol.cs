namespace IXTADOR.Common
{
    using System;

    /// <summary>
    /// A stored test protocol as the protocol lists see it.
    /// </summary>
    public interface IProtocol
    {
        string Name { get; set; }

        bool ReadOnly { get; }

        Guid Guid { get; set; }

        bool CurrentProtocol { get; set; }
    }
}
