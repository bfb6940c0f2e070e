/*
 * Bridges an audiometer link and an audiogram source. A Server built on the assigned Stream raises
 * incoming messages, pushbutton codes are dispatched through the static CommandActions table to
 * static handlers that reply over that same server, and every other message gets a Nack. When the
 * audiogram source reports a new most-recent session, that session XML is turned into a
 * TestBatteryDataMessage with pure-tone, speech and SISI parts, and the message is sent. Pure-tone
 * data comes from the PureTone section first, and the HighFrequency section fills low-frequency
 * points only when PureTone supplied none. The handlers that check their inputs return silently
 * when the server or source they need is missing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Xml.Linq;
using ValbeLia.IxtadorAudiometry.Domain;
using ValbeLia.IxtadorAudiometry.Domain.Audiogram;
using ValbeLia.IxtadorAudiometry.Domain.Model;
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.Instruments.Audiometers.Beldevia.Communication;
using ValbeLia.Instruments.Audiometers.Beldevia.Messages.Output;
using ValbeLia.Instruments.Audiometers.Beldevia.Messages.Input;
using ValbeLia.Instruments.Common;
using ValbeLia.Instruments.Legacy.Communication;
using ValbeLia.Instruments.Legacy.Messages.Output;

namespace ValbeLia.GalvoTor.Facades.Beldevia
{
    /// <summary>
    /// Holds at most one Server and one audiogram source at a time. The handlers are static and
    /// receive the instance, so one shared table can map commands to them.
    /// </summary>
    public class Ixtador61Facade
    {
        /// <summary>
        /// Element names and values below are matched against the session XML by exact,
        /// case-sensitive comparison. SISI records use their own EarSide element rather than this
        /// name.
        /// </summary>
        private const string EarsideMoniker = "Earside";
        
        private const string EarsideRightValue = "Right";
        private const string EarsideLeftValue = "Left";
        private const string EarsideBothValue = "Both";

        private const string AirConductionValue = "AC";
        private const string FreeFieldConductionValue = "FF";
        private const string BoneConductionValue = "BC";
        /// <summary>
        /// Status meaning the tone was heard; any other defined status makes the second Measurement
        /// argument true.
        /// </summary>
        private const string HeardValue = "Heard";
        /// <summary>
        /// Status or masking value meaning there is no entry; points whose StatusUT or StatusMT has
        /// this value skip that reading.
        /// </summary>
        private const string UndefinedValue = "Undefined";
        
        //Tags
        private const string SessionMoniker = "Session";
        private const string ToneMoniker = "Tone";
        private const string FrequencyMoniker = "Frequency";
        private const string StatusUtMoniker = "StatusUT";
        private const string StatusMtMoniker = "StatusMT";
        private const string IntensityMtMoniker = "IntensityMT";
        private const string IntensityUtMoniker = "IntensityUT";
        private const string IntensityMtMaskedMoniker = "IntensityMTMasked";

        private static readonly Type ClassType = typeof(Ixtador61Facade);
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(ClassType);
        /// <summary>
        /// Maps each pushbutton command to its handler. Both short-data commands share one handler,
        /// and the test-battery command only triggers a refresh; the actual test-battery send
        /// happens in the property-change handler.
        /// </summary>
        private static readonly Dictionary<PushbuttonCodeMessage.Command, Action<Ixtador61Facade>> CommandActions = new Dictionary<PushbuttonCodeMessage.Command, Action<Ixtador61Facade>> { { PushbuttonCodeMessage.Command.TransferUnitIdRecord, TransferUnitIdRecord }, { PushbuttonCodeMessage.Command.TransferShortDataRecord16, TransferShortDataRecord }, { PushbuttonCodeMessage.Command.TransferShortDataRecord61, TransferShortDataRecord }, { PushbuttonCodeMessage.Command.TransferTestBatteryDataRecord, RefreshTestBatteryDataRecord }, { PushbuttonCodeMessage.Command.TransferMostRecentDataRecord, TransferMostRecentDataRecord }, { PushbuttonCodeMessage.Command.Save, Save }, { PushbuttonCodeMessage.Command.QuasarDataErase, QuasarDataErase } };

        /// <summary>
        /// Created from the current stream in the Stream setter and null whenever no stream is
        /// assigned; handlers that check it then return without replying.
        /// </summary>
        private Server server;
        private Stream stream;
        private IDeviceSource audiogramSource;

        public Stream Stream
        {
            get
            {
                return stream;
            }
            // Tears down the previous stream and server before wiring the new one, so this setter
            // keeps at most one MessageReceivedEvent subscription; assigning null only tears down.
            set
            {
                // The previous stream is closed and disposed here, so a stream handed to this
                // property is owned by the facade from then on.
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }

                if (server != null)
                {
                    server.MessageReceivedEvent -= OnMessageReceivedEvent;
                    server = null;
                }

                stream = value;
                if (stream == null) return;
                // Every new stream gets a fresh Server; the old server is only unsubscribed, never
                // reused.
                server = new Server(stream);
                server.MessageReceivedEvent += OnMessageReceivedEvent;
            }
        }

        public IDeviceSource AudiogramSource
        {
            
            get
            {
                return audiogramSource;
            }
            // Moves the PropertyChanged subscription from the old source to the new one. Assigning
            // null leaves no source, so session-driven sends stop.
            set
            {
                if (audiogramSource != null)
                {
                    audiogramSource.PropertyChanged -= OnAudiogramSourcePropertyChangedEvent;
                    audiogramSource = null;
                }
                audiogramSource = value;
                if (audiogramSource != null)
                {
                    audiogramSource.PropertyChanged += OnAudiogramSourcePropertyChangedEvent;        
                }
            }
        }

        /// <summary>
        /// Only a change to the most-recent session starts a send; every other property change is
        /// ignored.
        /// </summary>
        private void OnAudiogramSourcePropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == DeviceSource.MostRecentSessionPropertyName)
            {
                TransferTestBatteryDataRecord(this);
            }
        }

        /// <summary>
        /// Runs for each message the current server raises. There is no reply at all when no server
        /// is attached.
        /// </summary>
        private void OnMessageReceivedEvent(IMessage message)
        {
            if (server == null) return;
            PushbuttonCodeMessage pushbuttonCodeMessage = message as PushbuttonCodeMessage;
            if (pushbuttonCodeMessage == null)
            {
                // Any message that is not a pushbutton code is refused.
                server.SendMessage(ErrorMessage.Nack);
                return;
            }
            // Entries are tried in the dictionary's enumeration order, and the first one whose
            // IsCommand test passes handles the message; no further entry is checked.
            foreach (KeyValuePair<PushbuttonCodeMessage.Command, Action<Ixtador61Facade>> pair in CommandActions)
            {
                if (pushbuttonCodeMessage.IsCommand(pair.Key))
                {
                    pair.Value(this);
                    return;
                }
            }
            // A pushbutton code that matches no table entry is refused as well.
            server.SendMessage(ErrorMessage.Nack);
        }

        private static void TransferUnitIdRecord(Ixtador61Facade facade)
        {
            Logger.Debug("In TransferUnitIdRecord");

            // Requires an audiogram source as well as a server, even though only the server is
            // used for the reply.
            if (facade == null || facade.audiogramSource == null || facade.server == null) return;

            facade.server.SendMessage(new InstrumentTypeMessage());
        }
        
        private static void TransferShortDataRecord(Ixtador61Facade facade)
        {
            Logger.Debug("In TransferShortDataRecord");

            Server s = null;

            // The assignment inside the condition reads the server once, so the null check and the
            // send use the same instance.
            if (facade == null || (s = facade.server) == null) return;

            s.SendMessage(new ShortDataMessage());
        }

        /// <summary>
        /// Called only from the property-change handler. It reads MostRecentSession from the
        /// captured source and sends whatever CreateTestBatteryDataMessage returns.
        /// </summary>
        private static void TransferTestBatteryDataRecord(Ixtador61Facade facade)
        {
            Logger.Debug("In TransferTestBatteryDataRecord");

            IDeviceSource localAudiogramSource;
            Server s;

            if (facade == null || (localAudiogramSource = facade.audiogramSource) == null || (s = facade.server) == null) return;

            s.SendMessage(CreateTestBatteryDataMessage(localAudiogramSource.MostRecentSession));
        }

        /// <summary>
        /// Returns null for a null element. Otherwise it fills one new message in three passes,
        /// each of which looks up the Session child of the given element, so the element passed in
        /// must be the parent of Session.
        /// </summary>
        private static TestBatteryDataMessage CreateTestBatteryDataMessage(XElement xElement)
        {
            if (xElement == null)
            {
                return null;
            }

            var testBatteryDataMessage = new TestBatteryDataMessage();
            PopulatePureTonePart(xElement, testBatteryDataMessage);
            PopulateSpeechPart(xElement, testBatteryDataMessage);
            PopulateSisiPart(xElement, testBatteryDataMessage);
            return testBatteryDataMessage;
        }

        /// <summary>
        /// Asks the source to refresh its most-recent session and sends nothing itself. If that
        /// refresh changes MostRecentSession, the property-change handler performs the send.
        /// </summary>
        private static void RefreshTestBatteryDataRecord(Ixtador61Facade facade)
        {
            if (facade == null || facade.audiogramSource == null) return;

            facade.audiogramSource.RefreshMostRecentSession();
        }

        private static void TransferMostRecentDataRecord(Ixtador61Facade facade)
        {
            Logger.Debug("In TransferMostRecentDataRecord");
            Server s = null;

            if (facade == null || (s = facade.server) == null) return;

            s.SendMessage(new MostRecentTestMessage());
        }

        private static void Save(Ixtador61Facade facade)
        {
            Logger.Debug("In Save");
           
        }

        private static void QuasarDataErase(Ixtador61Facade facade)
        {
            Logger.Debug("In QuasarDataErase");
            facade.server.SendMessage(Server.AckMessage);
        }

        /// <summary>
        /// Fills the speech parts from the last Speech entry and, for a single-ear entry, from the
        /// latest entry of the opposite ear with the same MeasurementType.
        /// </summary>
        private static void PopulateSpeechPart(XElement xElement, TestBatteryDataMessage testBatteryDataMessage)
        {   
            var audiostarXmlNamespace = XNamespace.Get("uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab");  
            // The root must carry a Session child, because it is dereferenced without a check;
            // only the SpeechData below it is optional.
            var session = xElement.Element(audiostarXmlNamespace + SessionMoniker);
            var speechData = session.Element(audiostarXmlNamespace + "SpeechData");
            if (speechData == null)
            {
                return;
            }

            // LastOrDefault takes the last Speech element in document order, so the most recently
            // written entry decides which measurement type is reported.
            var lastSpeechEarElement = speechData.Descendants(audiostarXmlNamespace + "Speech").LastOrDefault();
            if (lastSpeechEarElement == null)
            {
                return;
            }

            PopulateSpeechEarPart(lastSpeechEarElement, testBatteryDataMessage);

            // An entry for Both ears has already filled both sides, so no partner entry is looked
            // up.
            var earside = lastSpeechEarElement.Element(audiostarXmlNamespace + EarsideMoniker).Value;
            if (earside == EarsideBothValue)
            {
                return;
            }

            // Any earside other than Right, including an unrecognized value, makes Right the
            // opposite ear.
            var otherEarSideValue = earside == EarsideRightValue ? EarsideLeftValue : EarsideRightValue;
            // Example: the entries Right/A, Left/A and Right/B give a last entry of Right/B; no
            // Left/B entry exists, so only the right ear is filled.
            var otherEarSpeechEarElement = speechData.Descendants(audiostarXmlNamespace + "Speech")
                .Where(
                    speech =>
                        speech.Element(audiostarXmlNamespace + EarsideMoniker).Value == otherEarSideValue &&
                        speech.Element(audiostarXmlNamespace + "MeasurementType").Value ==
                        (lastSpeechEarElement.Element(audiostarXmlNamespace + "MeasurementType").Value))
                .LastOrDefault();
            // A null partner is allowed here, because PopulateSpeechEarPart returns at once for
            // null.
            PopulateSpeechEarPart(otherEarSpeechEarElement, testBatteryDataMessage);
        }

        /// <summary>
        /// Routes one Speech element to the speech part of the ear or ears named by its Earside
        /// value.
        /// </summary>
        private static void PopulateSpeechEarPart(XElement speechElement, TestBatteryDataMessage testBatteryDataMessage)
        {
            if (speechElement == null)
            {
                return;
            }

            var audiostarXmlNamespace = XNamespace.Get("uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab");  
            var earSide = speechElement.Element(audiostarXmlNamespace + EarsideMoniker).Value;

            if (earSide == EarsideBothValue)
            {
                // Both ears receive the same element, so their speech parts end up with identical
                // values.
                PopulateSpeechTest(speechElement, testBatteryDataMessage.RightEarTestBattery.SpeechTestPart);
                PopulateSpeechTest(speechElement, testBatteryDataMessage.LeftEarTestBattery.SpeechTestPart);
                return;
            }

            if (earSide == EarsideRightValue)
            {
                PopulateSpeechTest(speechElement, testBatteryDataMessage.RightEarTestBattery.SpeechTestPart);
                return;
            }

            // An earside value outside Right, Left and Both writes nothing.
            if (earSide == EarsideLeftValue)
            {
                PopulateSpeechTest(speechElement, testBatteryDataMessage.LeftEarTestBattery.SpeechTestPart);
            }
        }

        /// <summary>
        /// Copies the thresholds, word counts and masking type of one Speech element into a single
        /// ear's speech test.
        /// </summary>
        private static void PopulateSpeechTest(XElement speechElement, TestBatteryDataMessage.TestBattery.SpeechTest speechTest)
        {
            if (speechElement == null)
            {
                return;
            }

            var audiostarXmlNamespace = XNamespace.Get("uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab");

            // Only the first SpeechPoint is read. Without one, the test is left untouched,
            // including its masking type.
            var speechPointElement = speechElement.Element(audiostarXmlNamespace + "SpeechPoint");
            if (speechPointElement == null)
            {
                return;
            }

            speechTest.TestEarThreshold =
                Measurement.CreateMeasurement(speechPointElement.Element(audiostarXmlNamespace + "Intensity1").Value);
            speechTest.MaskingingEarThreshold =
                Measurement.CreateMeasurement(
                    speechPointElement.Element(audiostarXmlNamespace + "Intensity1Masked").Value);

            short correct;
            // A failed parse leaves correct at 0, so NumberCorrect becomes 0 and NumberPresented
            // is derived from 0.
            Int16.TryParse(speechPointElement.Element(audiostarXmlNamespace + "WordsRepeatedCorrect").Value, out correct);
            speechTest.NumberCorrect = correct;

            short score;
            Int16.TryParse(speechPointElement.Element(audiostarXmlNamespace + "Score").Value, out score);
            // Score is a percentage, and the number presented is recovered as correct divided by
            // that fraction. Example: 9 correct at 50 gives 9 / 0.5 = 18; 10 correct at 30 gives
            // 33.3, truncated by the cast to 33. A zero, negative or unparsable score gives 0.
            speechTest.NumberPresented = score <= 0 ? 0 : (short) (correct/(score/100.0));

            // Masking comes from the Speech element, not from the SpeechPoint. WN, SN, Wavefile
            // and CD map to white noise, speech noise, ExtA and ExtB.
            var maskingTypeValue = speechElement.Element(audiostarXmlNamespace + "SignalTypeMasking").Value;
            if (UndefinedValue.Equals(maskingTypeValue))
            {
                speechTest.MaskingType = null;
                return;
            }

            if ("WN".Equals(maskingTypeValue))
            {
                speechTest.MaskingType = Stimulus.WhiteNoise;
                return;
            }

            if ("SN".Equals(maskingTypeValue))
            {
                speechTest.MaskingType = Stimulus.SpeechNoise;
                return;
            }

            if ("Wavefile".Equals(maskingTypeValue))
            {
                speechTest.MaskingType = Stimulus.ExtA;
                return;
            }

            if ("CD".Equals(maskingTypeValue))
            {
                speechTest.MaskingType = Stimulus.ExtB;
                return;
            }

            // Any unrecognized masking value is treated like Undefined.
            speechTest.MaskingType = null;
        }

        /// <summary>
        /// Copies every SISI measurement in the session into the left or right ear's SISI part,
        /// keyed by frequency.
        /// </summary>
        private static void PopulateSisiPart(XElement xElement, TestBatteryDataMessage testBatteryDataMessage)
        {
            if (xElement == null)
            {
                return;
            }

            var audiostarXmlNamespace = XNamespace.Get("uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab");
            var session = xElement.Element(audiostarXmlNamespace + "Session");

            var sisiData = session.Element(audiostarXmlNamespace + "SisiData");
            if (sisiData == null)
            {
                return;
            }

            // Each Measured element must contain a SISI child that has Frequency, EarSide,
            // Intensity, SISIStep, NumberOfResponses and NumberPresented children.
            foreach (XElement measuredElement in sisiData.Descendants(audiostarXmlNamespace + "Measured"))
            {
                XElement sisiElement = measuredElement.Element(audiostarXmlNamespace + "SISI");
                Hertz frequency = FrequencyUtil.Convert(sisiElement.Element(audiostarXmlNamespace + "Frequency").Value);
                // Only the exact value Left selects the left ear; every other value, Both
                // included, goes to the right ear.
                TestBatteryDataMessage.TestBattery testBattery = sisiElement.Element(audiostarXmlNamespace + "EarSide").Value == "Left"
                    ? testBatteryDataMessage.LeftEarTestBattery
                    : testBatteryDataMessage.RightEarTestBattery;
                // SISI values are always stored through LowFrequencyMeasurement, whatever the
                // frequency.
                testBattery.SisiTestPart.LowFrequencyMeasurement(frequency).TestEarThresholdField = Measurement.Convert(sisiElement.Element(audiostarXmlNamespace + "Intensity").Value);
                testBattery.SisiTestPart.LowFrequencyMeasurement(frequency).PulseHeightField = Decibel.Convert(sisiElement.Element(audiostarXmlNamespace + "SISIStep").Value);
                // Unlike the speech counts, these use Convert.ToInt16, so a non-numeric or
                // out-of-range value throws FormatException or OverflowException instead of
                // becoming 0.
                var correct = Convert.ToInt16((sisiElement.Element(audiostarXmlNamespace + "NumberOfResponses").Value));
                testBattery.SisiTestPart.LowFrequencyMeasurement(frequency).NumberOfResponses = correct;
                var presented = Convert.ToInt16((sisiElement.Element(audiostarXmlNamespace + "NumberPresented").Value));
                testBattery.SisiTestPart.LowFrequencyMeasurement(frequency).NumberPresented = presented;
            }
        }

        /// <summary>
        /// The order of these two calls matters, because the second one needs the result of the
        /// first.
        /// </summary>
        private static void PopulatePureTonePart(XElement xElement, TestBatteryDataMessage testBatteryDataMessage)
        {
            bool isLowFrequencyMeasurementDataProcessed = ProcessPureToneElement(xElement, testBatteryDataMessage);
            // Example: a session with a PureTone section that yields at least one stored point
            // makes the HighFrequency pass skip its low-category groups. Without PureTone, or with
            // no matching point in it, those groups fill the low-frequency data instead.
            ProcessHighFrequencyElement(xElement, testBatteryDataMessage, !isLowFrequencyMeasurementDataProcessed);
        }

        /// <summary>
        /// Reads unaided HL tones from the HighFrequency section into the left and right test
        /// batteries. Low-category groups are skipped unless shouldCaptureLowFrequencyData is true.
        /// </summary>
        private static void ProcessHighFrequencyElement(XElement xElement, TestBatteryDataMessage testBatteryDataMessage, bool shouldCaptureLowFrequencyData)
        {
            var audiostarXmlNamespace = XNamespace.Get("uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab");
            var session = xElement.Element(audiostarXmlNamespace + SessionMoniker);

            var highFrequency = session.Element(audiostarXmlNamespace + "HighFrequency");
            // The Session child is required; a missing HighFrequency section simply writes
            // nothing.
            if (highFrequency == null) return;
            // Visits the six combinations of ear and conduction type. Left is visited before
            // Right, and AC before FF before BC.
            foreach (string earside in new[] { EarsideLeftValue, EarsideRightValue })
            foreach (string conductionType in new[] { AirConductionValue, FreeFieldConductionValue,BoneConductionValue })
            {
                // The Where below is lazy, so the values it captures must stay fixed until Count
                // and the foreach consume it, and both happen inside this iteration.
                var tempEarsideValue = earside;

                // A tone marked Both matches for the left pass and again for the right pass, so
                // its points are written to both ears. Unlike the PureTone pass, TEN_Noise tones
                // are not excluded here.
                var tonePointsGrouping = highFrequency.Descendants(audiostarXmlNamespace + ToneMoniker).Where(
                    tone =>
                        (tone.Element(audiostarXmlNamespace + EarsideMoniker).Value == tempEarsideValue ||
                         tone.Element(audiostarXmlNamespace + EarsideMoniker).Value == EarsideBothValue) &&
                        tone.Element(audiostarXmlNamespace + "ConductionTypes").Value == conductionType &&
                        tone.Element(audiostarXmlNamespace + "MeasurementType").Value == "HL" &&
                        tone.Element(audiostarXmlNamespace + "THCondidtion").Value == "Unaided").Select(
                            tone =>
                                tone.Elements(audiostarXmlNamespace + "TonePoint"));
                // Count enumerates the filter once and the foreach enumerates it again, so every
                // predicate runs twice.
                if (tonePointsGrouping.Count() > 0)
                {
                    var testBattery = earside == EarsideLeftValue ? testBatteryDataMessage.LeftEarTestBattery : testBatteryDataMessage.RightEarTestBattery;
                    foreach (IEnumerable<XElement> col in tonePointsGrouping)
                    {
                        // Each tone's points are classified together, so a single category decides
                        // where all of that tone's points go.
                        var frequencyCategory = GetFrequencyCatagory(col);
                        if (frequencyCategory != FrequencyCategory.Low || shouldCaptureLowFrequencyData)
                        {
                            // Only the Low category maps to LowFrequencyMeasurement; every other
                            // category is stored through HighFrequencyMeasurement.
                            Func<Hertz, TestBatteryDataMessage.TestBattery.PureToneData> dataDelegate = frequencyCategory == FrequencyCategory.Low ? (Func<Hertz, TestBatteryDataMessage.TestBattery.PureToneData>) testBattery.PureToneTestPart.LowFrequencyMeasurement : testBattery.PureToneTestPart.HighFrequencyMeasurement;

                            foreach (XElement element in col)
                            {
                                var frequency = FrequencyUtil.Convert(element.Element(audiostarXmlNamespace + FrequencyMoniker).Value);
                                if (frequency != null)
                                {
                                    // Points of a High-category tone must also appear in
                                    // SortedHighFrequencies. Low or other categories apply no list
                                    // check.
                                    if (frequencyCategory != FrequencyCategory.High || FrequencyUtil.SortedHighFrequencies.Contains(frequency))
                                    {
                                        var pureToneData = dataDelegate(frequency);
                                        // A null record from the delegate skips the point, so both
                                        // the test-ear and the masking-ear readings are dropped.
                                        if (pureToneData != null)
                                        {
                                            var statusUt = element.Element(audiostarXmlNamespace + StatusUtMoniker).Value;
                                            if (statusUt != UndefinedValue)
                                            {
                                                // The second argument is false only for Heard and
                                                // true for any other defined status.
                                                var measurement = new Measurement(
                                                        element.Element(audiostarXmlNamespace + IntensityUtMoniker).Value.Convert(),
                                                        statusUt != HeardValue);
                                                if (conductionType == AirConductionValue)
                                                {
                                                    pureToneData.AirConductionTestEar = measurement;
                                                }
                                                else if (conductionType == FreeFieldConductionValue)
                                                {
                                                    // Free-field readings fill only SoundField, and the
                                                    // masking block below has no free-field branch, so a
                                                    // StatusMT on a free-field point stores nothing.
                                                    pureToneData.SoundField = measurement;
                                                }
                                                else
                                                {
                                                    pureToneData.BoneConductionTestEar = measurement;
                                                }
                                            }

                                            var statusMt = element.Element(audiostarXmlNamespace + StatusMtMoniker).Value;
                                            if (statusMt != UndefinedValue)
                                            {
                                                var intentsityMtMeasurement = new Measurement(
                                                        element.Element(audiostarXmlNamespace + IntensityMtMoniker).Value.Convert(),
                                                        statusMt != HeardValue);
                                                var intensityMtMaskedMeasurement = new Measurement(
                                                        element.Element(audiostarXmlNamespace + IntensityMtMaskedMoniker).Value.Convert(),
                                                        statusMt != HeardValue);
                                                // When the masking-ear status is defined for air or
                                                // bone conduction, its intensity replaces the test-ear
                                                // value written just above. There the unmasked reading
                                                // survives only for points where StatusMT is Undefined.
                                                if (conductionType == AirConductionValue)
                                                {
                                                    // Air conduction masking
                                                    pureToneData.AirConductionTestEar = intentsityMtMeasurement;
                                                    pureToneData.AirConductionMaskingEar = intensityMtMaskedMeasurement;
                                                }
                                                else if (conductionType == BoneConductionValue)
                                                {
                                                    // Bone conduction masking
                                                    pureToneData.BoneConductionTestEar = intentsityMtMeasurement;
                                                    pureToneData.BoneConductionMaskingEar = intensityMtMaskedMeasurement;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads unaided HL tones from the PureTone section into low-frequency records only. It
        /// reports true once any point reaches a stored record, which the caller uses to decide
        /// whether HighFrequency should fill the low range.
        /// </summary>
        private static bool ProcessPureToneElement(XElement xElement, TestBatteryDataMessage testBatteryDataMessage)
        {
            var audiostarXmlNamespace = XNamespace.Get("uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab");
            var session = xElement.Element(audiostarXmlNamespace + SessionMoniker);
            var pureTone = session.Element(audiostarXmlNamespace + "PureTone");
            // The Session child is required, but without a PureTone section the method returns
            // false, which lets the HighFrequency pass supply the low range.
            if (pureTone == null) return false;

            bool lowFrequencyElementProcessed = false;
            foreach (string earside in new[] { EarsideLeftValue, EarsideRightValue })
            foreach (string conductionType in new[] {AirConductionValue, FreeFieldConductionValue, BoneConductionValue})
            {
                var tempEarsideValue = earside;

                // Same filter as the HighFrequency pass, except that tones whose SignalTypeMasking
                // is TEN_Noise are excluded.
                var tonePointsGrouping = pureTone.Descendants(audiostarXmlNamespace + ToneMoniker).Where(
                        tone =>
                            (tone.Element(audiostarXmlNamespace + EarsideMoniker).Value == tempEarsideValue ||
                             tone.Element(audiostarXmlNamespace + EarsideMoniker).Value == EarsideBothValue) &&
                            tone.Element(audiostarXmlNamespace + "ConductionTypes").Value == conductionType &&
                            tone.Element(audiostarXmlNamespace + "MeasurementType").Value == "HL" &&
                            tone.Element(audiostarXmlNamespace + "SignalTypeMasking").Value != "TEN_Noise" &&
                            tone.Element(audiostarXmlNamespace + "THCondidtion").Value == "Unaided").Select(tone =>tone.Elements(audiostarXmlNamespace + "TonePoint"));
                if (tonePointsGrouping.Count() > 0)
                {
                    var testBattery = earside == EarsideLeftValue ? testBatteryDataMessage.LeftEarTestBattery : testBatteryDataMessage.RightEarTestBattery;
                    foreach (IEnumerable<XElement> col in tonePointsGrouping)
                    {
                        // Every group goes to LowFrequencyMeasurement here regardless of its
                        // frequency category.
                        Func<Hertz,TestBatteryDataMessage.TestBattery.PureToneData> dataDelegate = testBattery.PureToneTestPart.LowFrequencyMeasurement;
                        foreach (XElement element in col)
                        {
                            var frequency = FrequencyUtil.Convert(element.Element(audiostarXmlNamespace + FrequencyMoniker).Value);
                            // Points are kept only when their frequency converts and appears in
                            // SortedAllFrequencies.
                            if (frequency != null && FrequencyUtil.SortedAllFrequencies.Contains(frequency))
                            {
                                var pureToneData = dataDelegate(frequency);
                                if (pureToneData != null)
                                {
                                    // Set as soon as a record exists, even if both statuses turn
                                    // out to be Undefined and nothing is written for that point.
                                    lowFrequencyElementProcessed = true;
                                    var statusUt = element.Element(audiostarXmlNamespace + StatusUtMoniker).Value;
                                    if (statusUt != UndefinedValue)
                                    {
                                        var measurement = new Measurement(
                                                element.Element(audiostarXmlNamespace + IntensityUtMoniker).Value.Convert(),
                                                statusUt != HeardValue);
                                        if (conductionType == AirConductionValue)
                                        {
                                            pureToneData.AirConductionTestEar = measurement;
                                        }
                                        else if (conductionType == FreeFieldConductionValue)
                                        {
                                            pureToneData.SoundField = measurement;
                                        }
                                        else
                                        {
                                            pureToneData.BoneConductionTestEar = measurement;
                                        }
                                    }

                                    var statusMt = element.Element(audiostarXmlNamespace + StatusMtMoniker).Value;
                                    if (statusMt != UndefinedValue)
                                    {
                                        var intentsityMtMeasurement = new Measurement(
                                                element.Element(audiostarXmlNamespace + IntensityMtMoniker).Value.Convert(),
                                                statusMt != HeardValue);
                                        var intensityMtMaskedMeasurement = new Measurement(
                                                element.Element(audiostarXmlNamespace + IntensityMtMaskedMoniker).Value.Convert(),
                                                statusMt != HeardValue);
                                        // When the masking-ear status is defined for air or bone
                                        // conduction, its intensity replaces the test-ear value
                                        // written just above. There the unmasked reading survives
                                        // only for points where StatusMT is Undefined.
                                        if (conductionType == AirConductionValue)
                                        {
                                            // Air conduction masking
                                            pureToneData.AirConductionTestEar = intentsityMtMeasurement;
                                            pureToneData.AirConductionMaskingEar = intensityMtMaskedMeasurement;
                                        }
                                        else if (conductionType == BoneConductionValue)
                                        {
                                            // Bone conduction masking
                                            pureToneData.BoneConductionTestEar = intentsityMtMeasurement;
                                            pureToneData.BoneConductionMaskingEar = intensityMtMaskedMeasurement;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return lowFrequencyElementProcessed;
        }

        /// <summary>
        /// Gathers the distinct frequencies of one tone's points and lets FrequencyUtil decide the
        /// category of the set as a whole.
        /// </summary>
        private static FrequencyCategory GetFrequencyCatagory(IEnumerable<XElement> tonePoints)
        {
            var audiostarXmlNamespace = XNamespace.Get("uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab");
            var frequencies = new HashSet<Hertz>();
            // Points whose frequency converts to null are left out, and repeated frequencies count
            // once because the set ignores duplicates.
            foreach (Hertz freq in tonePoints.Select(tonePoint => FrequencyUtil.Convert(tonePoint.Element(audiostarXmlNamespace + FrequencyMoniker).Value)).Where(freq => freq != null))
            {
                frequencies.Add(freq);
            }
            return FrequencyUtil.GetFrequencyCategory(frequencies);
        }
   }
}
