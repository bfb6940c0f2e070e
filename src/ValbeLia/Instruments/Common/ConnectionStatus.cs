namespace ValbeLia.Instruments.Common
{
    /// <summary>
    /// The state of a driver's link to its instrument.
    /// </summary>
    public enum ConnectionStatus
    {
        NotConnected,
        Connecting,
        Connected,
    }
}
