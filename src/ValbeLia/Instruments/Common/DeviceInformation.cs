namespace ValbeLia.Instruments.Common
{
    using System;
    using ValbeLia.PublicInterface;

    /// <summary>
    /// What is known about the instrument a device source manages.
    /// </summary>
    public class DeviceInformation
    {
        public IxtadorInstruments Instrument { get; set; }

        public Version FirmwareVersion { get; set; }

        public string SerialNumber { get; set; }

        public bool IsEnabled { get; set; }
    }
}
