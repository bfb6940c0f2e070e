/*
 * Runs a tray-only application that watches three USB instrument sources, opens optional serial
 * data ports for two instruments, and exposes the device list to public and instrument services.
 * Main loads the shared configuration before Start, because Start and the facade threads read it.
 * Ports and devices are opened on background threads, so error and firmware dialogs are raised on
 * their own STA threads. Menu handlers on the UI thread read and write the same static fields and
 * configuration. Close_Click saves the last port names, calls Stop and ends the message loop begun
 * in Main.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Windows.Interop;
using ValbeLia.IxtadorCore.Util;
using ValbeLia.GalvoTor.Facades;
using System.Windows;
using System.Windows.Forms;
using ValbeLia.GalvoTor.Facades.Beldevia;
using ValbeLia.GalvoTor.Facades.TympStar;
using ValbeLia.GalvoTor.GUI;
using ValbeLia.GalvoTor.InstrumentServicePublicInterface;
using ValbeLia.GalvoTor.PublicInterface;
using ValbeLia.GalvoTor.Settings;
using ValbeLia.Properties;
using log4net;
using Microsoft.Practices.Prism.PubSubEvents;
using ValbeLia.Source.ValbeLia.AutomatedAudiometry;
using ValbeLia.Source.ValbeLia.GalvoTor.AutomatedAudiometry;
using ValbeLia.SpiritDeviceConnector.Instruments.DeviceConnection;
using System.Windows.Forms.Integration;
using ValbeLia.PublicInterface;
using IEventAggregator = Microsoft.Practices.Prism.PubSubEvents.IEventAggregator;

namespace ValbeLia.GalvoTor
{
    public class PropertyUtil
    {
        /// <summary>
        /// Forwards the lambda to TypeUtil, which gives the property name selected by the
        /// expression.
        /// </summary>
        public static string GetPropertyName<TType>(Expression<Func<TType, object>> propertyExpression)
        {
            return TypeUtil.GetPropertyName(propertyExpression);
        }
    }

    internal static class Program
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Program));
        /// <summary>
        /// Created already owned by this thread; the WaitOne in Main then tells a first instance
        /// from a later one holding no ownership.
        /// </summary>
        private static readonly Mutex Mutex = new Mutex(true, "{DAF53CEE-9DA7-43D4-92B5-31E05EC510C1}");

        #region private static members

        /// <summary>
        /// Vendor id passed to all three device sources; they differ only by product id.
        /// </summary>
        private const int usbVid = 0xEE2;    //3818 

        /// <summary>
        /// Appended to the common application data folder, so every user of the machine shares one
        /// configuration file.
        /// </summary>
        private const string ConfigurationPath = @"\ValbeLia\GalvoTor\Configuration.xml";
        private static FacadeConnector Ixtador61FacadeConnector;
        private static Ixtador61Facade ixtador61Facade;
        private static TympStarFacade tympStarFacade;
        private static SpiritDeviceSource audiostarDeviceSource;
        private static SpiritDeviceSource tympstarDeviceSource;
        private static SpiritDeviceSource pelloDeviceSource;
        private static InstrumentInterfaceService publicInterfaceService;
        private static IAutomatedAudiometry audomatedAudiometry;
        private static List<SpiritDeviceSource> deviceList;
        /// <summary>
        /// Port names shown in the about window: the opened port, null on failure, or the "not
        /// configured" phrase once the about window has run with that port disabled.
        /// </summary>
        private static string comPortBELDEVIA;
        private static string comPortTympStar;
        private static NotifyIcon notifyIcon;
        /// <summary>
        /// Each view model is created once and reused on every opening of its settings window; Main
        /// wires its Cancel and Save events a single time.
        /// </summary>
        private static readonly SerialSettingsViewModel ixtador61SerialSettingsViewModel = new SerialSettingsViewModel(Resources.Ixtador61DataPortPhrase);
        private static readonly SerialSettingsViewModel tympStarSerialSettingsViewModel = new SerialSettingsViewModel(Resources.TympStarDataPortPhrase);
        private static AboutWindow aboutWindow;
        private static ErrorView errorView;
        /// <summary>
        /// Shared by both settings menus, so only one serial settings window can be open at a time,
        /// whichever instrument it is for.
        /// </summary>
        private static SerialPortSettingsWindow SerialPortSettingsWindow;
        private static InstrumentServiceService instrumentServiceService;

        #region configuration Options

        private static string configurationPath;
        private static Configuration configuration;

        #endregion // configuration OPtions

        #endregion // private static Members

        private static IEventAggregator eventAggregator;

        /// <summary>
        /// WPF windows shown from menu handlers need the main thread to be a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            try
            {
                Logger.Info("Starting...");

                Logger.InfoFormat(Environment.OSVersion.ToString());

                var assembly = Assembly.GetExecutingAssembly();
                var fvi = FileVersionInfo.GetVersionInfo(assembly.Location);
                Logger.InfoFormat("Instrument Service Version {0}", fvi.FileVersion);

                // A zero timeout makes this a non-blocking test; false means another process owns
                // the mutex, so this instance logs and leaves.
                if (!Mutex.WaitOne(TimeSpan.Zero, true))
                {
                    Logger.Warn("Application is already running");
                    System.Windows.Forms.Application.Exit();
                    return;
                }

                eventAggregator = new EventAggregator();

                // Must be loaded before Start, which copies AutoUpdateDateTime into each device
                // source and lets the facade threads read port settings.
                configurationPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + ConfigurationPath;
                configuration = Configuration.Load(configurationPath);

                // Constructing the service opens its named pipe endpoint right away.
                instrumentServiceService = new InstrumentServiceService();

                notifyIcon = new NotifyIcon
                {
                    Icon = Resources.IXTADOR_Icon_Satellite,

                    Visible = true
                };

                var menu = new ContextMenu();
                menu.MenuItems.Add(Resources.AboutPhrase, About_Click);
                menu.MenuItems.Add(Resources.Ixtador61SerialPortSettingsPhrase, OnIxtador61SerialSettings);
                menu.MenuItems.Add(Resources.TympStarSerialPortSettingsPhrase, OnTympStarSerialSettings);
                menu.MenuItems.Add(Resources.ClosePhrase, Close_Click);

                // Start only spawns threads and returns, so the tray icon and menu are ready while
                // ports and devices are still opening.
                Start();

                notifyIcon.ContextMenu = menu;

                // Subscribed once here; the handlers stay attached however often the settings
                // windows are opened.
                ixtador61SerialSettingsViewModel.Cancel += OnIxtador61SerialSettingsCancel;
                ixtador61SerialSettingsViewModel.Save += OnIxtador61SerialSettingsSave;

                tympStarSerialSettingsViewModel.Cancel += OnTympStarSerialSettingsCancel;
                tympStarSerialSettingsViewModel.Save += OnTympStarSerialSettingsSave;

                // Runs a message loop with no main form; it returns only when Close_Click calls
                // Application.Exit.
                System.Windows.Forms.Application.Run();
            }
            catch (Exception exception)
            {
                // Any startup exception is logged and Main returns, ending the process.
                Logger.Error(exception);
            }
        }

        /// <summary>
        /// Builds the three device sources, shares one list of them with the public interface and
        /// automated audiometry, then opens both data ports and starts the devices on three
        /// separate threads.
        /// </summary>
        private static void Start()
        {
            audiostarDeviceSource = new SpiritDeviceSource(usbVid, 16385, IxtadorInstruments.AudioStarPro) { UpdateDateTime = configuration.AutoUpdateDateTime };
            tympstarDeviceSource = new SpiritDeviceSource(usbVid, 16386, IxtadorInstruments.TympStarPro) { UpdateDateTime = configuration.AutoUpdateDateTime };
            pelloDeviceSource = new SpiritDeviceSource(usbVid, 16387, IxtadorInstruments.Pello) { UpdateDateTime = configuration.AutoUpdateDateTime };


            deviceList = new List<SpiritDeviceSource>
            {
                audiostarDeviceSource,
                tympstarDeviceSource,
                pelloDeviceSource
            };


            publicInterfaceService = new InstrumentInterfaceService(deviceList);

            publicInterfaceService.DeviceConnectionChanged += OnDeviceConnectionChanged;

            // Gets the same list and the event aggregator built in Main.
            audomatedAudiometry = new AutomatedAudiometry(deviceList, eventAggregator);

            // The device sources above exist before these threads start, because the facade
            // threads attach them to their facades.
            var ixtador61Devicetask = new Thread(StartIxtador61Facade) { Name = "IXTADOR 61 Dataport" };
            ixtador61Devicetask.Start();

            var tympStarDeviceTask = new Thread(StartTympStarFacade) { Name = "TympStar Dataport" };
            tympStarDeviceTask.Start();


            var devicesTask = new Thread(StartDevices) { Name = "Start Devices" };
            devicesTask.Start();

        }

        /// <summary>
        /// Runs on its own thread so starting the sources does not block the tray message loop.
        /// </summary>
        private static void StartDevices()
        {
            audiostarDeviceSource.Start();
            tympstarDeviceSource.Start();
            pelloDeviceSource.Start();
        }

        /// <summary>
        /// Tears down in reverse: public interface and automated audiometry first, then the about
        /// window, then the data port facades.
        /// </summary>
        private static void Stop()
        {
            publicInterfaceService.Close();
            publicInterfaceService.DeviceConnectionChanged -= OnDeviceConnectionChanged;

            audomatedAudiometry.Dispose();
            instrumentServiceService = null;

            if (aboutWindow != null)
                aboutWindow.Close();
            // Errors while releasing ports are swallowed so shutdown can continue to
            // Application.Exit.
            try
            {
                if (Ixtador61FacadeConnector != null)
                    Ixtador61FacadeConnector.Dispose();
                Ixtador61FacadeConnector = null;
                if (ixtador61Facade != null)
                {
                    // The facade's stream comes from the connector; it is closed and cleared here
                    // after the connector is disposed.
                    ixtador61Facade.Stream.Close();
                    ixtador61Facade.Stream = null;
                }
                ixtador61Facade = null;

                if (tympStarFacade != null)
                    tympStarFacade.Dispose();
                tympStarFacade = null;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the first data port through a FacadeConnector and binds it to the AudioStar
        /// source, or does nothing when that port is disabled in the configuration.
        /// </summary>
        private static void StartIxtador61Facade()
        {
            if (!configuration.EnableIxtador61DataPort)
                return;

            // Port choice uses the saved manual flag and the last saved port name.
            Ixtador61FacadeConnector = new FacadeConnector(IxtadorInstruments.AudioStarPro, configuration.Ixtador61ManualPortSetting, configuration.Ixtador61LastComPort);

            ixtador61Facade = new Ixtador61Facade
            {
                Stream = Ixtador61FacadeConnector.FacadeStream,
                AudiogramSource = audiostarDeviceSource
            };
            // A non-null port name is taken as success; null triggers the error dialog below.
            comPortBELDEVIA = Ixtador61FacadeConnector.LastSerialPortName;
            if (comPortBELDEVIA != null) return;
            // The dialog is modal and needs an STA thread, so it gets its own thread instead of
            // blocking this port thread.
            var error = new Thread(() =>
                                   ShowError(string.Format("{0} {1}" ,Resources.UnableToOpen61DataPortPhrase, comPortBELDEVIA)));
            error.SetApartmentState(ApartmentState.STA);
            error.Start();
        }

        /// <summary>
        /// Opens the TympStar data port and binds it to the TympStar source, or returns when that
        /// port is disabled.
        /// </summary>
        private static void StartTympStarFacade()
        {
            if (!configuration.EnableTympStarDataPort)
                return;

            tympStarFacade = new TympStarFacade(configuration.TympStarManualPortSetting, configuration.TympStarLastComPort, tympstarDeviceSource);
            
             comPortTympStar = tympStarFacade.LastSerialPortName;
            
            // Both an open port and a known port name are needed; otherwise an error dialog
            // appears on a new STA thread.
            if (tympStarFacade.IsPortOpen && comPortTympStar != null) 
                return;

            var error = new Thread(() => ShowError(string.Format("{0} {1}" , Resources.UnableToOpenTympStarDataPortPhrase, comPortTympStar)));
            error.SetApartmentState(ApartmentState.STA);
            error.Start();
        }

        /// <summary>
        /// Raised by the public interface service whenever a device source changes; the tray text
        /// is refreshed for every change.
        /// </summary>
        private static void OnDeviceConnectionChanged(SpiritDeviceSource device)
        {
            UpdateNotificationText();

            // For a source that is not enabled, only the tray text changes: no firmware check and
            // no balloon.
            if (!device.IsEnabled)
                return;

            var firmwareErrors = CheckDeviceVersion();
            if (firmwareErrors.Count > 0)
            {
                // The firmware list goes to a new STA thread so the modal dialog does not block
                // this event handler.
                var showError = new Thread(ShowVersionError);
                showError.SetApartmentState(ApartmentState.STA);
                showError.Start(firmwareErrors);
            }

            UpdateBalloonTipText();
        }

        /// <summary>
        /// Checks only the AudioStar and Pello sources; a null firmware version adds nothing, so
        /// sources not yet reporting one pass.
        /// </summary>
        private static List<string> CheckDeviceVersion()
        {
            var firmwareErrors = new List<string>();

            // AudioStar needs major 1 and minor at least 2: 1.2 and 1.5 pass, while 1.1 and 2.0
            // are reported.
            if (audiostarDeviceSource.FirmwareVersion != null && (audiostarDeviceSource.FirmwareVersion.Major != 1 || audiostarDeviceSource.FirmwareVersion.Minor < 2))
            {
                firmwareErrors.Add(String.Format("{0} {1} {2}",Resources.FirmwareVersionNotSupportedPhrase,audiostarDeviceSource.Instrument, audiostarDeviceSource.FirmwareVersion)); 
            }

            if (pelloDeviceSource.FirmwareVersion != null)
            {
                // Pello needs major 1 and minor at least 1: 1.0 is reported, 1.1 passes.
                if (pelloDeviceSource.FirmwareVersion.Major != 1 || pelloDeviceSource.FirmwareVersion.Minor < 1)
                {
                    firmwareErrors.Add(String.Format("{0} {1} {2}",Resources.FirmwareVersionNotSupportedPhrase,pelloDeviceSource.Instrument, pelloDeviceSource.FirmwareVersion));
                }
            }
            return firmwareErrors;
        }

        #region Error UI

        /// <summary>
        /// The view model's Close event ends the ShowDialog call on the thread that opened the
        /// error window.
        /// </summary>
        private static void errorViewModel_Close()
        {
            errorView.Close();
        }

        /// <summary>
        /// Runs on a caller-made STA thread; ShowDialog blocks that thread until the window closes,
        /// then the field is cleared so a later error opens a new window.
        /// </summary>
        private static void ShowError(string message)
        {
            // While a window is open, further messages are not added; the existing window is only
            // raised.
            if (errorView == null)
            {
                var errorViewModel = new ErrorViewModel(new List<string> {message});
                errorViewModel.Close += errorViewModel_Close;
                errorView = new ErrorView {DataContext = errorViewModel};
                // Lets keyboard input reach a WPF window shown from a WinForms-driven application.
                ElementHost.EnableModelessKeyboardInterop(errorView);

                errorView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                errorView.ShowDialog();

                errorView = null;
            }
            else
                errorView.RequestBringToFront();
        }

        /// <summary>
        /// Thread-start variant of ShowError, taking the firmware error list as an object.
        /// </summary>
        private static void ShowVersionError(object versionErrors)
        {
            if (errorView == null)
            {
                // A parameter that is not a List<string> is ignored without showing anything.
                var errors = versionErrors as List<string>;
                if (errors == null)
                    return;
                var errorViewModel = new ErrorViewModel(errors);
                errorViewModel.Close += errorViewModel_Close;
                errorView = new ErrorView {DataContext = errorViewModel};
                ElementHost.EnableModelessKeyboardInterop(errorView);

                errorView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                errorView.ShowDialog();

                errorView = null;
            }
            else
                errorView.RequestBringToFront();
        }

        #endregion // Error UI

        #region Notification

        /// <summary>
        /// The balloon text is copied from the tray text and shown for ten seconds unless it is
        /// empty, which happens when no source is enabled.
        /// </summary>
        private static void UpdateBalloonTipText()
        {
            // All of our tips are about connection so always set the tip to the current text
            notifyIcon.BalloonTipText = notifyIcon.Text;
            //Only show the balloon tip if the tip is not empty
            if (notifyIcon.BalloonTipText != string.Empty)
                notifyIcon.ShowBalloonTip(10000);
        }

        private static void UpdateNotificationText()
        {
            // Lock held on the icon so concurrent connection events don't interleave while
            // rebuilding the text.
            lock (notifyIcon)
            {
                var audiostarDeviceText = audiostarDeviceSource.IsEnabled ? audiostarDeviceSource.Instrument.ToString() : String.Empty;
                var tympstarDeviceText = tympstarDeviceSource.IsEnabled ? tympstarDeviceSource.Instrument.ToString() : String.Empty;  
                var pelloDeviceText = pelloDeviceSource.IsEnabled ? pelloDeviceSource.Instrument.ToString() : String.Empty;

                // Text is rebuilt from scratch in a fixed order, AudioStar, Pello, TympStar, each
                // but the last followed by a newline: with AudioStar and TympStar enabled it
                // becomes two lines.
                notifyIcon.Text = string.Empty;

                if (audiostarDeviceSource.IsEnabled)
                    notifyIcon.Text += audiostarDeviceText + "\n";
                if (pelloDeviceSource.IsEnabled)
                    notifyIcon.Text += pelloDeviceText + "\n";
                if (tympstarDeviceSource.IsEnabled)
                    notifyIcon.Text += tympstarDeviceText;
            }
        }

        #endregion // Notification 

        #region Click Events

        #region Main context menu

        /// <summary>
        /// Menu handler; the dialog runs modally on the UI thread, and a second click while it is
        /// open only brings it forward.
        /// </summary>
        private static void About_Click(object sender, EventArgs e)
        {
            if (aboutWindow == null)
            {
                // Firmware errors are recomputed on each opening so the window shows the current
                // device versions.
                var firmwareErrors = CheckDeviceVersion();

                // Replaces the stored port name with the "not configured" phrase for a disabled
                // port, changing the shared field as well.
                if (!configuration.EnableIxtador61DataPort)
                    comPortBELDEVIA = Resources.NotConfiguredPhrase;
                if (!configuration.EnableTympStarDataPort)
                    comPortTympStar = Resources.NotConfiguredPhrase;

                var aboutViewModel = new AboutViewModel(deviceList, firmwareErrors, comPortBELDEVIA, comPortTympStar)
                {
                    AutoUpdateDateTime = configuration.AutoUpdateDateTime
                };
                aboutViewModel.Close += aboutViewModel_Close;
                aboutWindow = new AboutWindow { DataContext = aboutViewModel };
                ElementHost.EnableModelessKeyboardInterop(aboutWindow);

                aboutWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                // Subscribed only while the dialog is open and removed after ShowDialog returns,
                // so a closed view model no longer updates devices.
                aboutViewModel.PropertyChanged += OnAboutWindowPropertyChanged;
                aboutWindow.ShowDialog();
                aboutViewModel.PropertyChanged -= OnAboutWindowPropertyChanged;

                aboutWindow = null;
            }
            else
                aboutWindow.RequestBringToFront();
        }

        /// <summary>
        /// Any property change on the about view model copies its AutoUpdateDateTime to all three
        /// sources and saves it to the configuration file.
        /// </summary>
        private static  void OnAboutWindowPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var about = sender as AboutViewModel;
            if (about == null)
                return;

            audiostarDeviceSource.UpdateDateTime = about.AutoUpdateDateTime;
            tympstarDeviceSource.UpdateDateTime = about.AutoUpdateDateTime;
            pelloDeviceSource.UpdateDateTime = about.AutoUpdateDateTime;

            configuration.AutoUpdateDateTime = about.AutoUpdateDateTime;
            configuration.Save();
        }

        private static void aboutViewModel_Close()
        {
            aboutWindow.Close();
        }

        /// <summary>
        /// Loads the saved AudioStar port settings into the reused view model, then shows the
        /// shared settings window modally.
        /// </summary>
        private static void OnIxtador61SerialSettings(object sender, EventArgs e)
        {
            // If a settings window for either instrument is already open, it is raised instead,
            // whichever menu item was chosen.
            if (SerialPortSettingsWindow == null)
            {
                ixtador61SerialSettingsViewModel.CurrentSerialPort = configuration.Ixtador61LastComPort;
                ixtador61SerialSettingsViewModel.SetManually = configuration.Ixtador61ManualPortSetting;
                ixtador61SerialSettingsViewModel.EnableDataPort = configuration.EnableIxtador61DataPort;

                SerialPortSettingsWindow = new SerialPortSettingsWindow {DataContext = ixtador61SerialSettingsViewModel};
                ElementHost.EnableModelessKeyboardInterop(SerialPortSettingsWindow);

                SerialPortSettingsWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // Blocks until Cancel or Save closes the window; the field is cleared afterwards
                // so the next click opens a new one.
                SerialPortSettingsWindow.ShowDialog();

                SerialPortSettingsWindow = null;
            }
            else
                SerialPortSettingsWindow.RequestBringToFront();
        }

        /// <summary>
        /// Same flow as the AudioStar handler, using the TympStar settings and view model.
        /// </summary>
        private static void OnTympStarSerialSettings(object sender, EventArgs e)
        {
            if (SerialPortSettingsWindow == null)
            {
                tympStarSerialSettingsViewModel.CurrentSerialPort = configuration.TympStarLastComPort;
                tympStarSerialSettingsViewModel.SetManually = configuration.TympStarManualPortSetting;
                tympStarSerialSettingsViewModel.EnableDataPort = configuration.EnableTympStarDataPort;

                SerialPortSettingsWindow = new SerialPortSettingsWindow { DataContext = tympStarSerialSettingsViewModel };
                ElementHost.EnableModelessKeyboardInterop(SerialPortSettingsWindow);

                SerialPortSettingsWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                SerialPortSettingsWindow.ShowDialog();

                SerialPortSettingsWindow = null;
            }
            else
                SerialPortSettingsWindow.RequestBringToFront();
        }
        #endregion // Main context menu

        #region Ixtador 61 Serial Port Click Events

        /// <summary>
        /// Reverts the reused view model to the saved values so edits left unsaved do not show on
        /// the next opening.
        /// </summary>
        private static void OnIxtador61SerialSettingsCancel()
        {
            ixtador61SerialSettingsViewModel.EnableDataPort = configuration.EnableIxtador61DataPort;
            ixtador61SerialSettingsViewModel.SetManually = configuration.Ixtador61ManualPortSetting;
            ixtador61SerialSettingsViewModel.CurrentSerialPort = configuration.Ixtador61LastComPort;
            SerialPortSettingsWindow.Close();
        }

        /// <summary>
        /// Persists the edited settings, closes the window, releases the current connector and then
        /// reopens the port if it is still enabled.
        /// </summary>
        private static void OnIxtador61SerialSettingsSave()
        {
            configuration.EnableIxtador61DataPort = ixtador61SerialSettingsViewModel.EnableDataPort;
            configuration.Ixtador61ManualPortSetting = ixtador61SerialSettingsViewModel.SetManually;
            configuration.Ixtador61LastComPort = ixtador61SerialSettingsViewModel.CurrentSerialPort;
            configuration.Save();
            SerialPortSettingsWindow.Close();

            // The connector is disposed before reopening so the old serial port is released first.
            if (Ixtador61FacadeConnector != null)
                Ixtador61FacadeConnector.Dispose();
            Ixtador61FacadeConnector = null;
            ixtador61Facade = null;
            comPortBELDEVIA = null;
            if (configuration.EnableIxtador61DataPort)
            {
                // comPortBELDEVIA was cleared just above, so the first test holds and the port is
                // reopened whenever the data port is enabled.
                if (comPortBELDEVIA == null || (ixtador61SerialSettingsViewModel.SetManually && ixtador61SerialSettingsViewModel.CurrentSerialPort != comPortBELDEVIA))
                    StartIxtador61Facade();
            }
        }
        #endregion

        #region Tympstar Serial Port Click Events

        private static void OnTympStarSerialSettingsCancel()
        {
            tympStarSerialSettingsViewModel.EnableDataPort = configuration.EnableTympStarDataPort;
            tympStarSerialSettingsViewModel.SetManually = configuration.TympStarManualPortSetting;
            tympStarSerialSettingsViewModel.CurrentSerialPort = configuration.TympStarLastComPort;
            SerialPortSettingsWindow.Close();
        }

        /// <summary>
        /// TympStar counterpart of the save handler: persist, close, dispose the facade, then
        /// reopen if enabled.
        /// </summary>
        private static void OnTympStarSerialSettingsSave()
        {
            configuration.EnableTympStarDataPort = tympStarSerialSettingsViewModel.EnableDataPort;
            configuration.TympStarManualPortSetting = tympStarSerialSettingsViewModel.SetManually;
            configuration.TympStarLastComPort = tympStarSerialSettingsViewModel.CurrentSerialPort;
            configuration.Save();
            SerialPortSettingsWindow.Close();

            if (tympStarFacade != null)
                tympStarFacade.Dispose();
            tympStarFacade = null;
            comPortTympStar = null;
            if (configuration.EnableTympStarDataPort)
            {
                // comPortTympStar was just cleared, so the first test holds and the port is
                // reopened whenever it is enabled.
                if (comPortTympStar == null || (tympStarSerialSettingsViewModel.SetManually && tympStarSerialSettingsViewModel.CurrentSerialPort != comPortTympStar))
                    StartTympStarFacade();
            }
        }
        #endregion

        #region Exit Click Event

        /// <summary>
        /// Menu exit: saves the ports actually in use, tears everything down and ends the message
        /// loop begun in Main.
        /// </summary>
        private static void Close_Click(object sender, EventArgs e)
        {
            Logger.Debug("...Shutting down");

            // Stores the port the connector last used so the next start tries it first.
            if (Ixtador61FacadeConnector != null)
                configuration.Ixtador61LastComPort = Ixtador61FacadeConnector.LastSerialPortName;

            if (tympStarFacade != null)
                configuration.TympStarLastComPort = tympStarFacade.LastSerialPortName;

            configuration.Save();

            ixtador61SerialSettingsViewModel.Cancel -= OnIxtador61SerialSettingsCancel;
            ixtador61SerialSettingsViewModel.Save -= OnIxtador61SerialSettingsSave;

            // Disposing the icon removes it from the tray before the process exits.
            notifyIcon.Dispose();

            // Stop runs after the configuration save, so ports are released only once their names
            // are stored.
            Stop();

            // Ends Application.Run in Main, letting Main return.
            System.Windows.Forms.Application.Exit();
        }

        #endregion

        #endregion
    }
}
