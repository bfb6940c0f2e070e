/*
 * Drives SpiritDeviceSource against simulated instruments on the simulated USB bus. Each test
 * plugs an instrument in and starts a source for the same product ID. It then triggers something
 * on the instrument side, such as a data transfer, a patient list request, clock drift or failing
 * transfers. Finally it checks the source's properties and events, or what the instrument
 * received. Events that may be raised on other threads are queued in BlockingCollections and taken
 * with Next under a timeout. Every instrument, source and patient list file a test creates is
 * recorded in the three lists and released in Dispose, which xUnit calls after each test.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Stubs.Instrument;
using ValbeLia.Instruments.Common;
using ValbeLia.IxtadorCore.Domain.ModelEntities;
using ValbeLia.IxtadorCore.Domain.ModelProperties;
using ValbeLia.IxtadorCore.Xml;
using ValbeLia.PublicInterface;
using ValbeLia.SpiritDeviceConnector.Instruments.DeviceConnection;
using Xunit;

namespace GalvoTor.Tests.Devices
{
    /// <summary>
    /// Simulated instruments on the simulated USB bus, driven through SpiritDeviceSource as
    /// Program.Start creates it.
    /// </summary>
    public class SpiritDeviceSourceTests : IDisposable
    {
        private const int UsbVid = 0xEE2;
        /// <summary>
        /// Product IDs select the kind of simulated instrument, and each test pairs one with the
        /// matching IxtadorInstruments value.
        /// </summary>
        private const int AudioStarPid = 16385;
        private const int TympStarPid = 16386;
        private const int PelloPid = 16387;

        // The folder SpiritDeviceSource reads patient lists from (MONO_IOMAP maps it under Mono).
        private static readonly string PatientListFolder =
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\ValbeLia\IXTADOR Instrument Service\PatientList\";

        private readonly List<SimulatedInstrument> instruments = new List<SimulatedInstrument>();
        private readonly List<SpiritDeviceSource> sources = new List<SpiritDeviceSource>();
        private readonly List<string> files = new List<string>();

        // Disconnect, not Stop: under Mono, destroying the USB watcher's window throws inside
        // WinForms (XplatUIX11 takes every NativeWindow for a Control).
        public void Dispose()
        {
            sources.ForEach(source => source.Disconnect());
            instruments.ForEach(instrument => instrument.Unplug());
            // Files the source has already deleted after sending need no guard, because
            // File.Delete does nothing when the file is missing.
            files.ForEach(File.Delete);
        }

        [Fact]
        public void ConnectIdentifiesTheInstrumentAndUnplugDisconnects()
        {
            var instrument = PlugIn(AudioStarPid, "1.2", 24680);
            // Built here rather than with StartSource so the handler can be attached before Start
            // and see the connect change.
            var source = new SpiritDeviceSource(UsbVid, AudioStarPid, IxtadorInstruments.AudioStarPro) { UpdateDateTime = true };
            sources.Add(source);
            var changes = new List<bool>();
            source.DeviceConnectionChanged += changed => changes.Add(changed.IsEnabled);

            source.Start();

            // Checked straight after Start, with no wait: the source is expected to have connected
            // and read the serial number and firmware during Start.
            Assert.True(source.IsEnabled);
            Assert.Equal("24680", source.SerialNumber);
            Assert.Equal(new Version(1, 2), source.FirmwareVersion);

            instrument.Unplug();

            Assert.False(source.IsEnabled);
            // Exactly two changes, in order: true on connect, false on unplug.
            Assert.Equal(new[] { true, false }, changes);
        }

        [Fact]
        public void DataTransferGivesTheCurrentPatientsMostRecentSession()
        {
            var instrument = PlugIn(AudioStarPid, "1.2");
            // The first session handed to SimulatedPatient is the one expected as most recent. The
            // current session is read separately through GetCurrentXmlSession.
            instrument.Patient = new SimulatedPatient("<Session Id='2' />", "<Session Id='1' />") { CurrentXmlSession = "<Session Id='3' />" };
            var source = StartSource(AudioStarPid, IxtadorInstruments.AudioStarPro);
            // Subscribed before TransferData so the change it raises is not missed.
            var sessions = CollectSessions(source);

            instrument.TransferData();
            Assert.Equal("2", NextSessionId(sessions));
            Assert.Equal("<Session Id='3' />", source.GetCurrentXmlSession());

            instrument.Patient = new SimulatedPatient("<Session Id='4' />");
            // A new patient is picked up by RefreshMostRecentSession alone, with no further
            // transfer from the instrument.
            source.RefreshMostRecentSession();
            Assert.Equal("4", NextSessionId(sessions));
        }

        [Fact]
        public void SessionTransferMakesTheArchivedSessionTheMostRecent()
        {
            var instrument = PlugIn(TympStarPid, "2.0");
            var source = StartSource(TympStarPid, IxtadorInstruments.TympStarPro);

            instrument.TransferSession("<Session Id='archived' />");

            // Read with no wait, so the source is expected to handle the archived session before
            // TransferSession returns.
            Assert.Equal("archived", (string)source.MostRecentSession.Attribute("Id"));
        }

        [Theory]
        [InlineData(AudioStarPid, IxtadorInstruments.AudioStarPro, "1.2", true)]
        [InlineData(AudioStarPid, IxtadorInstruments.AudioStarPro, "1.0", false)]
        [InlineData(PelloPid, IxtadorInstruments.Pello, "1.1", true)]
        [InlineData(PelloPid, IxtadorInstruments.Pello, "2.1", false)]
        public void SessionTransferIsHandledOnlyWithSupportingFirmware(int pid, IxtadorInstruments type, string firmware, bool handled)
        {
            // The cases: AudioStar handles the session at firmware 1.2 but not at 1.0, while Pello
            // handles it at 1.1 but not at 2.1. So a newer version is not always the supporting
            // one.
            var instrument = PlugIn(pid, firmware);
            var source = StartSource(pid, type);

            instrument.TransferSession("<Session Id='archived' />");

            Assert.Equal(handled, source.MostRecentSession != null);
        }

        [Fact]
        public void PatientListRequestSendsAValidListFileAndRefusesAnInvalidOne()
        {
            var instrument = PlugIn(AudioStarPid, "1.2");
            var source = StartSource(AudioStarPid, IxtadorInstruments.AudioStarPro);
            var received = CollectPatientLists(instrument);
            var file = PatientListFile("AudioStarPatientList.xml");

            // This is plain XML that is not in the XmlPatientList form, so the instrument receives
            // an empty list and the file is left in place.
            File.WriteAllText(file, "<PatientList><Patient><LastName>Lee</LastName></Patient></PatientList>");
            instrument.RequestPatientList();
            Assert.Equal(string.Empty, Next(received));
            Assert.True(File.Exists(file));

            var list = new XmlPatientList();
            list.AddPatient(new PatientDemographics { EntityId = Guid.NewGuid(), LastName = new ShortText("Lee") });
            var xml = list.Serialize();
            // A list written by XmlPatientList is sent unchanged, as its InnerXml.
            xml.Save(file);
            instrument.RequestPatientList();
            Assert.Equal(xml.InnerXml, Next(received));
            // The file is deleted after the list is sent.
            Assert.True(SpinWait.SpinUntil(() => !File.Exists(file), 5000));
        }

        [Fact]
        public void CsvPatientListKeepsTheFieldsBeforeAShortRow()
        {
            var instrument = PlugIn(TympStarPid, "2.0");
            var source = StartSource(TympStarPid, IxtadorInstruments.TympStarPro);
            var received = CollectPatientLists(instrument);
            var file = PatientListFile("TympStarPatientList.csv");
            // A full row has 23 fields, f0 to f22: field 0 is an ID, field 5 the gender code and
            // field 6 the birth date. The first line is a header and not a patient, which is why
            // three lines give two patients.
            var fields = Enumerable.Range(0, 23).Select(i => "f" + i).ToArray();
            fields[0] = Guid.NewGuid().ToString();
            fields[5] = "2";
            fields[6] = "1970-01-31";
            // The last row has only four fields. Per the asserts, its fourth field becomes
            // LastName, and the fields it lacks, such as Email, are left out.
            File.WriteAllLines(file, new[] { "header", string.Join(",", fields), Guid.NewGuid() + ",id,Ann,Short" });

            instrument.RequestPatientList();

            var patients = XElement.Parse(Next(received)).Elements("Patient").ToList();
            Assert.Equal(2, patients.Count);
            Assert.Equal("f22", (string)patients[0].Element("Email"));
            // Gender code 2 is expected to come out as Female.
            Assert.Equal("Female", (string)patients[0].Element("Gender"));
            Assert.Equal("Short", (string)patients[1].Element("LastName"));
            Assert.Null(patients[1].Element("Email"));
            // The file is deleted after the list is sent.
            Assert.True(SpinWait.SpinUntil(() => !File.Exists(file), 5000));
        }

        [Theory]
        [InlineData(120, true)]
        [InlineData(30, false)]
        public void ClockOffByAMinuteOrMoreIsSetToNow(int driftSeconds, bool reset)
        {
            var instrument = PlugIn(AudioStarPid, "1.2");
            var source = StartSource(AudioStarPid, IxtadorInstruments.AudioStarPro);
            // The drift is set after Start, so only the periodic check can correct it.
            instrument.DateTime = DateTime.Now.AddSeconds(driftSeconds);

            // The check runs hourly; run the source's own timer at once instead.
            var timer = (System.Timers.Timer)typeof(SpiritDeviceSource)
                .GetField("updateDateTimeTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(source);
            timer.Interval = 50;
            Thread.Sleep(500);

            var drift = (instrument.DateTime - DateTime.Now).TotalSeconds;
            // With precision 0, both values are rounded to whole seconds before comparing. A drift
            // of 120 s must be reset to about 0, while 30 s, being under a minute, must be left as
            // it is.
            Assert.Equal(reset ? 0 : driftSeconds, drift, 0);
        }

        [Fact]
        public void TransferErrorIsReportedThenTheInstrumentReconnects()
        {
            var instrument = PlugIn(AudioStarPid, "1.2");
            var source = StartSource(AudioStarPid, IxtadorInstruments.AudioStarPro);
            // BlockingCollections are used because the error and connection events may arrive on
            // other threads after RefreshMostRecentSession returns.
            var errors = new BlockingCollection<SpirtInstrumentErrorTypes>();
            var changes = new BlockingCollection<bool>();
            source.DeviceTransferError += (sender, error) => errors.Add(error);
            source.DeviceConnectionChanged += changed => changes.Add(changed.IsEnabled);
            instrument.TransfersFail = true;

            source.RefreshMostRecentSession();

            // The expected order is the error, then a disconnect, then a reconnect, which may take
            // up to 15 seconds. The serial number afterwards is PlugIn's default of 1.
            Assert.Equal(SpirtInstrumentErrorTypes.NoConnectionToInstrument, Next(errors));
            Assert.False(Next(changes));
            Assert.True(Next(changes, 15000));
            Assert.Equal("1", source.SerialNumber);
        }

        [Fact]
        public void DisconnectClearsTheMostRecentSession()
        {
            var instrument = PlugIn(TympStarPid, "2.0");
            var source = StartSource(TympStarPid, IxtadorInstruments.TympStarPro);
            instrument.TransferSession("<Session />");
            Assert.NotNull(source.MostRecentSession);

            // Disconnect is expected to clear MostRecentSession, not only disable the source.
            source.Disconnect();

            Assert.Null(source.MostRecentSession);
            Assert.False(source.IsEnabled);
        }

        /// <summary>
        /// Registers the instrument for Unplug in Dispose. The firmware string is parsed by
        /// Version, so it needs at least a major and a minor part, such as "1.2".
        /// </summary>
        private SimulatedInstrument PlugIn(int pid, string firmware, long serial = 1)
        {
            var instrument = new SimulatedInstrument(pid);
            instrument.PlugIn(serial, new Version(firmware));
            instruments.Add(instrument);
            return instrument;
        }

        private SpiritDeviceSource StartSource(int pid, IxtadorInstruments type)
        {
            // The instrument must already be plugged in, since the source is asserted enabled as
            // soon as Start returns.
            var source = new SpiritDeviceSource(UsbVid, pid, type) { UpdateDateTime = true };
            sources.Add(source);
            source.Start();
            Assert.True(source.IsEnabled);
            return source;
        }

        private string PatientListFile(string name)
        {
            // CreateDirectory does nothing if the folder exists. The path is recorded so Dispose
            // deletes the file even when a test fails before the source removes it.
            Directory.CreateDirectory(PatientListFolder);
            files.Add(PatientListFolder + name);
            return PatientListFolder + name;
        }

        private static BlockingCollection<XElement> CollectSessions(SpiritDeviceSource source)
        {
            var sessions = new BlockingCollection<XElement>();
            source.PropertyChanged += (sender, e) =>
            {
                // Only changes of MostRecentSession to a non-null value are queued, so clearing it
                // on disconnect adds nothing.
                if (e.PropertyName == DeviceSource.MostRecentSessionPropertyName && source.MostRecentSession != null)
                {
                    sessions.Add(source.MostRecentSession);
                }
            };
            return sessions;
        }

        private static BlockingCollection<string> CollectPatientLists(SimulatedInstrument instrument)
        {
            var lists = new BlockingCollection<string>();
            // Each list the instrument receives is queued as the string it got.
            instrument.PatientListReceived += lists.Add;
            return lists;
        }

        private static string NextSessionId(BlockingCollection<XElement> sessions)
        {
            return (string)Next(sessions).Attribute("Id");
        }

        private static T Next<T>(BlockingCollection<T> items, int timeout = 5000)
        {
            T item;
            // TryTake waits up to timeout milliseconds, and the assert fails the test if nothing
            // came.
            Assert.True(items.TryTake(out item, timeout), "Nothing arrived in time.");
            return item;
        }
    }
}
