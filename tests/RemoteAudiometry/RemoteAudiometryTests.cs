/*
 * Drives remote audiometry against a simulated instrument and audiometer. Each
 * RemoteAudiometryTests instance plugs in a fresh instrument and subscribes collectors to the
 * event aggregator before anything can publish. StartBehindLicence then wires a DeviceManager, a
 * RemoteTestLogic and a RemoteAudiometryFacade by hand. Tests queue XML commands and read outcomes
 * from the status and reply collections those events fill. Dispose stops the facade, disconnects
 * any source and unplugs the instrument. RemoteAudiometryRulesTests needs no instrument: it checks
 * routing decisions and round-trips setup classes through XmlElement settings, rewriting the saved
 * Aided value to the older boolean form.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using AUDCommonCE.Enums;
using AudLogic;
using IXTADOR.Common;
using IXTADOR.RemoteAudFramework;
using IXTADOR.RemoteAudFramework.Events;
using IXTADOR.RemoteAudFramework.IXTADOR.RemoteConnection;
using IXTADOR.RemoteAudFramework.Models;
using Microsoft.Practices.Prism.PubSubEvents;
using Stubs.Instrument;
using ValbeLia.PublicInterface;
using ValbeLia.Source.ValbeLia.GalvoTor.AutomatedAudiometry;
using ValbeLia.SpiritDeviceConnector.Instruments.DeviceConnection;
using Xunit;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.SettingsData;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using Ixtador.Spirit.ClinicInformation.Interface;

namespace GalvoTor.Tests.RemoteAudiometry
{
    /// <summary>
    /// Remote audiometry on a simulated AudioStar. The instrument stand-in refuses the licence, so
    /// the command tests build the chain that DeviceManager builds after a licence grant.
    /// </summary>
    public class RemoteAudiometryTests : IDisposable
    {
        /// <summary>
        /// Used both for the simulated instrument and for the source in the refused-licence test,
        /// so both refer to the same device.
        /// </summary>
        private const int AudioStarPid = 16385;
        /// <summary>
        /// Bounds every wait on statuses and replies, so a command that never publishes an event
        /// fails the test after ten seconds instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        private readonly SimulatedInstrument instrument = new SimulatedInstrument(AudioStarPid);
        private readonly SimulatedAudiometer audiometer = new SimulatedAudiometer();
        /// <summary>
        /// Set only by the refused-licence test; it stays null elsewhere, so Dispose skips the
        /// disconnect.
        /// </summary>
        private SpiritDeviceSource source;
        private readonly EventAggregator events = new EventAggregator();
        /// <summary>
        /// Pairs of command id and status code from CommandExecutedStatusEvent; a blocking
        /// collection lets NextStatus wait until one arrives.
        /// </summary>
        private readonly BlockingCollection<Tuple<int, int>> statuses = new BlockingCollection<Tuple<int, int>>();
        /// <summary>
        /// Command id, reply XML text and a third value the tests never check, from
        /// CommandQueryReturnExecuted.
        /// </summary>
        private readonly BlockingCollection<Tuple<int, string, int>> replies = new BlockingCollection<Tuple<int, string, int>>();
        /// <summary>
        /// A plain list read only after NextStatus has returned, by which time the routing change
        /// for that command has been recorded.
        /// </summary>
        private readonly List<string> routings = new List<string>();
        private readonly ConcurrentQueue<string> progress = new ConcurrentQueue<string>();
        /// <summary>
        /// Both are assigned only by StartBehindLicence, so the command tests must call it before
        /// Queue.
        /// </summary>
        private DeviceManager manager;
        private RemoteAudiometryFacade facade;

        /// <summary>
        /// xUnit builds a new instance per test, so every test starts with a freshly plugged-in
        /// instrument and empty collections.
        /// </summary>
        public RemoteAudiometryTests()
        {
            audiometer.SupportedOutputs = new[] { OutputTransducer.None, OutputTransducer.Phones, OutputTransducer.Monitor, OutputTransducer.Bone };
            // The audiometer serves on the instrument before plug-in, so the device already
            // answers when the host first sees it.
            audiometer.ServeOn(instrument);
            instrument.PlugIn(4711, new Version(1, 2));
            // Subscribing here, before any facade exists, keeps an early status or reply from
            // being missed.
            events.GetEvent<CommandExecutedStatusEvent>().Subscribe(statuses.Add);
            events.GetEvent<CommandQueryReturnExecuted>().Subscribe(replies.Add);
            events.GetEvent<RoutingChangedEvent>().Subscribe(routings.Add);
            events.GetEvent<CommandExecutingEvent>().Subscribe(progress.Enqueue);
        }

        public void Dispose()
        {
            // Null in tests that never call StartBehindLicence.
            if (facade != null)
            {
                facade.Stop();
            }

            if (source != null)
            {
                // Stop destroys the USB watcher's window, which Mono's WinForms cannot do.
                source.Disconnect();
            }

            instrument.Unplug();
        }

        [Fact]
        public void RefusedLicenceLeavesRemoteModeOffAndBuildsNoFacade()
        {
            // Builds the source the way the program does, so the licence request goes through the
            // normal connection path.
            source = new SpiritDeviceSource(0xEE2, AudioStarPid, IxtadorInstruments.AudioStarPro);
            source.Start();
            Assert.True(source.IsEnabled);

            // Disposing AutomatedAudiometry before the test's own Dispose runs releases it while
            // the source is still connected.
            using (var automated = new AutomatedAudiometry(new List<SpiritDeviceSource> { source }, events))
            {
                // By the time the constructor returns, exactly one licence request must have been
                // made, and only for this name.
                Assert.Equal(new[] { "IXTADOR-AMTAS" }, audiometer.Remote.LicenceRequests);
                // With the licence refused, QueueCommand answers 1 rather than the 0 that an
                // accepted command returns in the other tests.
                Assert.Equal(1, automated.QueueCommand(XDocument.Parse("<Command id='1'><Query type='Channel1' /></Command>")));
            }
        }

        [Theory]
        [InlineData("Phone", OutputTransducer.AC_Left)]
        [InlineData("Speaker", OutputTransducer.Speaker_Left)]
        public void ChannelCommandSetsLevelFrequencyTransducerAndRouting(string transducer, OutputTransducer output)
        {
            // Example: type Phone with routing Left must drive the hardware output AC_Left, and
            // Speaker must drive Speaker_Left.
            StartBehindLicence();

            // Queue's 0 only means the command was accepted; the outcome comes later as a status
            // tuple.
            Assert.Equal(0, Queue("<Command id='1'><Channel1 level='40' present='false'><Transducer type='" + transducer + "' routing='Left' /><FrequencySignal type='Tone' frequency='2000' /></Channel1></Command>"));

            // Command id 1 with status 0, which must arrive before the audiometer state is
            // checked.
            Assert.Equal(Tuple.Create(1, 0), NextStatus());
            Assert.Equal(40, audiometer.VirtualChannel1.Level);
            Assert.Equal(2000, audiometer.VirtualChannel1.Frequency);
            Assert.Equal(SignalType.Tone, audiometer.VirtualChannel1.SignalType);
            Assert.Equal(output, audiometer.VirtualChannel1.HardwareChannel1.Output);
            Assert.Equal(EarSide.Left, manager.RemoteLogic.Channel1Routing);
            Assert.Contains("Channel1", routings);
            Assert.Contains("Command Validated", progress);
        }

        [Fact]
        public void QueryReturnsTheChannelXml()
        {
            StartBehindLicence();
            Queue("<Command id='1'><Channel1 level='35'><Transducer type='Phone' routing='Right' /><FrequencySignal type='Tone' frequency='1000' /></Channel1></Command>");
            // Waits for command 1 to finish so the query reports its settings and not the state
            // before it.
            NextStatus();

            Assert.Equal(0, Queue("<Command id='2'><Query type='Channel1' /></Command>"));

            Tuple<int, string, int> reply;
            // The reply carries the query's own id, 2, not the id of the command that set the
            // values.
            Assert.True(replies.TryTake(out reply, Timeout));
            Assert.Equal(2, reply.Item1);
            XElement channel = XElement.Parse(reply.Item2).Element("Channel1");
            Assert.Equal("35", (string)channel.Attribute("level"));
            Assert.Equal("Phone", (string)channel.Element("Transducer").Attribute("type"));
            Assert.Equal("Right", (string)channel.Element("Transducer").Attribute("routing"));
            Assert.Equal("1000", (string)channel.Element("FrequencySignal").Attribute("frequency"));
        }

        [Fact]
        public void InvalidCommandGivesThree()
        {
            StartBehindLicence();

            // A non-numeric level is refused by Queue itself with 3, so no status is awaited.
            Assert.Equal(3, Queue("<Command id='3'><Channel1 level='loud' /></Command>"));
        }

        [Fact]
        public void MissingWaveFileGives101AndUnknownCdGives100()
        {
            StartBehindLicence();
            // Only CD1 gets a calibration level, so CD9 is a CD the audiometer does not know.
            audiometer.Remote.SetCdCalibrationLevel("CD1", 12.5);
            // The stored path is built as \Storage Card\Wavefiles\<cd>\<wordList>\<word>.wav, so
            // only word dog on CD1 and List1 resolves to a file.
            audiometer.Files.SetFile(@"\Storage Card\Wavefiles\CD1\List1\dog.wav", new byte[] { 1, 2 });

            Queue("<Command id='4'><WaveFile cd='CD1' wordList='List1' word='cat' /></Command>");
            // CD1 is known but cat.wav is not there: status 101.
            Assert.Equal(Tuple.Create(4, 101), NextStatus());

            Queue("<Command id='5'><WaveFile cd='CD9' wordList='List1' word='dog' /></Command>");
            // dog exists only under CD1, so CD9 is unknown: status 100.
            Assert.Equal(Tuple.Create(5, 100), NextStatus());

            Queue("<Command id='6'><WaveFile cd='CD1' wordList='List1' word='dog' /></Command>");
            Assert.Equal(Tuple.Create(6, 0), NextStatus());
            // Only the successful command loaded a file, and CD1's level of 12.5 became the speech
            // input calibration.
            Assert.Equal(new[] { @"\Storage Card\Wavefiles\CD1\List1\dog.wav" }, audiometer.LoadedFiles);
            Assert.Equal(12.5, audiometer.GetInputCalibration(SignalType.Speech));
        }

        [Fact]
        public void PatientCommandUpdatesTheSessionData()
        {
            StartBehindLicence();

            Queue("<Command id='7'><Patient><FirstName>Ann</FirstName><LastName>Lee</LastName></Patient></Command>");

            Assert.Equal(Tuple.Create(7, 0), NextStatus());
            // The patient names are read back from session data 1 as XML.
            XElement patient = XElement.Parse(audiometer.Remote.GetSessionData(1));
            Assert.Equal("Ann", (string)patient.Element("FirstName"));
            Assert.Equal("Lee", (string)patient.Element("LastName"));
        }

        [Fact]
        public void IntensityStepsAndIsClampedToTheMaximum()
        {
            StartBehindLicence();
            RemoteTestLogic logic = manager.RemoteLogic;
            // With 5 dB steps, one increase moves 40 to 45 in both the logic and the audiometer's
            // virtual channel.
            logic.IntensityStep = IntensitySteps.Five_dB;
            logic.IntensityChannel1 = 40;

            logic.IncreaseIntensityChannel1();
            Assert.Equal(45, logic.IntensityChannel1);
            Assert.Equal(45, audiometer.VirtualChannel1.Level);

            // A level far above range is clamped to MaxIntensityChannel1, and the clamped value,
            // not 500, reaches the audiometer.
            logic.IntensityChannel1 = 500;
            Assert.Equal(logic.MaxIntensityChannel1, logic.IntensityChannel1);
            Assert.Equal(logic.MaxIntensityChannel1, audiometer.VirtualChannel1.Level);
        }

        /// <summary>
        /// What ConfigureRemoteAud does once the instrument has granted the licence, on the
        /// instrument's hardware interface.
        /// </summary>
        private void StartBehindLicence()
        {
            IGeneralHardware device = instrument;
            manager = new DeviceManager(device)
            {
                RemoteAud = device.GetInterface<IIxtadorRemoteAudiometry>(),
                Audiometer = device.CreateMeasurement<IAudiometer>(),
                FileManager = device.GetInterface<IFileHandler>(),
                IsConnected = true,
            };
            // Puts the instrument under remote PC control before the test logic is built and
            // activated.
            device.GetInterface<IPcControlMode>().PcControlMode = PcControlMode.Remote;
            manager.RemoteLogic = new RemoteTestLogic(device, manager.Audiometer);
            manager.RemoteLogic.Activate();

            string schema;
            // The resource name must match the embedded schema exactly; otherwise
            // GetManifestResourceStream returns null and the StreamReader constructor throws.
            using (var reader = new StreamReader(typeof(AutomatedAudiometry).Assembly.GetManifestResourceStream("ValbeLia.Source.ValbeLia.GalvoTor.AutomatedAudiometry.RemoteCommand.xsd")))
            {
                schema = reader.ReadToEnd();
            }

            facade = new RemoteAudiometryFacade(schema, events, manager, true);
        }

        /// <summary>
        /// Returns the facade's immediate acceptance code; the execution outcome arrives separately
        /// through NextStatus.
        /// </summary>
        private int Queue(string command)
        {
            return facade.QueueCommand(XDocument.Parse(command));
        }

        /// <summary>
        /// Consumes the oldest status, so a test calls it once per command whose outcome it checks,
        /// in queue order.
        /// </summary>
        private Tuple<int, int> NextStatus()
        {
            Tuple<int, int> status;
            Assert.True(statuses.TryTake(out status, Timeout));
            return status;
        }
    }

    /// <summary>
    /// The routing rules of the test logic and the settings files that remote audiometry rests on.
    /// </summary>
    public class RemoteAudiometryRulesTests
    {
        /// <summary>
        /// Both ears with channel 2 on FF2 and no auto ear switch gives Invalid; the left ear with
        /// channels Right and Left and auto ear switch on gives Def.
        /// </summary>
        [Theory]
        [InlineData(EarSide.Both, OutputChannel.Right, OutputChannel.FF2, false, RoutingRestrictions.RouteAction.Invalid)]
        [InlineData(EarSide.Left, OutputChannel.Right, OutputChannel.Left, true, RoutingRestrictions.RouteAction.Def)]
        public void RoutingRestrictionsDecideTheRouteAction(EarSide side, OutputChannel ch1, OutputChannel ch2, bool autoEarSwitch, RoutingRestrictions.RouteAction expected)
        {
            Assert.Equal(expected, RoutingRestrictions.RouteActionsCh1(side, ch1, ch2, autoEarSwitch));
        }

        [Fact]
        public void SetupSavesAndLoadsItsSettings()
        {
            // Non-default values on every field make the round trip show that each one is written
            // and read back.
            var saved = new SISISetup { InputChannel1 = InputChannel.Mic2, OutputChannel1 = OutputChannel.InsertLeft, TalkBack = true, DefaultTalkBackLevel = 35 };
            var document = new XmlDocument();
            XmlElement parent = document.CreateElement("SISI");
            document.AppendChild(parent);
            saved.GetSettingsAsXml(parent);

            var loaded = new SISISetup();
            loaded.LoadSettings(parent);

            Assert.Equal(InputChannel.Mic2, loaded.InputChannel1);
            Assert.Equal(OutputChannel.InsertLeft, loaded.OutputChannel1);
            Assert.True(loaded.TalkBack);
            Assert.Equal(35, loaded.DefaultTalkBackLevel);
        }

        [Fact]
        public void QuickSinMicrophoneInputsLoadUnmonitored()
        {
            // Only the inputs are set; after the round trip both monitor flags read false for
            // microphone inputs.
            var saved = new QuickSinSetup { InputChannel1 = InputChannel.Mic1, InputChannel2 = InputChannel.Mic2 };
            XmlElement parent = NewSettings();
            saved.GetSettingsAsXml(parent);

            var loaded = new QuickSinSetup();
            loaded.LoadSettings(parent);

            Assert.Equal(InputChannel.Mic1, loaded.InputChannel1);
            Assert.False(loaded.MonitorChannel1);
            Assert.False(loaded.MonitorChannel2);
        }

        /// <summary>
        /// Older settings files hold the boolean word true or false in the Aided element.
        /// </summary>
        [Fact]
        public void AnOldAidedTrueLoadsAsAHearingAidAndFalseAsUnaided()
        {
            // Each setup first saves its own defaults, so the settings hold an Aided element that
            // WithOldAided can overwrite.
            var tone = new ToneSetup();
            tone.LoadSettings(WithOldAided(new ToneSetup().GetSettingsAsXml, "true"));
            var highFrequency = new HighfrequencySetup();
            // The capitalised word True is also read as a hearing aid.
            highFrequency.LoadSettings(WithOldAided(new HighfrequencySetup().GetSettingsAsXml, "True"));
            var speech = new SpeechSetup();
            speech.LoadSettings(WithOldAided(new SpeechSetup().GetSettingsAsXml, "true"));
            // Starting from HearingAid shows that false actively sets Unaided instead of leaving
            // the earlier value in place.
            var unaided = new SpeechSetup { Aided = ThCondition.HearingAid };
            unaided.LoadSettings(WithOldAided(new SpeechSetup().GetSettingsAsXml, "false"));

            Assert.Equal(ThCondition.HearingAid, tone.Aided);
            Assert.Equal(ThCondition.HearingAid, highFrequency.Aided);
            Assert.Equal(ThCondition.HearingAid, speech.Aided);
            Assert.Equal(ThCondition.Unaided, unaided.Aided);
        }

        [Fact]
        public void ClassificationSaveWritesTheEditedWorkingCopy()
        {
            // With a null element the setup starts from its defaults, which hold at least one area
            // at index 0.
            var classification = new ClassificationSetup(null);
            // Edits go to the working copies, not to SetupData or IsShowen.
            classification.SetupDataClone[0].Max = 20;
            classification.IsShowenClone = true;
            XmlElement parent = NewSettings();

            classification.SaveDataXML(parent);

            // The saved data sits in a ClassificationsAreas child of the parent element.
            var loaded = new ClassificationSetup((XmlElement)parent.SelectSingleNode("ClassificationsAreas"));
            Assert.Equal(20, loaded.SetupData[0].Max);
            Assert.True(loaded.IsShowen);
            // Saving also carries the edited copy into the original's SetupData, as this line
            // checks.
            Assert.Equal(20, classification.SetupData[0].Max);
        }

        private static XmlElement NewSettings()
        {
            // The root element is attached to its document, so setups can create children through
            // its owner document.
            var document = new XmlDocument();
            XmlElement parent = document.CreateElement("Setup");
            document.AppendChild(parent);
            return parent;
        }

        /// <summary>
        /// Requires save to write an Aided child; otherwise parent["Aided"] is null and setting
        /// InnerText throws a NullReferenceException.
        /// </summary>
        private static XmlElement WithOldAided(Func<XmlElement, XmlElement> save, string aided)
        {
            XmlElement parent = NewSettings();
            save(parent);
            parent["Aided"].InnerText = aided;
            return parent;
        }
    }
}
