/*
 * Watches the AudioStarPro device source and opens a licensed remote session whenever it becomes
 * enabled. The session is torn down when the source is disabled or on Dispose. Connect creates a
 * DeviceManager and, only if it is configured, a facade. Stop undoes both, and leaves the fields
 * null so the next enabled event starts over. Both run under one lock, while QueueCommand reads
 * the facade without locking.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IXTADOR.RemoteAudFramework;
using IXTADOR.RemoteAudFramework.IXTADOR.RemoteConnection;
using log4net;
using Microsoft.Practices.Prism.PubSubEvents;
using ValbeLia.PublicInterface;
using ValbeLia.SpiritDeviceConnector.Instruments.DeviceConnection;

namespace ValbeLia.Source.ValbeLia.GalvoTor.AutomatedAudiometry
{
    /// <summary>
    /// Puts the AudioStar into remote mode when it connects, and builds the remote-audiometry
    /// facade once the instrument has granted the licence. On disconnect or Dispose the facade is
    /// stopped and the instrument leaves remote mode; its hardware stays connected to its source.
    /// </summary>
    public class AutomatedAudiometry : IAutomatedAudiometry
    {
        /// <summary>
        /// Returned by QueueCommand while there is no facade.
        /// </summary>
        private const int NotConnected = 1;

        /// <summary>
        /// Must match the embedded resource's name; if it does not, the stream is null and the
        /// StreamReader throws ArgumentNullException.
        /// </summary>
        private const string SchemaResourceName = "ValbeLia.Source.ValbeLia.GalvoTor.AutomatedAudiometry.RemoteCommand.xsd";

        private static readonly ILog Logger = LogManager.GetLogger(typeof(AutomatedAudiometry));

        /// <summary>
        /// Guards deviceManager and facade, because Connect and Stop can run from connection events
        /// and from Dispose at the same time.
        /// </summary>
        private readonly object sync = new object();

        private readonly IEventAggregator eventAggregator;

        private readonly SpiritDeviceSource audiometerSource;

        private DeviceManager deviceManager;

        private IRemoteAudiometryFacade facade;

        public AutomatedAudiometry(IEnumerable<SpiritDeviceSource> deviceSources, IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
            // Without an AudioStarPro source the instance stays inert: no subscription,
            // QueueCommand always gives 1, and Dispose only runs an empty Stop.
            this.audiometerSource = deviceSources.FirstOrDefault(source => source.Instrument == IxtadorInstruments.AudioStarPro);
            if (this.audiometerSource == null)
            {
                return;
            }

            this.audiometerSource.DeviceConnectionChanged += this.OnDeviceConnectionChanged;
            if (this.audiometerSource.IsEnabled)
            {
                // An already enabled source is connected at once rather than waiting for the next
                // change event.
                this.Connect();
            }
        }

        public int QueueCommand(XDocument command)
        {
            // Reads the field once, so a concurrent Stop that sets it to null cannot cause a
            // NullReferenceException between the check and the call.
            IRemoteAudiometryFacade current = this.facade;
            return current == null ? NotConnected : current.QueueCommand(command);
        }

        public void Dispose()
        {
            if (this.audiometerSource != null)
            {
                // Unsubscribing before Stop means a late event can no longer reconnect after
                // Dispose.
                this.audiometerSource.DeviceConnectionChanged -= this.OnDeviceConnectionChanged;
            }

            this.Stop();
        }

        private static string ReadSchema()
        {
            using (Stream stream = typeof(AutomatedAudiometry).Assembly.GetManifestResourceStream(SchemaResourceName))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        private void OnDeviceConnectionChanged(SpiritDeviceSource source)
        {
            if (source.IsEnabled)
            {
                this.Connect();
            }
            else
            {
                this.Stop();
            }
        }

        private void Connect()
        {
            lock (this.sync)
            {
                // A non-null manager means a connection is already in place, so repeated enabled
                // events do nothing.
                if (this.deviceManager != null)
                {
                    return;
                }

                var manager = new DeviceManager();
                // Stored before configuring, so the Stop below, called on failure, finds it and
                // clears it; a later enabled event then retries.
                this.deviceManager = manager;
                if (!manager.ConfigureDeviceManagerFromIS(this.audiometerSource.Device))
                {
                    Logger.Info("Remote audiometry not available: " + manager.LicenseState);
                    this.Stop();
                    return;
                }

                // The facade exists only once configuration has succeeded, and the schema is read
                // again on each connect.
                this.facade = new RemoteAudiometryFacade(ReadSchema(), this.eventAggregator, manager, true);
            }
        }

        private void Stop()
        {
            lock (this.sync)
            {
                if (this.facade != null)
                {
                    // The facade is stopped before the instrument leaves remote mode.
                    this.facade.Stop();
                    this.facade = null;
                }

                // Only a manager that reached remote mode has a mode to leave; Disconnect is not
                // called, because the hardware belongs to the device source.
                if (this.deviceManager != null && this.deviceManager.IsConnected && this.deviceManager.Device.Connected)
                {
                    this.deviceManager.SetPcControlMode = false;
                }

                // Cleared in every case, so the next Connect builds a fresh manager.
                this.deviceManager = null;
            }
        }
    }
}
