namespace ValbeLia.Instruments.Common
{
    using System;
    using System.ComponentModel;
    using System.Xml.Linq;
    using ValbeLia.PublicInterface;

    /// <summary>
    /// An instrument that delivers sessions.
    /// </summary>
    public interface IDeviceSource : INotifyPropertyChanged
    {
        IxtadorInstruments Instrument { get; }

        bool IsEnabled { get; }

        string SerialNumber { get; }

        Version FirmwareVersion { get; }

        XElement MostRecentSession { get; }

        void RefreshMostRecentSession();

        string GetCurrentXmlSession();
    }
}
