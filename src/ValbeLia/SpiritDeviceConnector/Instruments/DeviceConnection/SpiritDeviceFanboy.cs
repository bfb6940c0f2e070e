/*
 * Watches for a USB device with a given vendor and product id and keeps at most one connected
 * hardware object, publishing it through CurrentDeviceHardware. The constructor starts the
 * watcher; a device arrival, Start or ConnectToDevice creates and connects the hardware, and a
 * lost connection or Stop tears it down. One lock object guards the watcher, the current device
 * and the isStarting and isConnecting flags, while the slow work of creating, connecting and
 * disconnecting runs outside the lock, so concurrent callers return early instead of waiting.
 * Changes reach listeners as property-changed notifications raised when the published value is
 * assigned.
 */
namespace ValbeLia.SpiritDeviceConnector.Instruments.DeviceConnection
{
    using System;
    using System.Windows.Forms;
    using ValbeLia.IxtadorCore.Framework.Property;
    using ZALNERO.Common.GeneralHardware;
    using ZALNERO.Spirit.SpiritHardware;
    using log4net;
    using ValbeLia.PublicInterface;
    using ZALNERO.Common.Logic.Tools;

    /// <summary>
    /// top level of the "spirit device" sourcES
    /// </summary>
    public class SpiritDeviceFanboy : NotifyPropertyChanged
    {
        private static readonly Type ClassType = typeof(SpiritDeviceFanboy);

        private static readonly ILog Logger = LogManager.GetLogger(ClassType);

        /// <summary>
        /// Passed to the arrival watcher together with usbPid; hardware creation itself uses only
        /// usbPid.
        /// </summary>
        private readonly int usbVid;

        private readonly int usbPid;
        
        /// <summary>
        /// Guards usbDeviceArrivalWatcher, isStarting, currentDevice and isConnecting; it is never
        /// held while the watcher starts or stops or while a device connects or disconnects.
        /// </summary>
        private readonly object lockObject;

        private UsbDeviceArrivalWatcher usbDeviceArrivalWatcher;

        /// <summary>
        /// True while StartUsbWatcher builds a watcher outside the lock, so a second caller returns
        /// instead of creating another watcher.
        /// </summary>
        private bool isStarting;

        /// <summary>
        /// Lock-guarded field that decides whether a connect or disconnect is needed;
        /// currentDeviceProperty is set from it after the lock is released, so the two can briefly
        /// differ.
        /// </summary>
        private IGeneralHardware currentDevice;

        private readonly Property<IGeneralHardware> currentDeviceProperty;

        /// <summary>
        /// True while ConnectToDevice works outside the lock, so an arrival event and a direct call
        /// cannot both create hardware.
        /// </summary>
        private bool isConnecting;

        private readonly IxtadorInstruments deviceType;
 
        #region Properties

        /// <summary>
        /// Derived from the property expression, so the name raised in notifications matches the
        /// string SpiritDeviceSource filters on.
        /// </summary>
        public static readonly string CurrentDevicePropertyName = GetPropertyName(x => x.CurrentDeviceHardware);

