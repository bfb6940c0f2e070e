namespace ValbeLia.Instruments.Common
{
    /// <summary>
    /// Told each time a driver's connection status changes.
    /// </summary>
    public delegate void InstrumentConnectionHandler(ConnectionStatus connectionStatus);
}
