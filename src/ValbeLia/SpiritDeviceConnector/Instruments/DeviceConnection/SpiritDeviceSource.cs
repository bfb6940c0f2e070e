/*
 * Turns SpiritDeviceFanboy's connection into a DeviceSource: whenever the fanboy publishes a new
 * CurrentDeviceHardware, the source rebinds to the device's sync and notify interfaces, fills
 * DeviceInformation and raises DeviceConnectionChanged. Session data flows from the device's
 * data-transfer and session-transfer events into MostRecentSession as the root element of parsed
 * XML, partly on background tasks. When the device asks for a patient list, a separate thread
 * reads an XML or CSV file from a shared application-data folder, validates it, sends it to the
 * device and deletes the file once the device accepts it. An hourly timer keeps the device clock
 * within a minute of the host clock, and a communication failure in RefreshMostRecentSession
 * disconnects and schedules a restart five seconds later.
 */
namespace ValbeLia.SpiritDeviceConnector.Instruments.DeviceConnection
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Timers;
    using System.Xml;
    using System.Xml.Linq;
    using ValbeLia.IxtadorCore.Domain.Model;
    using ValbeLia.IxtadorCore.Domain.ModelEntities;
    using ValbeLia.IxtadorCore.Domain.ModelProperties;
    using ValbeLia.IxtadorCore.Framework;
    using ValbeLia.IxtadorCore.Xml;
    using ValbeLia.Instruments.Common;
    using ValbeLia.PublicInterface;
    using ValbeLia.SpiritDeviceConnector.Properties;
    using ZALNERO.Common.GeneralHardware;
    using ZALNERO.Common.GeneralHardware.Auxiliary;
    using ZALNERO.Common.GeneralHardware.DeviceSync;
    using log4net;
    using System.Threading.Tasks;
    using Ixtador.Spirit.ClinicInformation.Interface;

    /// <summary>
    /// Top level of the "spirit device" source
    /// </summary>
    public class SpiritDeviceSource : DeviceSource
    {
        private static readonly Type ClassType = typeof(SpiritDeviceSource);

        private static readonly ILog Logger = LogManager.GetLogger(ClassType);

        /// <summary>
        /// Reported as the serial number when the device exposes no IInstrument interface.
        /// </summary>
        private static readonly ShortText DefaultSerialNumber =
            new ShortText(Resources.UnknownSerialNumberValuePhrase);

        /// <summary>
        /// Owns the USB watching and the connection; this class only reacts to its
        /// CurrentDeviceHardware notifications.
        /// </summary>
        private readonly SpiritDeviceFanboy spiritDeviceFanboy;

        /// <summary>
        /// Starts as an empty handler, so it can be invoked when the connection changes without
        /// checking for subscribers.
        /// </summary>
        private event Action<SpiritDeviceSource> DeviceConnectionChangedEvent = eventInstance =>
                             {
                             };

        /// <summary>
        /// Device Connection Changed Event, this event is fired once after a new instrument is added or removed
        /// </summary>
        public event Action<SpiritDeviceSource> DeviceConnectionChanged
        {
            // Lock-free add: combines the handler with a snapshot and swaps it in only if the
            // field still holds that snapshot; if another thread changed it meanwhile, the loop
            // retries with the newer value, so no subscription is lost.
            add
            {
                Action<SpiritDeviceSource> originalValue;
                Action<SpiritDeviceSource> currentValue = this.DeviceConnectionChangedEvent;
                do
                {
                    originalValue = currentValue;
                    Action<SpiritDeviceSource> newValue = (Action<SpiritDeviceSource>)Delegate.Combine(originalValue, value);
                    currentValue = System.Threading.Interlocked.CompareExchange(ref this.DeviceConnectionChangedEvent, newValue, originalValue);
                }
                while (!ReferenceEquals(currentValue, originalValue));
            }

            // Same compare-exchange retry loop as add, using Delegate.Remove.
            remove
            {
                Action<SpiritDeviceSource> originalValue;
                Action<SpiritDeviceSource> currentValue = this.DeviceConnectionChangedEvent;
                do
                {
                    originalValue = currentValue;
                    Action<SpiritDeviceSource> newValue = (Action<SpiritDeviceSource>)Delegate.Remove(originalValue, value);
                    currentValue = System.Threading.Interlocked.CompareExchange(ref this.DeviceConnectionChangedEvent, newValue, originalValue);
                }
                while (!ReferenceEquals(currentValue, originalValue));
            }
        }

        /// <summary>
        /// Local copy of the fanboy's current hardware, replaced in the property-changed handler
        /// and cleared by Stop, Disconnect and a failed refresh.
        /// </summary>
        private IGeneralHardware spiritHardware;

        /// <summary>
        /// Several public methods treat a null value as "not connected" and return early.
        /// </summary>
        private IDeviceSync deviceSync;

        private Ixtador.Spirit.ClinicInformation.Interface.INotify deviceNotify;

        /// <summary>
        /// Clock drift of one minute or more triggers a correction.
        /// </summary>
        private readonly TimeSpan timeTolerance = new TimeSpan(0, 0, 1, 0);

        /// <summary>
        /// One hour, so the timer fires every 3,600,000 ms.
        /// </summary>
        private readonly Timer updateDateTimeTimer = new Timer(new TimeSpan(1, 0, 0).TotalMilliseconds);

        private bool updateDateTime;

        /// <summary>
        /// Created anew after each refresh failure and discarded once it fires.
        /// </summary>
        private Timer commuciationsErrorReconnectTimer;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpiritDeviceSource" /> class.
        /// </summary>
        /// <param name="usbVid">Device USB VID (vendor id)</param>
        /// <param name="usbPid">Device USB PID (product id)</param>
        /// <param name="instrument"> IxtadorInstruments Instrument that this device source instance manages </param>
        public SpiritDeviceSource(int usbVid, int usbPid, IxtadorInstruments instrument)
            : base(instrument)
        {
            this.spiritDeviceFanboy = new SpiritDeviceFanboy(usbVid, usbPid, instrument);
            this.spiritDeviceFanboy.PropertyChanged += this.OnSpiritDeviceFanboyPropertyChangedEvent;
            this.updateDateTimeTimer.Elapsed += this.OnUdateDateTimerElapsed;
            // Set through the property, so the timer stays stopped until hardware is present.
            this.UpdateDateTime = true;
        }

        /// <summary>
        /// Gets Device the managed, if we have one
        /// </summary>
        public IGeneralHardware Device
        {
            get
            {
                return this.spiritHardware;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to automatically update the instrument date and time periodically.
        /// </summary>
        public bool UpdateDateTime
        {
            get
            {
                return this.updateDateTime;
            }

            set
            {
                this.updateDateTime = value;

                // The timer runs only when updating is wanted and hardware is present; for
                // example, enabling it while disconnected stops the timer, and the
                // property-changed handler starts it when hardware arrives.
                if (this.updateDateTime && this.spiritHardware != null)
                {
                    this.updateDateTimeTimer.Start();
                }
                else
                {
                    this.updateDateTimeTimer.Stop();
                }
            }
        }

        private void OnSpiritDeviceFanboyPropertyChangedEvent(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts only to changes of the current-device property.
            if (e.PropertyName != SpiritDeviceFanboy.CurrentDevicePropertyName)
            {
                return;
            }

            var fannyBoy = sender as SpiritDeviceFanboy;

            if (fannyBoy == null)
            {
                return;
            }

            var instrumentType = fannyBoy.DeviceType;
            // Unbinds from the previous hardware before taking the new one, so its events stop
            // updating this source.
            if (this.spiritHardware != null)
            {
                if (this.deviceSync != null)
                {
                    try
                    {
                        this.deviceSync.DataTransferEvent -= this.OnDataTransferEvent;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.Message);
                    }
                    this.deviceSync = null;
                }

                if (this.deviceNotify != null)
                {
                    // SessionTransfer is unhooked only while the fanboy still reports hardware.
                    if (this.spiritDeviceFanboy.CurrentDeviceHardware != null)
                    {
                        this.deviceNotify.SessionTransfer -= this.OnSavedSessionTransfer;
                    }

                    this.deviceNotify = null;
                }

                this.spiritHardware = null;
            }

            // Null here means the device was disconnected.
            this.spiritHardware = this.spiritDeviceFanboy.CurrentDeviceHardware;

            if (this.spiritHardware != null)
            {
                try
                {
                    this.deviceSync = this.spiritHardware.GetInterface<IDeviceSync>();
                    this.deviceNotify = this.spiritHardware.GetInterface<Ixtador.Spirit.ClinicInformation.Interface.INotify>();

                    var versionInfo = this.spiritHardware.GetInterface<IVersionInfo>();
                    // Without IVersionInfo the version is 0.0, which fails the version check
                    // below.
                    this.DeviceInformation.FirmwareVersion = versionInfo != null ? versionInfo.FirmwareVersion : new Version();

                    if (this.deviceSync != null)
                    {
                        this.deviceSync.DataTransferEvent += this.OnDataTransferEvent;
                        if (this.deviceNotify != null && (Equals(instrumentType, IxtadorInstruments.AudioStarPro) || Equals(instrumentType, IxtadorInstruments.Pello)))
                        {
                            // Requires major version 1 and a nonzero minor: 1.2 hooks the events,
                            // while 1.0 and 2.1 do not.
                            if (this.DeviceInformation.FirmwareVersion.Major==1 && this.DeviceInformation.FirmwareVersion.Minor!=0)
                            {
                                this.deviceNotify.PatientListRequested += this.OnPatientListRequested;
                                this.deviceNotify.SessionTransfer += this.OnSavedSessionTransfer;
                            }
                        }

                        // This instrument type gets patient-list and session events whatever its
                        // firmware version.
                        if (this.deviceNotify != null && instrumentType == IxtadorInstruments.TympStarPro)
                        {
                            this.deviceNotify.PatientListRequested += this.OnPatientListRequested;
                            this.deviceNotify.SessionTransfer += this.OnSavedSessionTransfer;         
                        }

                        var instrument = this.spiritHardware.GetInterface<Ixtador.Spirit.ClinicInformation.Interface.IInstrument>();
                        // Serial and enabled state are set only when IDeviceSync was found.
                        this.DeviceInformation.SerialNumber = instrument == null ? (string)DefaultSerialNumber : instrument.SerialNumber;

                        this.DeviceInformation.IsEnabled = true;

                        Logger.InfoFormat("{0}: Version: {1}  Serial Number:  {2}", this.DeviceInformation.Instrument,this.DeviceInformation.FirmwareVersion,this.DeviceInformation.SerialNumber);
                    }
                    else
                    {
                        Logger.Error("Failed to obtain reference to the spirt hardware; spiritHardware.GetInterface<IDeviceSync>() returned a null reference.");
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }

                // Starts or stops the clock timer to match the flag now that hardware is present.
                if (this.updateDateTime)
                {
                    this.updateDateTimeTimer.Start();
                }
                else
                {
                    this.updateDateTimeTimer.Stop();
                }
            }
            else
            {
                // Disconnected: the device is disabled, the last session is dropped and clock
                // updates stop.
                this.DeviceInformation.IsEnabled = false;
                this.MostRecentSession = null;
                this.updateDateTimeTimer.Stop();
            }

            // Raised for every current-device notification, on connect and on disconnect alike.
            this.DeviceConnectionChangedEvent(this);
        }

        private void OnUdateDateTimerElapsed(object sender, ElapsedEventArgs e)
        {
            this.CheckDateTime();
        }

        private void CheckDateTime()
        {
            if (this.spiritHardware == null || !this.updateDateTime)
            {
                return;
            }

            try
            {
                var rtc = this.spiritHardware.GetInterface<IRealTimeClock>();

                var hardwareDateTime = rtc.DateTime;

                // Duration makes the check work in both directions: device 10:00:30 against host
                // 10:01:45 is 75 s, at least 60 s, so the device clock is reset, while a 30 s gap
                // is left alone.
                if ((hardwareDateTime - DateTime.Now).Duration() >= this.timeTolerance)
                {
                    rtc.DateTime = DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Reads the archived session text from the device's ISessionList and replaces
        /// MostRecentSession with its root element.
        /// </summary>
        private void OnSavedSessionTransfer()
        {
            var sessionlists= this.spiritHardware.GetInterface<Ixtador.Spirit.ClinicInformation.Interface.ISessionList>();
            string sessionContent = string.Empty;

            Logger.InfoFormat("Saved Session Transfer");

            if ( sessionlists != null )
            {
                sessionContent = sessionlists.ArchivedSession;
            }

            var reader = new StringReader(sessionContent);

            try
            {
                using (var xmlReader = XmlReader.Create(reader))
                {
                    this.MostRecentSession = XDocument.Load(xmlReader).Root;
                }
            }
            finally
            {
                reader.Close();
            }
        }
 
        /// <summary>
        /// Start
        /// </summary>
        public void Start()
        {
            this.spiritDeviceFanboy.Start();
        }

        /// <summary>
        /// Stop
        /// </summary>
        public void Stop()
        {
            // Clears the device information before the fanboy drops the connection.
            this.DeviceInformation.IsEnabled=false;
            this.DeviceInformation.SerialNumber = string.Empty; 
            this.spiritDeviceFanboy.Stop();
            this.spiritHardware = null;
            this.deviceSync = null;
        }

        /// <summary>
        /// Connect
        /// </summary>
        public void Connect()
        {
            Logger.InfoFormat("Connecting Device");

            this.spiritDeviceFanboy.ConnectToDevice();
        }

        /// <summary>
        /// Disconnect
        /// </summary>
        public void Disconnect()
        {
            Logger.InfoFormat("Disconnecting Device");

            // Fields are cleared first; the fanboy's null publication then reaches the
            // property-changed handler, which also disables the device and raises
            // DeviceConnectionChanged.
            this.spiritHardware = null;
            this.deviceSync = null;

            this.spiritDeviceFanboy.DisconnectFromInstrument();

            this.DeviceInformation.IsEnabled = false;
        }

        /// <summary>
        /// Refresh the "most recent" session
        /// </summary>
        public override void RefreshMostRecentSession()
        {
            // Does nothing while no device is connected.
            if (this.deviceSync == null)
            {
                return;
            }

            // On failure this posts a connection error, starts a five-second reconnect timer, then
            // disconnects and clears the local references.
            Action action = () =>
            {
                try
                {
                    this.deviceSync.NotifyDataTransferEvent();
                }
                catch (Exception ex)
                {
                    this.PostDeviceConnectionError(this, SpirtInstrumentErrorTypes.NoConnectionToInstrument);
                    Logger.Error(ex.Message);
                    this.commuciationsErrorReconnectTimer = new Timer(5000);
                    this.commuciationsErrorReconnectTimer.Elapsed += this.CommuciationsErrorReconnectTimerElapsed;
                    this.commuciationsErrorReconnectTimer.Start();
                    this.DeviceInformation.IsEnabled = false;
                    this.DeviceInformation.SerialNumber = string.Empty;
                    this.spiritDeviceFanboy.DisconnectFromInstrument();
                    this.spiritHardware = null;
                    this.deviceSync = null;
                }
            };
          
            // Runs in the background; the caller does not wait, and failures are handled only
            // inside the action.
            Task.Factory.StartNew(action);
            
        }

        /// <summary>
        /// Stops and drops the one-shot timer, then Start restarts the watcher if needed and tries
        /// to connect again.
        /// </summary>
        private void CommuciationsErrorReconnectTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (this.commuciationsErrorReconnectTimer != null)
            {
                this.commuciationsErrorReconnectTimer.Stop();
            }

            this.commuciationsErrorReconnectTimer = null;
            this.Start();
        }

 
        /// <summary>
        /// Get the current XML session, or "empty" if we don't have one
        /// </summary>
        /// <returns>A <see cref="string" />.</returns>
        public override string GetCurrentXmlSession()
        {
            // Empty string both when disconnected and when the device has no IPatient.
            if (this.deviceSync == null)
            {
                return string.Empty;
            }

            Logger.Info("Get current session");
            
            var patient = this.spiritHardware.GetInterface<Ixtador.Spirit.ClinicInformation.Interface.IPatient>();

            return patient == null ? string.Empty : patient.CurrentXmlSession;
        }

        /// <summary>
        /// clears the current measurement session
        /// </summary>
        public void ClearSession()
        {
            if (this.deviceSync == null)
            {
                return;
            }

            Logger.Info("Clear session");

            var patient = this.spiritHardware.GetInterface<Ixtador.Spirit.ClinicInformation.Interface.IPatient>();

            if (patient != null)
            {
                patient.ClearSession();
            }
        }

        /// <summary>
        /// Reads the first session string synchronously, including the polling delay in GetPatient,
        /// then parses it on a background task; every failure before parsing posts an error and
        /// clears MostRecentSession.
        /// </summary>
        private void OnDataTransferEvent()
        {
            string currentSession = null;

            if (this.spiritHardware == null)
            {
                return;
            }

            try
            {
                var instrument = this.spiritHardware.GetInterface<Ixtador.Spirit.ClinicInformation.Interface.IInstrument>();
                Logger.InfoFormat("Event from device:  {0}.", instrument != null ? instrument.SerialNumber : "No Insturmnet");

                var patient = this.GetPatient();

                if (patient == null)
                {
                   this.PostDeviceConnectionError(this, SpirtInstrumentErrorTypes.MissingPatient);
                   this.MostRecentSession = null;
                   Logger.Error("IPatient not defined");
                   return;
                }

                // Only the first session in XmlSessions is used.
                var sessionEnumerator = patient.XmlSessions.GetEnumerator();
                if (!sessionEnumerator.MoveNext())
                {
                   this.PostDeviceConnectionError(this, SpirtInstrumentErrorTypes.MissingSession);
                   this.MostRecentSession = null;
                   Logger.Warn("Missing sessions from device; patient has no sessions.");
                   return;
                }

                currentSession = sessionEnumerator.Current;

                if (currentSession == null)
                {
                   this.PostDeviceConnectionError(this, SpirtInstrumentErrorTypes.MissingPatient);
                   this.MostRecentSession = null;
                   Logger.Warn("Current Session is null.");
                   return;
                }
            }
            catch (Exception ex)
            {
                this.PostDeviceConnectionError(this, SpirtInstrumentErrorTypes.NoConnectionToInstrument);
                this.MostRecentSession = null;
                Logger.Error(ex.Message);
            }

            Action action = () =>
            {
                StringReader reader = null;

                try
                {
                    // Null after any earlier failure path.
                    if (currentSession == null)
                    {
                        return;
                    }

                    reader = new StringReader(currentSession);
                    XElement mostRecentSession;
                    using (var xmlReader = XmlReader.Create(reader))
                    {
                        mostRecentSession = XDocument.Load(xmlReader).Root;
                    }

                    reader.Close();
                    // Assigned only after the whole document parses, so invalid XML leaves
                    // MostRecentSession unchanged.
                    this.MostRecentSession = mostRecentSession;
                } 

                catch (Exception exception)
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }

                    Logger.Error(exception);
                }
            };
            Task.Factory.StartNew(action);
        }

        /// <summary>
        /// Polls the hardware for IPatient every 500 ms and returns null after five failed lookups,
        /// about 2.5 s of sleeping.
        /// </summary>
        private Ixtador.Spirit.ClinicInformation.Interface.IPatient GetPatient()
        {
            int cnt = 0;

            if (this.spiritHardware == null)
            {
                Logger.Warn("Spirit hardware is null.");

                return null;
            }

            Ixtador.Spirit.ClinicInformation.Interface.IPatient patient;
            while ((patient = this.spiritHardware.GetInterface<Ixtador.Spirit.ClinicInformation.Interface.IPatient>()) == null)
            {
 	            var instrument = this.spiritHardware.GetInterface<Ixtador.Spirit.ClinicInformation.Interface.IInstrument>();
                Logger.InfoFormat("Testing for instrument:  {0}.", instrument != null ? instrument.SerialNumber : "No Insturmnet");
                System.Threading.Thread.Sleep(500);
 
 	            // Post-increment compares the old value: counts 0 to 3 keep polling, and the fifth
 	            // failure sees 4 and returns null.
 	            if (cnt++ > 3)
                {
                    Logger.Warn("Missing patient from device; spirithardware.GetInterface<IPatient> did not return a patient.");
                    return null;
                }
            }

            return patient;
        }

        /// <summary>
        /// Reads the file on a named thread of its own; Start returns without waiting for the read.
        /// </summary>
        private void OnPatientListRequested()
        {
            Logger.InfoFormat("Requesting Patient List");
            var myThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.GetPatientListFile))
            {
                Name = "Patient List Request"
            };

            myThread.Start();
        }

        /// <summary>
        /// Returns false when disconnected or when the device has no IPatientList; true only after
        /// the list was handed to the device.
        /// </summary>
        private bool SetPatientList(string patientXml)
        {
            Logger.InfoFormat("Setting Patient List:  {0}",  patientXml);
            if (this.deviceSync == null)
            {
                return false;
            }

            var patientList = this.spiritHardware.GetInterface<Ixtador.Spirit.ClinicInformation.Interface.IPatientList>();

            if (patientList != null)
            {
                patientList.SavePatientList(patientXml);
                return true;
            }
            else
            {
                Logger.Error("Failed to get IPatientList interface");
                return false;
            }
        }

        /// <summary>
        /// Chooses a file name by instrument type, loads the XML or CSV file from the shared
        /// folder, validates it and sends it; every path without a usable list sends an empty
        /// string instead.
        /// </summary>
        private void GetPatientListFile()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading the file does not fetch external DTDs or entities.
                doc.XmlResolver = null;

                // Built with backslash separators, and file names are appended to it directly
                // below.
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\ValbeLia\IXTADOR Instrument Service\PatientList\";
                string testFile;

                if (this.Instrument == IxtadorInstruments.AudioStarPro)
                {
                    testFile = "AudioStarPatientList";
                }
                else if (this.Instrument == IxtadorInstruments.TympStarPro)
                {
                    testFile = "TympStarPatientList";
                }
                else if (this.Instrument == IxtadorInstruments.Pello)
                {
                    testFile = "PelloPatientList";
                }
                else
                {
                    Logger.Error("No Patient List found.");
                    SetPatientList(string.Empty);
                    return;
                }

                string xmlFile = testFile + ".xml";
                string csvFile = testFile + ".csv";

                // Keeps only the bare names of matching files that end in .xml or .csv.
                var fileList = new List<string>(Directory.EnumerateFiles(folder, testFile + ".*").Where(s => s.EndsWith(".xml") || s.EndsWith(".csv")).Select(Path.GetFileName));

                // Compared by file name: under Mono, EnumerateFiles joins folder and name with a '/'.
                if (fileList.Contains(xmlFile, StringComparer.InvariantCultureIgnoreCase))
                {
                    // The XML file wins when both an XML and a CSV file exist.
                    testFile = folder + xmlFile;
                    doc.Load(testFile);
                }
                else if (fileList.Contains(csvFile, StringComparer.InvariantCultureIgnoreCase))
                {
                    testFile = folder + csvFile;
                    doc = this.CsvToXml(testFile);
                }
                else
                {
                    this.SetPatientList(string.Empty);
                    return;
                }

                // A list that fails validation is not sent; the device receives an empty list and
                // the file is kept.
                Exception error = XmlPatientList.ValidatePatientList(doc);
                if (error != null)
                {
                    Logger.Warn(error);
                    this.SetPatientList(string.Empty);
                    return;
                }

                // The file is deleted only once the device has accepted the list.
                if (this.SetPatientList(doc.InnerXml))
                {
                    File.Delete(testFile);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Patient List Failed");
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Treats the first line as a header and skips it; every later line is split on each comma
        /// and becomes one patient.
        /// </summary>
        private XmlDocument CsvToXml(string filename)
        {
            XmlPatientList patientList = new XmlPatientList();
            var fileLines = File.ReadAllLines(filename);

            for (int i = 1; i < fileLines.Count(); i++)
            {
                patientList.AddPatient(this.CreatePatientDemographics(fileLines[i].Split(',')));
            }

            return patientList.Serialize();
        }

        /// <summary>
        /// Maps CSV columns by position: 0 id, 1 identifier, 2 to 4 names, 5 gender, 6 birthdate,
        /// then address, zip, city, state, country, phone and email from fixed later columns.
        /// </summary>
        private PatientDemographics CreatePatientDemographics(string[] fields)
        {
            Guid guid;

            // An id that is not a valid Guid falls back to new Guid().
            if (!Guid.TryParse(fields[0], out guid))
            {
                guid = new Guid();
            }

            PatientDemographics patientDemographics = new PatientDemographics
            {
                EntityId = guid
            };

            // A short line throws here and is logged, but the partly filled record is still
            // returned; for example, a ten-field line keeps identifier through Address2 and stops
            // at the zip code.
            try
            {
                patientDemographics.Identifier = new ShortText(fields[1]);
                patientDemographics.FirstName = new ShortText(fields[2]);
                patientDemographics.LastName = new ShortText(fields[3]);
                patientDemographics.MiddleName = new ShortText(fields[4]);

                int gender;

                // Numeric codes 1 and 2 map to male and female; any other number leaves Gender
                // unset, and non-numeric text goes through Enumeration.Convert.
                if (int.TryParse(fields[5], out gender))
                {
                    switch (gender)
                    {
                        case 1:
                            patientDemographics.Gender = Gender.Male;
                            break;

                        case 2:
                            patientDemographics.Gender = Gender.Female;
                            break;
                    }
                }
                else
                {
                    patientDemographics.Gender = Enumeration<Gender>.Convert(fields[5]);
                }

                DateTime birthday;
                // On a failed parse TryParse leaves DateTime.MinValue, and that value is stored as
                // the birthdate.
                DateTime.TryParse(fields[6], CultureInfo.InvariantCulture, DateTimeStyles.None, out birthday);
                patientDemographics.Birthdate = birthday;

                patientDemographics.Address1 = fields[7];
                patientDemographics.Address2 = fields[8];
                patientDemographics.ZipCode = fields[11];
                patientDemographics.City = fields[14];
                patientDemographics.State = fields[17];
                patientDemographics.Country = fields[19];
                patientDemographics.PhoneNumber = fields[19];
                patientDemographics.Email = fields[22];
            }
            catch (Exception ex)
            {
                Logger.Error("Patient List, CSV to XML failed");
                Logger.Error(ex);
            }

            return patientDemographics;
        }
    }
}