        /// <summary>
        /// Device Hardware interface for the current device we are connected to, otherwise null if we are not connected.
        /// </summary>
        public IGeneralHardware CurrentDeviceHardware
        {
            get
            {
                // Returns the published value, which lags currentDevice until ConnectToDevice or
                // DisconnectFromInstrument assigns it.
                return this.currentDeviceProperty.Value;
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SpiritDeviceFanboy" /> class.
        /// </summary>
        /// <param name="usbVid">Device USB VID (vendor id) </param>
        /// <param name="usbPid">Device USB PID (product id) </param>
        /// <param name="deviceType">Device type that this fanny boy instance is targeted to manage </param>
        public SpiritDeviceFanboy(int usbVid, int usbPid, IxtadorInstruments deviceType)
        {
            this.lockObject = new object();

            this.usbVid = usbVid;
            this.usbPid = usbPid;
            this.deviceType = deviceType;

            PropertyFactory<SpiritDeviceFanboy> propertyFactory = new PropertyFactory<SpiritDeviceFanboy>(this.OnPropertyChangedEvent);
            // Binds currentDeviceProperty to CurrentDevicePropertyName and to
            // OnPropertyChangedEvent, which the factory received above.
            propertyFactory.CreateProperty(CurrentDevicePropertyName, ref this.currentDeviceProperty);

            // Start calls this again; the early return makes that repeat do nothing once a watcher
            // exists, and Start then tries a connection without waiting for an arrival.
            this.StartUsbWatcher();
        }

        public IxtadorInstruments DeviceType
        {
            get { return this.deviceType; }

        
        }

        private static string GetPropertyName(
            System.Linq.Expressions.Expression<Func<SpiritDeviceFanboy, object>> propertyExpression)
        {
            return ValbeLia.IxtadorCore.Util.TypeUtil.GetPropertyName(propertyExpression);
        }

        /// <summary>
        /// Start.
        /// </summary>
        public void Start()
        {
            this.StartUsbWatcher();
            this.ConnectToDevice();
        }

        private void StartUsbWatcher()
        {
            UsbDeviceArrivalWatcher stillInitializingArrivalWatcher = null;

            lock (this.lockObject)
            {
                // Returns if a watcher already exists or another thread is creating one.
                if (this.usbDeviceArrivalWatcher != null || this.isStarting)
                {
                    return;
                }

                // either way, we are now "starting"
                this.isStarting = true;
            }

            try
            {
                stillInitializingArrivalWatcher = new UsbDeviceArrivalWatcher(this.usbVid, this.usbPid);

                try
                {
                    stillInitializingArrivalWatcher.DeviceArrivedEvent += this.OnUsbDeviceArrived;
                    stillInitializingArrivalWatcher.DeviceDepartedEvent +=
                        OnUsbDeviceDeparted;
                    stillInitializingArrivalWatcher.Start();
                }
                catch (Exception)
                {
                    // Undo the hook-up for the event handlers.
                    var local = stillInitializingArrivalWatcher;
                    // Clearing the local before rethrowing makes the finally block store null, so
                    // no half-started watcher is kept and a later Start can try again.
                    stillInitializingArrivalWatcher = null;
                    local.DeviceArrivedEvent -= this.OnUsbDeviceArrived;
                    local.DeviceDepartedEvent -= OnUsbDeviceDeparted;
                    throw;
                }
            }
            finally
            {
                // Runs on success and failure alike, so isStarting is always reset and the field
                // holds either a started watcher or null.
                lock (this.lockObject)
                {
                    // Save the completed arrival watcher.
                    this.usbDeviceArrivalWatcher = stillInitializingArrivalWatcher;

                    // Mark that we are no longer starting.
                    this.isStarting = false;
                }
            }
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            // The device is dropped first; clearing the watcher afterwards makes any later arrival
            // events return early.
            this.DisconnectFromInstrument();
            this.StopUsbWatcher();
        }

        #region USB Device Arrived/Departed Handlers

        private void OnUsbDeviceArrived(Message message)
        {
            Logger.DebugFormat("OnUsbDeviceArrived, message = {0}.", message);

            // The watcher is null only after StopUsbWatcher, so arrivals during shutdown do not
            // reconnect.
            lock (this.lockObject)
            {
                // If we are in the process of shutting down, ignore
                if (this.usbDeviceArrivalWatcher == null)
                {
                    return;
                }
            }

            this.ConnectToDevice();
        }

        /// <summary>
        /// Connect to Device
        /// </summary>
        public void ConnectToDevice()
        {
            lock (this.lockObject)
            {
                // At most one connected device: returns if one is connected or a connection
                // attempt is already running.
                if (this.currentDevice != null || this.isConnecting)
                {
                    return;
                }

                this.isConnecting = true;
            }

            IGeneralHardware device = null;

            try
            {
                // Creates hardware for usbPid, searching the types exported by the assembly that
                // defines IInstrument.
                device = SpiritHardwareFactory.CreateHardware(
                    this.usbPid, typeof(Ixtador.Spirit.ClinicInformation.Interface.IInstrument).Assembly.GetExportedTypes());
                try
                {
                    // Fixed two-second pause between creating the hardware and connecting to it.
                    System.Threading.Thread.Sleep(2000);
                }
                catch (Exception ex)
                {
                    Logger.Debug(ex);
                }

                try
                {
                    // Connects using the serial the hardware reports; on false, device becomes
                    // null so the finally block publishes null.
                    if (!device.Connect(device.Serial))
                    {
                        device = null;
                        Logger.Warn("Failed to create connection to Spirit Hardware.");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    device = null;
                    Logger.WarnFormat("Failed to create connection to Spirit Hardware, error message = {0}.", ex.Message);
                    return;
                }

                // Subscribed only after a successful connection, so OnConnectionLost can tear this
                // device down later.
                device.ConnectionLost += this.OnConnectionLost;
            }
            catch (Exception ex)
            {
                device = null;
                Logger.ErrorFormat("Errpr connecting to Spirit Hardware, error message = {0}.", ex.Message);
                return;
            }
            finally
            {
                // Also runs after every early return: for example, when Connect returns false,
                // device is null, currentDevice stays null, isConnecting is cleared and null is
                // published again.
                lock (this.lockObject)
                {
                    this.currentDevice = device;
                    this.isConnecting = false;
                }

                this.currentDeviceProperty.Value = device;
            }
        }

        /// <summary>
        /// Disconnect
        /// </summary>
        public void DisconnectFromInstrument()
        {
            IGeneralHardware device = null;

            lock (this.lockObject)
            {
                if (this.currentDevice == null)
                {
                    return;
                }

                // Taking and clearing the device under the lock makes concurrent callers, such as
                // OnConnectionLost and Stop, disconnect it only once.
                device = this.currentDevice;
                this.currentDevice = null;
            }

            try
            {
                // Unsubscribing before Disconnect keeps OnConnectionLost from running for this
                // device while it is being closed.
                device.ConnectionLost -= this.OnConnectionLost;
                device.Disconnect();
            }
            finally
            {
                try
                {
                    // Any exception from publishing null, for example from a PropertyChanged
                    // listener, is swallowed here.
                    this.currentDeviceProperty.Value = null;
                }
                catch
                {
                }
            }
        }

        private void StopUsbWatcher()
        {
            UsbDeviceArrivalWatcher watcher = null;
            lock (this.lockObject)
            {
                if (this.usbDeviceArrivalWatcher == null)
                {
                    return;
                }

                // Same take-and-clear pattern as DisconnectFromInstrument, so the watcher is
                // stopped once even under concurrent Stop calls.
                watcher = this.usbDeviceArrivalWatcher;
                this.usbDeviceArrivalWatcher = null;
            }

            try
            {
                watcher.Stop();
            }
            finally
            {
                // Handlers are removed even if Stop throws.
                watcher.DeviceArrivedEvent -= this.OnUsbDeviceArrived;
                watcher.DeviceDepartedEvent -= OnUsbDeviceDeparted;
                AutoDispose.Cleanup();
            }
        }

        /// <summary>
        /// Only logs; teardown of a connected device happens through its ConnectionLost event.
        /// </summary>
        private static void OnUsbDeviceDeparted(Message message)
        {
            Logger.DebugFormat("OnUsbDeviceDeparted, message = {0}.", message);
        }

        private void OnConnectionLost()
        {
            Logger.Debug("In OnConnectionLost.");
            this.DisconnectFromInstrument();
        }

        #endregion
    }
}
