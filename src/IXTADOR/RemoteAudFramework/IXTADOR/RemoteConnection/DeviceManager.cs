/*
 * Connects the remote audiometry framework to an instrument and keeps the interfaces it gets from
 * it. DeviceManager either receives hardware from a caller or, for a direct connection, borrows it
 * through the static HardwareManager. ConfigureRemoteAud then checks the feature license and
 * switches the device to remote PC control. It creates the audiometer measurement and
 * RemoteTestLogic, rejects hardware that fails the high-frequency calibration check, and activates
 * the logic. HardwareManager asks the instrument service over a local named pipe to release the
 * instrument, then hands out one cached hardware instance, retrying up to five times. Its static
 * fields are shared by every caller.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Security;
using System.ServiceModel;
using System.Threading;
using ValbeLia.AudiometryPrivateInterface;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Spirit.SpiritHardware;
using Audiometer = IXTADOR.RemoteAudFramework.Models.Audiometer;
using Ixtador.Spirit.ClinicInformation.Interface;
using AUDCommonCE.FileSystem;
using AUDCommonCE.SpeechWaveData;
using ISession = Ixtador.Spirit.ClinicInformation.Interface.ISession;
using log4net;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using System.Reflection;

#endregion

namespace IXTADOR.RemoteAudFramework.IXTADOR.RemoteConnection
{
    /// <summary>
    /// Holds the connected device and the interfaces taken from it. All of them are filled only by
    /// ConfigureRemoteAud, so ConnectToDevice or ConfigureDeviceManagerFromIS must succeed before
    /// the properties or SetPcControlMode are used.
    /// </summary>
    public class DeviceManager : IDeviceManager
    {
        private ILog Logger ;

        /// <summary>
        /// IsHighFreqCalibrated starts true. Only a failed calibration check in ConfigureRemoteAud
        /// sets it false, and nothing in this class sets it back.
        /// </summary>
        public DeviceManager()
        {
            Logger = LogManager.GetLogger(typeof(IDeviceManager));
            IsHighFreqCalibrated = true;
        }

        /// <summary>
        /// Chains to the default constructor so the logger exists. It only stores the device;
        /// nothing is configured until ConfigureRemoteAud runs.
        /// </summary>
        public DeviceManager(IGeneralHardware device)
            : this()
        {
            Device = device;
        }

        #region Properties

        public bool IsHighFreqCalibrated { get; set; }
        /// <summary>
        /// ConnectToDevice resets this to NA, and ConfigureRemoteAud moves it to Licensed or
        /// NotLicensed. It stays NA when the device is missing or not connected.
        /// </summary>
        public LicenseStatus LicenseState { get; set; }
        /// <summary>
        /// Set true on a passed license check and never set false here, so it can disagree with
        /// LicenseState after a later failed connect.
        /// </summary>
        public bool IsLicensed { get; set; }
        public IAudiometerKeyboard Keyboard { get; set; }
        public SpeechDataManager SpeechManager { get; set; }
        public Models.RemoteTestLogic RemoteLogic { get; set; }
        public ISession CurrentSession { get; set; }
        public IGeneralHardware Device { get; set; }
        public IFileHandler FileManager { get; set; }
        public IAudiometer Audiometer { get; set; }
        public IIxtadorRemoteAudiometry RemoteAud { get; set; }
        /// <summary>
        /// True only after ConfigureRemoteAud has passed the license and calibration checks. A
        /// calibration failure or Disconnect clears it, but a lost connection does not.
        /// </summary>
        public bool IsConnected { get; set; }

        /// <summary>
        /// Records the last requested value, not a mode read back from the device.
        /// </summary>
        private bool setPcMode = false;

        /// <summary>
        /// Set only by a direct ConnectToDevice and never cleared. It decides whether
        /// ConfigureRemoteAud creates a SpeechManager.
        /// </summary>
        private bool isDirect = false;

        /// <summary>
        /// The setter needs Device to expose IPcControlMode, and setting true also needs the
        /// RemoteLogic that ConfigureRemoteAud creates. It repeats the stop, switch, wait and
        /// activate sequence of a connection.
        /// </summary>
        public bool SetPcControlMode
        {
            get => setPcMode;
            set
            {
                setPcMode = value;

                IPcControlMode pcControlMode = Device.GetInterface<IPcControlMode>();

                // Set device mode to connect Remote Audiometry
                if (setPcMode)
                {
                    if (Device.RunningMeasurement != null && Device.RunningMeasurement.Running)
                    {
                        Device.RunningMeasurement.Stop();
                    }

                    pcControlMode.PcControlMode = PcControlMode.Remote;

                    // The running-measurement check repeats after the mode switch, so a
                    // measurement still running at that point is stopped before the wait.
                    if (Device.RunningMeasurement != null && Device.RunningMeasurement.Running)
                    {
                        Device.RunningMeasurement.Stop();
                    }

                    // Blocks the calling thread for two seconds before activation, as
                    // ConfigureRemoteAud also does.
                    Thread.Sleep(2000);
                    RemoteLogic.Activate();
                }
                else
                {
                    // This is needed to stop the IIxtadorRemoteAudiometry.Execute command so that the next one can be
                    // processed by the service
                    if (Device.RunningMeasurement != null && Device.RunningMeasurement.Running)
                    {
                        Device.RunningMeasurement.Stop();
                    }

                    pcControlMode.PcControlMode = PcControlMode.Attended;
                }
            }
        }

        #endregion

        /// <summary>
        /// Before a connection has created RemoteAud, this returns a default Guid instead of a
        /// session ID.
        /// </summary>
        public Guid GetCurrentSessionID()
        {
            if (RemoteAud != null)
            {
                return RemoteAud.SessionID;
            }

            return new Guid();
        }

        /// <summary>
        /// Unlike ConnectToDevice, this neither resets LicenseState nor sets isDirect. A
        /// SpeechManager is created only if an earlier direct connection left isDirect set.
        /// </summary>
        public bool ConfigureDeviceManagerFromIS(IGeneralHardware hardware)
        {
            Logger.Info("ConfigureDeviceManagerFromIS()");
            Device = hardware;
            return ConfigureRemoteAud();
        }

        /// <summary>
        /// Returns false whenever any process named GalvoTor runs, the same name used in the
        /// instrument service pipe address in HardwareManager.
        /// </summary>
        public bool ValidateCanConnect()
        {
            if(Process.GetProcessesByName("GalvoTor").Length > 0)
            {
                Logger.Info("Instrument Services Active");
                return false;
            }
               
            Logger.Info("Instrument Services Not Active");
            return true;
        }

        /// <summary>
        /// The timeout is passed to HardwareManager as seconds. A value of 0 or less makes
        /// CreateHwIntance return null: all five borrow attempts then fail, Device becomes null,
        /// and ConfigureRemoteAud logs an error and returns false. Connection types other than
        /// Direct use whatever Device is already set.
        /// </summary>
        public bool ConnectToDevice(ConnectionType connectionType, int timeout)
        {
            LicenseState = LicenseStatus.NA;

            Logger.Info("ConnectToDevice()");
            if (ConnectionType.Direct == connectionType)
            {
                // A direct connection takes the hardware over from the service. isDirect stays set
                // for later calls.
                Device = HardwareManager.BorrowHardware(PcControlMode.Remote, timeout);
                isDirect = true;
            }

            return ConfigureRemoteAud(); 
        }

        /// <summary>
        /// Returns false when the device is missing or disconnected, when the license check fails
        /// or throws, or when the calibration check fails. It returns true only after RemoteLogic
        /// has been activated.
        /// </summary>
        private bool ConfigureRemoteAud()
        {
            bool ret = false;
            if (Device != null && Device.Connected)
            {
                RemoteAud = Device.GetInterface<IIxtadorRemoteAudiometry>();

                try
                {
                    if (!RemoteAud.CheckFeatureLicense("IXTADOR-AMTAS"))
                    {
                        LicenseState = LicenseStatus.NotLicensed;
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the license check counts as NotLicensed. That includes
                    // the one thrown when the device returned no IIxtadorRemoteAudiometry
                    // interface.
                    Logger.Error(ex);
                    LicenseState = LicenseStatus.NotLicensed;
                    return false;
                }
                IsLicensed = true;
                LicenseState = LicenseStatus.Licensed;

                // A running measurement is stopped before the mode switch and before a new
                // audiometer measurement is created.
                if (Device.RunningMeasurement != null && Device.RunningMeasurement.Running)
                {
                    Device.RunningMeasurement.Stop();
                }

                IPcControlMode pcControlMode = Device.GetInterface<IPcControlMode>();
                pcControlMode.PcControlMode = PcControlMode.Remote;

                Audiometer = Device.CreateMeasurement<IAudiometer>();
                
                if (RemoteAud == null)
                {
                    return false;
                }
                CurrentSession = Device.GetInterface<ISession>();
                FileManager = Device.GetInterface<IFileHandler>();
                Keyboard = Device.GetInterface<IAudiometerKeyboard>();
                // Each successful call adds one more subscription. Disconnect and the calibration
                // failure path each remove one.
                Device.ConnectionLost += DeviceOnConnectionLost;
                ret = true;
                IsConnected = true;

               
                // Built from the same device and audiometer measurement that this manager exposes.
                RemoteLogic = new Models.RemoteTestLogic(Device, Audiometer);

                // When this check fails the method returns false after detaching the handler,
                // clearing IsConnected and returning the device to attended mode.
                if(!RemoteLogic.HighFrequencyCalibrated())
                {
                    // Audiometer, Keyboard and the other interfaces stay assigned, and
                    // LicenseState stays Licensed, even though the method reports failure.
                    IsHighFreqCalibrated = false;
                    Device.ConnectionLost -= DeviceOnConnectionLost;
                    IsConnected = false;
                    pcControlMode.PcControlMode = PcControlMode.Attended;
                    return false;
                }

                // Speech
                if (isDirect)
                {
                    // Speech data is read through a file system created on the device itself, and
                    // only for direct connections.
                    SpeechManager = new SpeechDataManager(FileSystemCreator.CreateFileSystem(Device));

                }
                Thread.Sleep(2000);
                RemoteLogic.Activate();

                Logger.Info("Connected ---");
            }
            else
            {
                Logger.Error("Error ---");
            }
            return ret;
        }

        /// <summary>
        /// Only logs. IsConnected and the stored interfaces are left as they were.
        /// </summary>
        private void DeviceOnConnectionLost()
        {
            Logger.Error("Error Lost connection to device");
        }

        /// <summary>
        /// Does nothing when Device is null. It leaves RemoteAud, Audiometer and the other
        /// interfaces assigned. It also leaves HardwareManager's in-use flag set, so the next
        /// borrow first disconnects the cached instance again.
        /// </summary>
        public void Disconnect()
        {
            if (Device != null)
            {
                if (Device.RunningMeasurement != null && Device.RunningMeasurement.Running)
                {
                    Device.RunningMeasurement.Stop();
                }

                Device.ConnectionLost -= DeviceOnConnectionLost;
                Device.Disconnect();

                IsConnected = false;
                Logger.Error("Disconnect()");
            }
        }
    }

    /// <summary>
    /// Provides functionality to manage a hardware connection and use of a hardware connection.
    /// 
    /// 
    /// </summary>
    
    public static class HardwareManager
    {
        private static readonly Type ClassType = typeof(HardwareManager);
        private static readonly ILog Logger = LogManager.GetLogger(ClassType);

        /// <summary>
        /// With the one-second pause after each failure, a borrow that never connects takes at
        /// least five seconds.
        /// </summary>
        private const int MaxConnectRetryCount = 5;

        #region Public Interface

        /// <summary>
        /// Raised after HardwareConnectionLost has cleared the cached instance.
        /// </summary>
        public static event ConnectionLostDelegate ConnectionLost;

        /// <summary>
        /// Returns the cached or a newly created instance through the Hardware property. Pipe
        /// errors are logged, not thrown, so a missing instrument service does not stop the borrow.
        /// </summary>
        private static IGeneralHardware BorrowHardware(int timeoutTimeSec)
        {
            Logger.Info("BorrowHardware time out in: " + timeoutTimeSec.ToString(CultureInfo.InvariantCulture));

            if (HwInUse)
            {
                Logger.Info("BorrowHardware - Hardware is in use Disconnect");

                Disconnect();
            }

            // Must be stored before Hardware is read, because CreateHwIntance returns null when it
            // is 0 or less.
            TimeOutTimeSec = timeoutTimeSec;

            using (ChannelFactory<IPrivateInterfaceService> instrumentServicesFactory =
                                new ChannelFactory<IPrivateInterfaceService>(
                                    new NetNamedPipeBinding(),
                                    new EndpointAddress("net.pipe://localhost/GalvoTor/PrivateServer")))
            {
                IPrivateInterfaceService instrumentService = instrumentServicesFactory.CreateChannel();
                try
                {
                    instrumentService.DisconnectInstrument(timeoutTimeSec);
                    Logger.Info("Instrument Service Disconnected");
                    Thread.Sleep(300);
                }
                catch(EndpointNotFoundException)
                {
                    // No endpoint on the pipe means the instrument service is not running, so
                    // there is nothing to release.
                    Logger.Info("Instrument Service Not Found");
                }
                catch (Exception ex)
                {
                    Logger.Error("Instrument Service disconnect unkown error: " + ex);
                }
                finally
                {
                    // Closing a faulted factory can throw. Swallowing it lets the method still
                    // reach the return.
                    try
                    {
                        instrumentServicesFactory.Close();
                    }
                    catch
                    {
                    }
                }
                Thread.Sleep(200);
            }

            return Hardware;
        }

        /// <summary>
        /// Returns null when no positive timeout was stored. Otherwise it returns the cached
        /// instance and marks it in use; every read of Hardware sets HwInUse.
        /// </summary>
        [SecurityCritical]
        private static IGeneralHardware CreateHwIntance()
        {
            if (TimeOutTimeSec <= 0)
            {
                return null;
            }

            if (HmHardware == null)
            {
                // The instance is created once and cached until a timer tick or a lost connection
                // clears it; Disconnect keeps it.
                HmHardware =
                    SpiritHardwareFactory.CreateHardware(16385,
                    typeof(IInstrument).Assembly.GetExportedTypes());
            }

            HwInUse = true;
            return HmHardware;
        }

        /// <summary>
        /// Both branches clear all three state fields, so the next borrow creates a fresh instance.
        /// Only a connected instance that is in use is disconnected first.
        /// </summary>
        private static void TimerTick(object sender)
        {
            Logger.Info("TimerTick complete");

            if (HmHardware != null && HwInUse && HmHardware.Connected)
            {
                HwInUse = false;
                HmHardware.Disconnect();
                TimeOutTimeSec = 0;
                HmHardware = null;
            }
            else
            {
                HwInUse = false;
                TimeOutTimeSec = 0;
                HmHardware = null;
            }
        }

        /// <summary>
        /// Turns any exception from BorrowHardware into a null return, logged at Info level.
        /// </summary>
        public static IGeneralHardware TryBorrowHardware(PcControlMode pcControlMode, int timeout)
        {
            IGeneralHardware hardware = null;
            try
            {
                hardware = BorrowHardware(pcControlMode, timeout);
            }
            catch (Exception ex)
            {
                Logger.Info("BorrowHardware, Exception: " + ex.ToString());
            }
            return hardware;
        }

        /// <summary>
        /// HandleProcessCorruptedStateExceptions lets this method's catch block also receive
        /// corrupted-state exceptions such as access violations thrown by the hardware layer.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public static IGeneralHardware BorrowHardware(PcControlMode pcControlMode, int timeout)
        {
            Logger.Info("BorrowHardware, Timeout in: " + timeout.ToString(CultureInfo.InvariantCulture));

            IGeneralHardware hardware = null;
            bool connected = false;
            var exceptionList = new List<Exception>();
            // Every attempt calls the private BorrowHardware again, so the service is asked to
            // release the instrument before each try. For example, if attempt one throws and
            // attempt two connects, the loop ends with one collected exception, which is not
            // logged.
            for (var retryCount = 0; retryCount < MaxConnectRetryCount && !connected; retryCount++)
            {
                Logger.Info("BorrowHardware, Timeout in: " + timeout.ToString(CultureInfo.InvariantCulture) +
                          " Retry index = " + retryCount.ToString(CultureInfo.InvariantCulture));
                hardware = BorrowHardware(timeout);
                if (hardware != null)
                {
                    try
                    {
                        // An already connected instance is used as it is, without calling Connect.
                        connected = hardware.Connected ||
                                    hardware.Connect(0);
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are kept and logged only if every attempt fails.
                        exceptionList.Add(ex);
                    }
                }

                if (!connected)
                {
                    Logger.Info("BorrowHardware, Not connected. Try connect: " +
                                "Retry index = " + retryCount.ToString(CultureInfo.InvariantCulture));
                    
                    // The pause also follows the last failed attempt.
                    Thread.Sleep(1000);
                }
            }

            // Null here means the last attempt got no instance, for example because the timeout
            // was 0 or less.
            if (hardware == null)
            {
                Logger.Info("BorrowHardware, No HmHardware. Return null");
                return null;
            }
            // The mode is written only when it differs from the requested one.
            if (connected)
            {
                Logger.Info("hardware connected");
                IPcControlMode pcControlMode1 = hardware.GetInterface<IPcControlMode>();
                if (pcControlMode1 != null && pcControlMode1.PcControlMode != pcControlMode)
                {
                    pcControlMode1.PcControlMode = pcControlMode;
                }
            }
            // Connected is checked again before subscribing. Each successful borrow of the same
            // cached instance adds another HardwareConnectionLost subscription unless Disconnect
            // removed the previous one.
            if (hardware.Connected)
            {
                hardware.ConnectionLost += HardwareConnectionLost;
            }
            else
            {
                Logger.Info("BorrowHardware, not connected");
                if (exceptionList.Count > 0)
                {
                    foreach (var ex in exceptionList)
                    {
                        Logger.Error("Exception encountered during connection attempt: " + ex);
                    }
                }
                return null;
            }

            Logger.Info("BorrowHardware, ConnectToInstrument success");
            return hardware;
        }

        private static IGeneralHardware Hardware { get { return CreateHwIntance(); } }

        #endregion

        #region Private Properties & Methods

        /// <summary>
        /// Shared state across all borrows: the cached instance, whether it is handed out, and the
        /// timeout it was borrowed with.
        /// </summary>
        private static IGeneralHardware HmHardware;
        private static bool HwInUse;
        private static int TimeOutTimeSec;
        private static Timer timer;

        /// <summary>
        /// Clearing the cache makes the next borrow create a new instance instead of reusing the
        /// lost one.
        /// </summary>
        private static void HardwareConnectionLost()
        {
            HmHardware = null;
            HwInUse = false;

            if (ConnectionLost != null)
            {
                ConnectionLost();
            }
        }

        /// <summary>
        /// HmHardware must not be null, since the unsubscribe runs outside the try. The instance
        /// stays cached, and HwInUse is cleared only when the hardware disconnect succeeds.
        /// </summary>
        public static void Disconnect()
        {
            HmHardware.ConnectionLost  -= HardwareConnectionLost;

            try
            {
                HmHardware.Disconnect();
                HwInUse = false;
            }
            catch (Exception ex)
            {
                Logger.Info("HardwareManager::Disconnect exception: " + ex);
            }
        }

        #endregion
    }

}
