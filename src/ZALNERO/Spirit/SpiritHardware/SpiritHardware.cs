/*
 * Drives a USB-attached device through a remote-control client and exposes it through the general
 * hardware interface. The constructor reads the company from the product id and builds the USB
 * link and the client, which is given the list of interface types it can proxy. Connect then
 * fetches the device's root object, sets the PC control mode, and caches the hardware interface,
 * product name and clock. Connect and Disconnect share one lock. Connection loss from either the
 * USB layer or the hardware clears the per-connection state. GetInterface answers some requests
 * locally and passes the rest to the hardware or the root object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using ZALNERO.Common.AutoRemoteStub;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.DeviceSync;
using ZALNERO.Common.InterfaceRemoteControl;
using ZALNERO.Common.License;
using ZALNERO.Common.StandardCommunication;
using ZALNERO.Common.UsbCommunication;
using ZALNERO.Spirit.SpiritHardware.Disconnected;
using System.Threading;

namespace ZALNERO.Spirit.SpiritHardware
{
    enum Company
    {
        /// <summary>
        /// Values sit in the top hex digit of a 16-bit product id: Evrovex is 0x0000, Dratelio
        /// 0x1000 and ValbeLia 0x4000.
        /// </summary>
        Evrovex = (0 * 0X1000),
        Dratelio = (1 * 0X1000),
        ValbeLia = (4 * 0X1000)
    }

    internal sealed class SpiritHardware : IGeneralHardware, ICommunicationControl, IPcControlMode
    {
        /// <summary>
        /// Created in the constructor. Replacing it through the Communication setter does not move
        /// the SurpriseRemoved subscription or the remote-control client.
        /// </summary>
        IStandardCommunication communication;
        readonly RemoteControlClientSide remoteControlClient;
        IMasterInterface master;
        IGeneralHardware hardware;
        readonly ImageFilesTransfer imageFilesTransfer;
        readonly ILicense disconnectedLicense;
        readonly IDeviceSync disconnectedDeviceSync;
        readonly bool setClockOnConnect;
        /// <summary>
        /// Overwritten in the constructor by the company default. Sent to the device on every
        /// Connect.
        /// </summary>
        PcControlMode pcControlMode = PcControlMode.TwoSided;
        /// <summary>
        /// Set true only when a Connect succeeds in TwoSided mode. Disconnect uses it to decide
        /// whether to stop a running measurement.
        /// </summary>
        bool inPcControlMode;
        IDeviceSync deviceSync;
        /// <summary>
        /// Filled by Connect and not reset by Disconnect, so GetInterface&lt;HardwareId&gt; still
        /// uses the last connected product's name.
        /// </summary>
        string productName = "Unknown";
        readonly object connectionLock = new object();
        readonly Company company;

        /// <summary>
        /// Matched exactly against Type.Namespace, so each sub-namespace must be listed on its own.
        /// </summary>
        readonly string[] namespaces = { 
	        "ZALNERO.Common.GeneralHardware",
	        "ZALNERO.Common.GeneralHardware.Audiometer",
	        "ZALNERO.Common.GeneralHardware.Audiometer.Calibration",
	        "ZALNERO.Common.GeneralHardware.Auxiliary",
	        "ZALNERO.Common.GeneralHardware.Calibration",
	        "ZALNERO.Common.GeneralHardware.Common.Calibration",
	        "ZALNERO.Common.GeneralHardware.DeviceSync",
	        "ZALNERO.Common.GeneralHardware.HardwareCalibration",
	        "ZALNERO.Common.GeneralHardware.Impedance",
	        "ZALNERO.Common.GeneralHardware.Impedance.Calibration",
            "ZALNERO.Common.License",
        };

        /// <summary>
        /// Full type names removed from the proxied set even though their namespace is listed
        /// above.
        /// </summary>
        readonly string[] exclutedInterfaces = {
	        "ZALNERO.Common.GeneralHardware.Auxiliary.IHardwareSetup",
	        "ZALNERO.Common.GeneralHardware.Auxiliary.ICodecSetup",
	        "ZALNERO.Common.GeneralHardware.Impedance.Calibration.IWideBandCalibration",
	        "ZALNERO.Common.GeneralHardware.Impedance.Calibration.Complex",
	        "ZALNERO.Common.GeneralHardware.Impedance.Calibration.CalibrationConfig",
	        "ZALNERO.Common.GeneralHardware.Impedance.Calibration.CalibrationOutput",
	        "ZALNERO.Common.GeneralHardware.Impedance.Calibration.TubeData",
            "ZALNERO.Common.GeneralHardware.Impedance.Calibration.EarTip",
	        "ZALNERO.Common.GeneralHardware.Impedance.Calibration.AirVec"            
        };

        public SpiritHardware(int pid, IEnumerable<Type> additionalTypes = null)
        {
            // Keeps only bits 12–15 of the pid. For example, 0x1234 gives 0x1000, which is
            // Dratelio. A pid such as 0x2000 gives an undeclared value, which makes
            // FindDefaultPcControlMode throw.
            company = (Company)(pid & 0xF000);
            // Only Evrovex devices get image transfer and the disconnected license and sync
            // objects. For the other companies these fields stay null.
            if (company == Company.Evrovex)
            {
                imageFilesTransfer = new ImageFilesTransfer();
                disconnectedLicense = new DisconnectedLicense();
                disconnectedDeviceSync = new DisconnectedDeviceSync();
            }
            
            pcControlMode = FindDefaultPcControlMode(company);
            setClockOnConnect = company == Company.Dratelio || company == Company.Evrovex;

            // These are static settings, so they apply to every UsbCommunication in the process,
            // not only this one.
            UsbCommunication.SlowestTransferRate = 4000;
            UsbCommunication.MinimalBulkSize = 64;

            communication = new UsbCommunication(pid) { TimeoutHandler = TimeoutHandler };

            communication.SurpriseRemoved += HardwareConnectionLost;

            Assembly[] assemblies =
            { 
                typeof (IGeneralHardware).Assembly,
                typeof (ILicense).Assembly 
            };


            // Pairs every public type from the two assemblies with its assembly. Both anchor types
            // may live in one assembly, in which case the list is simply that assembly twice.
            var universedInterfaces =
                from assembly in assemblies
                from type in assembly.GetExportedTypes()
                select new { assembly, type };


            var discoveredInterfaces = from 
                                       @as in universedInterfaces 
                                       where namespaces.Any(test => test == @as.type.Namespace) 
                                       select @as;

		    // Sorting by full name gives the client a fixed type order regardless of reflection
		    // order.
		    var selectedInterfaces = from 
                                     @as in discoveredInterfaces
                                     where !exclutedInterfaces.Contains(@as.type.FullName)
					                 orderby @as.type.FullName
                                     select @as;

            IEnumerable<Type> intfs = selectedInterfaces.Select(@as => @as.type);


            if (additionalTypes == null)
            {
                // Empty array so Concat below never receives null.
                additionalTypes = new Type[] { };
            }

            remoteControlClient = new RemoteControlClientSide(communication, intfs.Concat(additionalTypes));
        }

		public IList<long> DetectedHardware
        {
            get { return communication.FindDevices(); }
        }

        public long Serial
        {
            get
            {
                // Keeps the low 26 bits. For example, 0x4000001 gives 1.
                return communication.Serial & 0x3ffffff;
            }
        }

        public bool Connected
        {
            get
            {
                // Checked outside the lock. Only the communication state is read under it.
                if (hardware == null) return false;
                bool value;

                lock (connectionLock)
                {
                    value = communication.Connected;
                }
                return value;
            }
        }

        public bool Connect(long serialnumber)
        {
            lock (connectionLock)
            {
                // A live link to the requested device, or to any device when the serial is 0, is
                // reused. Otherwise the old link is torn down first. Monitor locks are re-entrant,
                // so calling Disconnect here inside the lock does not deadlock.
                if (hardware != null)
                {
                    if (hardware.Connected && (serialnumber == 0 || serialnumber == Serial))
                        return true;
                    Disconnect();
                }

                if (communication.Connect(serialnumber))
                {
                    // The client must be told of the connection before the root object can be
                    // fetched.
                    remoteControlClient.Connected();
                    master = remoteControlClient.GetRootObject();

                    //Set Pc Controller Mode
                    if (!master.SetPcControlledMode(pcControlMode))
                    {
                        // A device that rejects the mode is disconnected so no half-set-up link
                        // remains.
                        Disconnect();
                        return false;
                    }

                    hardware = master.GetInterface<IGeneralHardware>();

                    // Added to SurpriseRemoved from the constructor, so either source of loss runs
                    // the same handler.
                    hardware.ConnectionLost += HardwareConnectionLost;

					productName = hardware.ProductName;

                    if (setClockOnConnect)
                    {
                        var rtc = hardware.GetInterface<IRealTimeClock>();

                        //rtc can be null if the running firmware doesen't support it (for example in production test firmwares)
                        if (rtc != null)
                        {
                            // Pushes the PC's local time to the device.
                            rtc.DateTime = DateTime.Now;
                        }
                    }

                    if (ConnectionEstablished != null)
                    {
                        ConnectionEstablished();
                    }


                    inPcControlMode = pcControlMode == PcControlMode.TwoSided;

                    return true;
                }
                // Reached when the USB connect fails; Connect returns false without raising any
                // event.
                hardware = null;
                return false;
            }
        }

        public void Disconnect()
        {
            lock (connectionLock)
            {
                // A running measurement is stopped only when the PC has two-sided control.
                if (RunningMeasurement != null && inPcControlMode)
                {
                    RunningMeasurement.Stop();
                }

                if (remoteControlClient.Communication.Connected)
                {
                    if (remoteControlClient != null)
                    {
                        // The client is cleaned up, the root re-fetched so it can be told
                        // NoPcControl, then cleaned up again before the USB link closes.
                        remoteControlClient.CleanUp();
                        master = remoteControlClient.GetRootObject();
                    }

                    if (master != null)
                    {
                        master.SetPcControlledMode(PcControlMode.NoPcControl);
                    }

                    if (remoteControlClient != null)
                    {
                        remoteControlClient.CleanUp();
                    }

                    communication.Disconnect();
                }


                // Cleared even when the link was already down, so later calls see a disconnected
                // state.
                master = null;
                hardware = null;
                deviceSync = null;

                if (imageFilesTransfer != null) imageFilesTransfer.FileHandler = null;
            }
            // Runs after the lock is released.
            inPcControlMode = false;
        }

        public ConnectionType ConnectionType
        {
            get { return ConnectionType.Usb; }
        }

        public string ProductName
        {
            get
            {
                return productName;
            }
        }
        /// <summary>
        /// May return null if the measurement interface is unavailable for the current hardware or if not connected
        /// </summary>
        public T CreateMeasurement<T>()
        {
            // Not connected yields null for reference types rather than an exception.
            if (hardware == null) return default(T);
            try
            {
                T cm = hardware.CreateMeasurement<T>();
                var me = cm as IAudiometer;
                if (me == null) return cm;
                //initializes the audiometer interface so the calibration interface is avaliable later
                var unused = me.VirtualChannel1.HardwareChannel1;
                unused = me.VirtualChannel1.HardwareChannel2;
                unused = me.VirtualChannel2.HardwareChannel1;
                unused = me.VirtualChannel2.HardwareChannel2;
                unused = me.Monitor1;
                unused = me.Monitor2;
                return cm;
            }
            catch (GeneralErrorException)
            {
                // A measurement type the device rejects becomes null instead of an exception.
                return default(T);
            }
        }

        /// <summary>
        /// May return null if no measurement is running
        /// </summary>
        public IMeasurement RunningMeasurement
        {
            get
            {
                if (hardware == null) return null;
                try
                {
                    // A device that vanished or a stale proxy both yield null.
                    return hardware.RunningMeasurement;
                }
                catch (DeviceNotFoundException)
                {
                }
                catch (ObjectInvalidException)
                {
                }
                return null;
            }
        }


        /// <summary>
        /// May return null if the interface is unavailable from the current firmware or if not connected.
        /// </summary>
        public T GetInterface<T>()
        {
            var type = typeof(T);
            // Answered from the cached product name. An unmatched name falls through to the normal
            // lookup below.
            if (type == typeof(HardwareId))
            {
                switch (productName)
                {
                    case "AC640":
                        return (T)(object)HardwareId.AC640;
                    case "AT235":
                        return (T)(object)HardwareId.AT235;
                }
            }

            // Control-mode and communication-control requests return this object whether or not a
            // device is connected.
            if (type == typeof(IPcControlMode))
            {
                return (T)(object)this;
            }
            if (type == typeof(IImageFilesTransfer))
            {
                // The file handler is attached lazily on first request while connected, and is
                // cleared again on disconnect or loss. For non-Evrovex devices the result is null.
                if (imageFilesTransfer != null && imageFilesTransfer.FileHandler == null && hardware != null)
                {
                    imageFilesTransfer.FileHandler = hardware.GetInterface<IFileHandler>();
                }
                return (T)(object)imageFilesTransfer;
            }
            // When disconnected, only the license and sync objects built in the constructor are
            // available. Every other interface gives default(T).
            if (hardware == null)
            {
                if (type == typeof(ILicense))
                {
                    return (T)(object)disconnectedLicense;
                }
                if (type == typeof(IDeviceSync))
                {
                    return (T)(object)disconnectedDeviceSync;
                }
                return default(T);
            }
            if (type == typeof(IDeviceSync) && company == Company.Evrovex)
            {
                // Cached per connection and cleared by Disconnect and HardwareConnectionLost.
                if (deviceSync != null) return (T)(object)deviceSync;
                var fs = GetInterface<IFileHandler>();
                var folderName = fs.GetFolderPath(DirectoryLocation.Resources);
                // The sync implementation is shipped as assembly bytes in the device's resources
                // folder. A missing or empty file yields null.
                var assemblyImage = fs.GetFile(folderName + "deviceSync.dll");
                if (assemblyImage == null || assemblyImage.Length == 0) return default(T);
                var assemb = Assembly.Load(assemblyImage);
                // If the firmware offers its own sync interface, it is passed to the loaded type's
                // constructor next to the file handler. Otherwise only the file handler is passed.
                var sync = hardware.GetInterface<IDeviceSync>();
                if (sync != null)
                {
                    deviceSync = (IDeviceSync)assemb.CreateInstance("ZALNERO.Sprite.Hardware.DeviceSync.DeviceSync", false, BindingFlags.CreateInstance, null, new object[] { GetInterface<IFileHandler>(), sync }, null, null);
                }
                else
                {
                    deviceSync = (IDeviceSync)assemb.CreateInstance("ZALNERO.Sprite.Hardware.DeviceSync.DeviceSync", false, BindingFlags.CreateInstance, null, new object[] { GetInterface<IFileHandler>() }, null, null);
                }
                return (T)(object)deviceSync;
            }
            if (type == typeof(ICommunicationControl))
            {
                return (T)(object)this;
            }
            try
            {
                var ihwInterface = hardware.GetInterface<T>();
                // The hardware interface is tried first, then the root object.
                return ihwInterface != null ? ihwInterface : master.GetInterface<T>();
            }
            catch (GeneralErrorException)
            {
                //no error is shown because not availble interfaces are expected
                //a message is not print for not expected erros that may be spurio or we've to fix
                return default(T);
            }

        }
        public bool GetFeatureSupported(string name)
        {
            switch (name)
            {
                // These three names report true even when no device is connected.
                case "IAudiometer":
                case "IAudiometer.Tone":
                case "IAudiometer.Speech":
                    return true;
            }
            return hardware != null && hardware.Connected && hardware.GetFeatureSupported(name);
        }

        public event ConnectionLostDelegate ConnectionLost;

        public IStandardCommunication Communication
        {
            get { return communication; }
            set
            {
                communication = value;
                if (CommunicationChangedDelegate != null)
                {
                    CommunicationChangedDelegate(value);
                }
            }
        }

        public event CommunicationChangedDelegate CommunicationChangedDelegate;

        public event ConnectionEstablishedDelegate ConnectionEstablished;

        PcControlMode IPcControlMode.PcControlMode
        {
            get
            {
                return pcControlMode;
            }
            set
            {
                // A mode the connected device rejects ends the connection.
                if (!TrySetPcControlMode(value)) Disconnect();
            }
        }

        public bool TrySetPcControlMode(PcControlMode newPcControlMode)
        {
            // The new mode is stored even if the device later rejects it. When disconnected, the
            // method returns true and the mode is applied on the next Connect.
            if (pcControlMode == newPcControlMode) return true;
            pcControlMode = newPcControlMode;

            return !Connected || master.SetPcControlledMode(pcControlMode);
        }

        /// <summary>
        /// Runs without the connection lock and sends nothing to the device. It only drops the
        /// per-connection objects and notifies listeners; master stays set until the next
        /// Disconnect.
        /// </summary>
        void HardwareConnectionLost()
        {
            hardware = null;
            deviceSync = null;
            if (imageFilesTransfer != null) imageFilesTransfer.FileHandler = null;
            if (ConnectionLost != null)
            {
                ConnectionLost();
            }
        }

        static PcControlMode FindDefaultPcControlMode(Company companyId)
        {
            switch (companyId)
            {
                case Company.Evrovex:
                case Company.Dratelio:
                    // Both return TwoSided, which is also the field's initial value.
                    return PcControlMode.TwoSided;
                case Company.ValbeLia:
                    return PcControlMode.InPcControl;
                default:
                    throw new ArgumentOutOfRangeException("companyId");
            }
        }

        static bool TimeoutHandler(WaitHandle waitResponse)
        {
            var stopHoldOldSW = new Stopwatch();
            stopHoldOldSW.Start();
            // Waits up to 20 seconds for the response. If that wait fails, the handle is polled
            // once more without waiting, and the method returns whether it is signaled by then.
            bool timeout = !waitResponse.WaitOne(20 * 1000);
            stopHoldOldSW.Stop();

            return !timeout || waitResponse.WaitOne(0);
        }
    }
}
