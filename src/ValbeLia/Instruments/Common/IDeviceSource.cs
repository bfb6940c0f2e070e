/*
 * Describes an instrument to consumers: its identity, an enabled flag and its latest session,
 * which RefreshMostRecentSession asks it to update; changes arrive through PropertyChanged.
 */
namespace ValbeLia.Instruments.Common
{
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

        XElement MostRecentSession { get; }

        void RefreshMostRecentSession();
    }
}
