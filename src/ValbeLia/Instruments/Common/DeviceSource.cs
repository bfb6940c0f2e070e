/*
 * Base for the device sources: it owns a DeviceInformation record and exposes its instrument,
 * enabled flag, serial number and firmware version as read-only views of it. Subclasses implement
 * RefreshMostRecentSession and GetCurrentXmlSession, publish sessions through the protected
 * MostRecentSession setter, which raises PropertyChanged, and report failed transfers through
 * PostDeviceConnectionError, which raises DeviceTransferError.
 */
namespace ValbeLia.Instruments.Common
{
    using System;
    using System.ComponentModel;
    using System.Xml.Linq;
    using ValbeLia.PublicInterface;

    /// <summary>
    /// Base of the device sources: the instrument's identity and its most recent session.
    /// </summary>
    public abstract class DeviceSource : IDeviceSource
    {
        /// <summary>
        /// The property name passed with PropertyChanged, so listeners can compare against it
        /// instead of a literal.
        /// </summary>
        public static readonly string MostRecentSessionPropertyName = "MostRecentSession";

        private XElement mostRecentSession;

        protected DeviceSource(IxtadorInstruments instrument)
        {
            // Only Instrument is set here, so IsEnabled starts false and SerialNumber and
            // FirmwareVersion stay null until a subclass fills them in.
            this.DeviceInformation = new DeviceInformation { Instrument = instrument };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised when a transfer from the instrument fails.
        /// </summary>
        public event EventHandler<SpirtInstrumentErrorTypes> DeviceTransferError;

        public DeviceInformation DeviceInformation { get; private set; }

        public IxtadorInstruments Instrument
        {
            get { return this.DeviceInformation.Instrument; }
        }

        public bool IsEnabled
        {
            get { return this.DeviceInformation.IsEnabled; }
        }

        public string SerialNumber
        {
            get { return this.DeviceInformation.SerialNumber; }
        }

        public Version FirmwareVersion
        {
            get { return this.DeviceInformation.FirmwareVersion; }
        }

        /// <summary>
        /// Every set raises PropertyChanged, even with the same value, because the 61 port answers
        /// each one.
        /// </summary>
        public XElement MostRecentSession
        {
            get
            {
                return this.mostRecentSession;
            }

            protected set
            {
                this.mostRecentSession = value;
                // Copying the delegate first means a handler removed on another thread between the
                // check and the call cannot cause a null reference.
                var handler = this.PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(MostRecentSessionPropertyName));
                }
            }
        }

        public abstract void RefreshMostRecentSession();

        public abstract string GetCurrentXmlSession();

        protected void PostDeviceConnectionError(object sender, SpirtInstrumentErrorTypes errorType)
        {
            var handler = this.DeviceTransferError;
            if (handler != null)
            {
                handler(sender, errorType);
            }
        }
    }
}
