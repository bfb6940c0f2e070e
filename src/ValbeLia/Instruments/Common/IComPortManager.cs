namespace ValbeLia.Instruments.Common
{
    using System;
    using System.IO.Ports;

    /// <summary>
    /// Shares the serial ports among instrument drivers. A registered driver is offered ports
    /// opened with its settings; answering true keeps the port, false hands it to the next driver.
    /// The host hands its manager to each driver.
    /// </summary>
    public interface IComPortManager
    {
        void Register(string moniker, Func<SerialPort, bool> offer, int baudRate, int dataBits,
                      Parity parity, StopBits stopBits, Handshake handshake, bool dtrEnable);

        void Unregister(string moniker);
    }
}
