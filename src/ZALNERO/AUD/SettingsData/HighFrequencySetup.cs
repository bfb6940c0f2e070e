/*
 * Holds the settings for a tone audiometry session and reads them from and writes them to XML. The
 * settings cover output and input devices, ear routing, presentation and pulse modes, start levels
 * and frequencies, masking types, display and keyboard options, and four frequency lists. The
 * constructor sets defaults, LoadSettings replaces them from the child elements of one XML
 * element, and GetSettingsAsXml writes the same values back as children. The element names used by
 * those two methods must therefore match one for one. Clone gives a copy whose frequency lists can
 * change without affecting the original.
 */
#region USINGS
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtador.Spirit.DataStructures;
using ZALNERO.AUD.SettingsData;
using ZALNERO.Common.AudiogramSuiteAndModuleInterface;
using ZALNERO.Common.XmlTools;
using log4net;
using AUDCommonCE.Enums;
using IXTADOR.Common;

#endregion USINGS

namespace ZALNERO.AUD.SettingsData
{
    /// <summary>
    /// Almost every property passes straight through to a field declared at the end of the class.
    /// Only ShowSpeechBanana and ShowSpeechBananaGUI add logic, by forwarding to the speech banana
    /// object.
    /// </summary>
    public class HighfrequencySetup : ICloneable
    {
        #region VARIABLES
        private static readonly ILog log = LogManager.GetLogger(typeof(CommonSetup));
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Sets the defaults that apply until LoadSettings runs. StartFrequency, StartFrequencyFull
        /// and DBStep are not set here; they come from their field initializers.
        /// </summary>
        public HighfrequencySetup()
        {
            // The HL/MCL and UCL lists start with the same 18 frequencies, from 125 to 20000.
            // LoadSettings clears both lists before refilling them, so a loaded file replaces
            // these values rather than adding to them.
            toneAudiometriHLMCL = new List<int>();
            toneAudiometriHLMCL.Add(125);
            toneAudiometriHLMCL.Add(250);
            toneAudiometriHLMCL.Add(500);
            toneAudiometriHLMCL.Add(750);
            toneAudiometriHLMCL.Add(1000);
            toneAudiometriHLMCL.Add(1500);
            toneAudiometriHLMCL.Add(2000);
            toneAudiometriHLMCL.Add(3000);
            toneAudiometriHLMCL.Add(4000);
            toneAudiometriHLMCL.Add(6000);
            toneAudiometriHLMCL.Add(8000);
            toneAudiometriHLMCL.Add(9000);
            toneAudiometriHLMCL.Add(10000);
            toneAudiometriHLMCL.Add(11200);
            toneAudiometriHLMCL.Add(14000);
            toneAudiometriHLMCL.Add(16000);
            toneAudiometriHLMCL.Add(18000);
            toneAudiometriHLMCL.Add(20000);

            toneAudiometriUCL = new List<int>();
            toneAudiometriUCL.Add(125);
            toneAudiometriUCL.Add(250);
            toneAudiometriUCL.Add(500);
            toneAudiometriUCL.Add(750);
            toneAudiometriUCL.Add(1000);
            toneAudiometriUCL.Add(1500);
            toneAudiometriUCL.Add(2000);
            toneAudiometriUCL.Add(3000);
            toneAudiometriUCL.Add(4000);
            toneAudiometriUCL.Add(6000);
            toneAudiometriUCL.Add(8000);
            toneAudiometriUCL.Add(9000);
            toneAudiometriUCL.Add(10000);
            toneAudiometriUCL.Add(11200);
            toneAudiometriUCL.Add(14000);
            toneAudiometriUCL.Add(16000);
            toneAudiometriUCL.Add(18000);
            toneAudiometriUCL.Add(20000);

            // The Fletcher and PTA BC lists start empty, so they only hold what LoadSettings reads
            // from the file.
            fletcherFrequencies = new List<int>();
            ptaBCFrequencies = new List<int>();
            OutputChannel1 = OutputChannel.length;
            OutputChannel2 = OutputChannel.HDA200;
            OutputChannel1B = OutputChannel.NoOutput;
            OutputChannel2B = OutputChannel.NoOutput;
            InputChannel1 = InputChannel.NoInput;
            InputChannel2 = InputChannel.InsertEarphone;
            PresentationStateChannel1 = PresentationState.PulsedOrWarbled;
            PulseTypeChannel1 = PulseType.Pulsed;
            Channel1Routing = EarSide.Left;
            Channel2Routing = EarSide.Right;
            TalkBack = false;
            DefaultTalkBackLevel = 0;
            WarbleFrequency = 1;
            MaskingTypes = Masking.NoMasking;
        }
        #endregion CONSTRUCTOR
        #region PROPERTIES
        public int StartIntensityCh1
        {
            get { return startIntensityCh1; }
            set { startIntensityCh1 = value; }
        }
        public int StartIntensityCh2
        {
            get { return startIntensityCh2; }
            set { startIntensityCh2 = value; }
        }
        /// <summary>
        /// The Full start levels are stored under their own elements, Channel1LevelFull and
        /// Channel2LevelFull, separately from Channel1Level and Channel2Level.
        /// </summary>
        public int StartIntensityCh1Full
        {
            get { return startIntensityCh1Full; }
            set { startIntensityCh1Full = value; }
        }
        public int StartIntensityCh2Full
        {
            get { return startIntensityCh2Full; }
            set { startIntensityCh2Full = value; }
        }
        public bool FullFrequency
        {
            get { return fullFrequency; }
            set { fullFrequency = value; }
        }
        public PhonemesSoundOverlaySetup PhonemesSoundOverlay
        {
            get { return phonemesSoundOverlayData; }
            set { phonemesSoundOverlayData = value; }
        }
        public bool ShowOnlyMaskedThresholds
        {
            get { return showOnlyMaskedThresholds; }
            set { showOnlyMaskedThresholds = value; }
        }
        /// <summary>
        /// LoadSettings sets this to the same value as ShowOnlyMaskedThresholds. GetSettingsAsXml
        /// writes only ShowOnlyMaskedThresholds, so this toggle is never saved on its own.
        /// </summary>
        public bool ShowOnlyMaskedThresholdsToggel
        {
            get { return showOnlyMaskedThresholdsToggel; }
            set { showOnlyMaskedThresholdsToggel = value; }
        }

        public SpeechBananaSetup SpeechBananaData
        {
            get { return speechBananaData; }
            set { speechBananaData = value; }
        }
        /// <summary>
        /// Backed by classificationData. LoadSettings builds it from the ClassificationsAreas child
        /// element.
        /// </summary>
        public ClassificationSetup ClassificationsAreasList
        {
            get { return classificationData; }
            set { classificationData = value; }
        }
        public int WarbleFrequency
        {
            get { return warbleFrequency; }
            set { warbleFrequency = value; }
        }
        public ButterflyReturnToValue ButterflyReturnToValue
        {
            get { return butterflyReturnToValue; }
            set { butterflyReturnToValue = value; }
        }
        public OutputChannel OutputChannel1
        {
            get { return outputChannel1; }
            set { outputChannel1 = value; }
        }
        public OutputChannel OutputChannel2
        {
            get { return outputChannel2; }
            set { outputChannel2 = value; }
        }
        public InputChannel InputChannel1
        {
            get { return inputChannel1; }
            set { inputChannel1 = value; }
        }
        public InputChannel InputChannel2
        {
            get { return inputChannel2; }
            set { inputChannel2 = value; }
        }
        public EarSide Channel1Routing
        {
            get { return channel1Routing; }
            set { channel1Routing = value; }
        }
        public EarSide Channel2Routing
        {
            get { return channel2Routing; }
            set { channel2Routing = value; }
        }
        public OutputChannel OutputChannel1B
        {
            get { return outputChannel1b; }
            set { outputChannel1b = value; }
        }
        public OutputChannel OutputChannel2B
        {
            get { return outputChannel2b; }
            set { outputChannel2b = value; }
        }
        public PresentationState PresentationStateChannel1
        {
            get { return presentationStateChannel1; }
            set { presentationStateChannel1 = value; }
        }
        public PresentationState PresentationStateChannel2
        {
            get { return presentationStateChannel2; }
            set { presentationStateChannel2 = value; }
        }
        public PulseType PulseTypeChannel1
        {
            get { return pulseTypeChannel1; }
            set { pulseTypeChannel1 = value; }
        }
        public bool MonitorChannel1
        {
            get { return monitorChannel1; }
            set { monitorChannel1 = value; }
        }
        public bool MonitorChannel2
        {
            get { return monitorChannel2; }
            set { monitorChannel2 = value; }
        }
        public int MonitorIndexLevel
        {
            get { return monitorIndexLevel;	}
            set { monitorIndexLevel = value; }
        }
        public bool TalkBack
        {
            get { return talkBack; }
            set { talkBack = value; }
        }
        public int DefaultTalkBackLevel { get => defaultTalkBackLevel; set => defaultTalkBackLevel = value; }
        public bool Synchrone
        {
            get { return synchrone; }
            set { synchrone = value; }
        }
        public ThCondition Aided
        {
            get { return aided; }
            set { aided = value; }
        }
        public bool Binaural
        {
            get { return binaural; }
            set { binaural = value; }
        }
        public SubMeasurementTypes MeasurementTypes
        {
            get { return measurementTypes; }
            set
            {
                measurementTypes = value;
            }
        }

        #region JumpToOneKHzFeature
        public bool IgnoreMouseOverTouchSwitch
        {
            get { return ignoreMouseOverTouchSwitch; }
            set { ignoreMouseOverTouchSwitch = value; }
        }

        public bool JumpToOneKHzByOutputChange
        {
            get { return jumpToOneKHzByOutputChange; }
            set { jumpToOneKHzByOutputChange = value; }
        }

        public JumpStrategy JumpStrategy
        {
            get { return jumpStrategy; }
            set { jumpStrategy = value; }
        }
        #endregion

        public int PTAAddition
        {
            get { return pTAAddition; }
            set { pTAAddition = value; }
        }
        public IntensityDecreseFrequencySteps IntensityDecreseFrequencySteps
        {
            get { return intensityDecreseFrequencySteps; }
            set { intensityDecreseFrequencySteps = value; }
        }

        public bool StoreMaskedThresholdsInSeperateCurve
        {
            get { return storeMaskedThresholdsInSeperateCurve; }
            set { storeMaskedThresholdsInSeperateCurve = value; }
        }
        public bool StoreMaskingInformationOnScreen
        {
            get { return storeMaskingInformationOnScreen; }
            set { storeMaskingInformationOnScreen = value; }
        }
        /// <summary>
        /// A flags value. It is saved as one MaskingTypes element per set flag, and loading ORs all
        /// those elements back together.
        /// </summary>
        public Masking MaskingTypes
        {
            get { return maskingTypes; }
            set { maskingTypes = value; }
        }
        public bool ShowCh1andCh2InSingleAudiogram
        {
            get { return showCh1andCh2InSingleAudiogram; }
            set { showCh1andCh2InSingleAudiogram = value; }
        }
        public bool ShowMaskingCursor
        {
            get { return showMaskingCursor; }
            set { showMaskingCursor = value; }
        }

        public bool SwapIntensityKeysOnPCKeyboard
        {
            get { return swapIntensityKeysOnPCKeyboard; }
            set { swapIntensityKeysOnPCKeyboard = value; }
        }

        public bool SwapArrowsOnIntensityButtons
        {
            get { return swapArrowsOnIntensityButtons; }
            set { swapArrowsOnIntensityButtons = value; }
        }

        /// <summary>
        /// Saved and loaded under the element name ShowHearingLossndexOnAudiogram, not under the
        /// property name. Renaming either side breaks files that already exist.
        /// </summary>
        public bool ShowCPTAMAindexOnAudiogram
        {
            get { return showHearingLossndexOnAudiogram; }
            set { showHearingLossndexOnAudiogram = value; }
        }
        public bool ShowFletcherIndexOnAudiogram
        {
            get { return showFletcherIndex; }
            set { showFletcherIndex = value; }
        }
        /// <summary>
        /// Stored in XML as its negation. If the property is true, the element holds "false", and
        /// loading "false" gives true again. Both methods invert the value, so a save followed by a
        /// load keeps the property unchanged.
        /// </summary>
        public bool HideUnselectedFrequencies
        {
            get { return hideUnselectedFrequencies; }
            set { hideUnselectedFrequencies = value; }
        }
        /// <summary>
        /// The setters replace the list reference itself. Clone copies whatever list each field
        /// holds at that moment.
        /// </summary>
        public List<int> ToneAudiometriHLMCL
        {
            get { return toneAudiometriHLMCL; }
            set { toneAudiometriHLMCL = value; }
        }
        public List<int> ToneAudiometriUCL
        {
            get { return toneAudiometriUCL; }
            set { toneAudiometriUCL = value; }
        }
        public List<int> FletcherFrequencies
        {
            get { return fletcherFrequencies; }
            set { fletcherFrequencies = value; }
        }
        public List<int> PTABCFrequencies
        {
            get { return ptaBCFrequencies; }
            set { ptaBCFrequencies = value; }
        }

        /// <summary>
        /// If no speech banana object exists yet, the getter reports true instead of failing.
        /// </summary>
        public bool ShowSpeechBanana
        {
            get 
            { 
                if (speechBananaData == null)
                    return true;
                
                return SpeechBananaData.ShowSpeechBanana;
            }
            set
            {
                speechBananaData.ShowSpeechBanana = value;
            }
        }
        public bool ShowSpeechBananaGUI
        {
            get 
            {
                if (speechBananaData == null)
                    return true;

                return SpeechBananaData.ShowSpeechBananaGUI; 
            }
            set { speechBananaData.ShowSpeechBananaGUI = value; }
        }

        /// <summary>
        /// Starts at 8000, and StartFrequencyFull at 1000, from the field initializers. Each has
        /// its own XML element.
        /// </summary>
        public int StartFrequency
        {
            get { return startFrequency; }
            set { startFrequency = value; }
        }
        public int StartFrequencyFull
        {
            get { return startFrequencyFull; }
            set { startFrequencyFull = value; }
        }

        public bool Interlock
        {
            get { return interlock; }
            set { interlock = value; }
        }
        public ViewMode ViewMode
        {
            get { return viewMode; }
            set { viewMode = value; }
        }
        public int DBStep
        {
            get { return dbStep; }
            set { dbStep = value; }
        }
        #endregion PROPERTIES
        #region PUBLIC FUNCTIONS
        /// <summary>
        /// Fills every setting from the child elements of parent, in a fixed order. Most elements
        /// are required, and a failed parse throws. The catch logs the error and rethrows it.
        /// Properties set before the failing element keep their new values, so the object can be
        /// left partly loaded. Synchrone and showOnlyMaskedThresholds are optional and fall back to
        /// false when missing.
        /// </summary>
        public void LoadSettings(XmlElement parent)
        {
            try
            {
                // Enum.Parse is called with ignoreCase false, so the text must match an enum
                // member name exactly, including case. GetSettingsAsXml writes enum values with
                // ToString, which produces exactly those names.
                OutputChannel1 = (OutputChannel)Enum.Parse(typeof(OutputChannel), XmlHelper.SelectSingleNode(parent, "OutputChannel1").InnerText, false);
                OutputChannel1B = (OutputChannel)Enum.Parse(typeof(OutputChannel), XmlHelper.SelectSingleNode(parent, "OutputChannel1B").InnerText, false);
                OutputChannel2 = (OutputChannel)Enum.Parse(typeof(OutputChannel), XmlHelper.SelectSingleNode(parent, "OutputChannel2").InnerText, false);
                OutputChannel2B = (OutputChannel)Enum.Parse(typeof(OutputChannel), XmlHelper.SelectSingleNode(parent, "OutputChannel2B").InnerText, false);
                InputChannel1 = (InputChannel)Enum.Parse(typeof(InputChannel), XmlHelper.SelectSingleNode(parent, "InputChannel1").InnerText, false);
                InputChannel2 = (InputChannel)Enum.Parse(typeof(InputChannel), XmlHelper.SelectSingleNode(parent, "InputChannel2").InnerText, false);
                StartIntensityCh1 = int.Parse(XmlHelper.SelectSingleNode(parent, "Channel1Level").InnerText);
                StartIntensityCh2 = int.Parse(XmlHelper.SelectSingleNode(parent, "Channel2Level").InnerText);
                StartIntensityCh1Full = int.Parse(XmlHelper.SelectSingleNode(parent, "Channel1LevelFull").InnerText);
                StartIntensityCh2Full = int.Parse(XmlHelper.SelectSingleNode(parent, "Channel2LevelFull").InnerText);
                Channel1Routing = (EarSide)Enum.Parse(typeof(EarSide), XmlHelper.SelectSingleNode(parent, "Channel1Routing").InnerText, false);
                Channel2Routing = (EarSide)Enum.Parse(typeof(EarSide), XmlHelper.SelectSingleNode(parent, "Channel2Routing").InnerText, false);
                PresentationStateChannel1 = (PresentationState)Enum.Parse(typeof(PresentationState), XmlHelper.SelectSingleNode(parent, "PresentationStateChannel1").InnerText, false);
                PresentationStateChannel2 = (PresentationState)Enum.Parse(typeof(PresentationState), XmlHelper.SelectSingleNode(parent, "PresentationStateChannel2").InnerText, false);
                PulseTypeChannel1 = (PulseType)Enum.Parse(typeof(PulseType), XmlHelper.SelectSingleNode(parent, "PulseTypeChannel1").InnerText, false);
                MonitorChannel1 = bool.Parse(XmlHelper.SelectSingleNode(parent, "MonitorChannel1").InnerText);
                MonitorChannel2 = bool.Parse(XmlHelper.SelectSingleNode(parent, "MonitorChannel2").InnerText);
                MonitorIndexLevel = int.Parse(XmlHelper.SelectSingleNode(parent, "MonitorIndexLevel").InnerText);
                TalkBack = bool.Parse(XmlHelper.SelectSingleNode(parent, "TalkBack").InnerText);
                DefaultTalkBackLevel = int.Parse(XmlHelper.SelectSingleNode(parent, "DefaultTalkBackLevel").InnerText);
                StartFrequency = int.Parse(XmlHelper.SelectSingleNode(parent, "StartFrequency").InnerText);
                StartFrequencyFull = int.Parse(XmlHelper.SelectSingleNode(parent, "StartFrequencyFull").InnerText);
                Interlock = bool.Parse(XmlHelper.SelectSingleNode(parent, "Interlock").InnerText);
                ViewMode = (ViewMode)Enum.Parse(typeof(ViewMode), XmlHelper.SelectSingleNode(parent, "ViewMode").InnerText, false);
                FullFrequency = bool.Parse(XmlHelper.SelectSingleNode(parent, "FullFrequency").InnerText);
                DBStep = int.Parse(XmlHelper.SelectSingleNode(parent, "dBStep").InnerText);

                // Synchrone is optional. If the element is missing, the value becomes false
                // instead of throwing.
                XmlElement synchroneElement = XmlHelper.SelectSingleNode(parent, "Synchrone");
                Synchrone = synchroneElement != null && bool.Parse(synchroneElement.InnerText);

                // The Aided element also accepts the boolean words "true" and "false". These are
                // compared without regard to case: true is an aided (HearingAid) condition, false
                // Unaided. Any other text must be an exact ThCondition name.
                var aided = XmlHelper.SelectSingleNode(parent, "Aided").InnerText;
                if (aided.ToLower() == "false")
                    Aided = ThCondition.Unaided;
                else if (aided.ToLower() == "true")
                    Aided = ThCondition.HearingAid;
                else
                    Aided = (ThCondition)Enum.Parse(typeof(ThCondition), aided, false);

                Binaural = bool.Parse(XmlHelper.SelectSingleNode(parent, "Binaural").InnerText);

                MeasurementTypes = (SubMeasurementTypes)Enum.Parse(typeof(SubMeasurementTypes), XmlHelper.SelectSingleNode(parent, "MeasurementTypes").InnerText, false);
                IgnoreMouseOverTouchSwitch = bool.Parse(XmlHelper.SelectSingleNode(parent, "IgnoreMouseOverTouchSwitch").InnerText);
                JumpToOneKHzByOutputChange = bool.Parse(XmlHelper.SelectSingleNode(parent, "JumpToOneKHzByOutputChange").InnerText);
                JumpStrategy = (JumpStrategy)Enum.Parse(typeof(JumpStrategy), XmlHelper.SelectSingleNode(parent, "JumpStrategy").InnerText, false);

                WarbleFrequency = int.Parse(XmlHelper.SelectSingleNode(parent, "WarbleFrequency").InnerText);

                IntensityDecreseFrequencySteps = (IntensityDecreseFrequencySteps)Enum.Parse(
                    typeof(IntensityDecreseFrequencySteps), XmlHelper.SelectSingleNode(
                    parent, "IntensityDecreseFrequencySteps").InnerText, false);
                StoreMaskedThresholdsInSeperateCurve = bool.Parse(XmlHelper.SelectSingleNode(parent, "StoreMaskedThresholdsInSeperateCurve").InnerText);

                // Every MaskingTypes element is read and the flags are ORed together, starting
                // from the zero value of Masking. For example, elements Narrowband and SpeechNoise
                // give Narrowband | SpeechNoise. With no elements the result is the zero value.
                XmlNodeList maskingNodes = XmlHelper.SelectNodes(parent, "MaskingTypes");
                Masking maskingTypes = new Masking();
                foreach (XmlElement node in maskingNodes)
                {
                    maskingTypes = maskingTypes | (Masking)Enum.Parse(typeof(Masking), node.InnerText, false);
                }
                MaskingTypes = maskingTypes;
                StoreMaskingInformationOnScreen = bool.Parse(XmlHelper.SelectSingleNode(parent, "StoreMaskingInformationOnScreen").InnerText);
                ShowCh1andCh2InSingleAudiogram = bool.Parse(XmlHelper.SelectSingleNode(parent, "ShowCh1andCh2InSingleAudiogram").InnerText);
                ShowMaskingCursor = bool.Parse(XmlHelper.SelectSingleNode(parent, "ShowMaskingCursor").InnerText);
                SwapIntensityKeysOnPCKeyboard = bool.Parse(XmlHelper.SelectSingleNode(parent, "SwapIntensityKeysOnPCKeyboard").InnerText);
                SwapArrowsOnIntensityButtons = bool.Parse(XmlHelper.SelectSingleNode(parent, "SwapArrowsOnIntensityButtons").InnerText);
                ShowCPTAMAindexOnAudiogram = bool.Parse(XmlHelper.SelectSingleNode(parent, "ShowHearingLossndexOnAudiogram").InnerText);
                ShowFletcherIndexOnAudiogram = bool.Parse(XmlHelper.SelectSingleNode(parent, "ShowFletcherIndexOnAudiogram").InnerText);
                // The stored text is negated, matching the inversion that GetSettingsAsXml applies
                // when it writes the value.
                HideUnselectedFrequencies = !bool.Parse(XmlHelper.SelectSingleNode(parent, "HideUnselectedFrequencies").InnerText);
                
                ButterflyReturnToValue = (ButterflyReturnToValue)Enum.Parse(typeof(ButterflyReturnToValue), XmlHelper.SelectSingleNode(parent, "ButterflyReturnToValue").InnerText, false);
                PTAAddition = int.Parse(XmlHelper.SelectSingleNode(parent, "PTAAddition").InnerText);

                // The nested blocks only scope their local variables and do not change the order
                // of the steps. HL/MCL and UCL are each cleared before they are refilled. An empty
                // list in the file leaves that list empty.
                toneAudiometriHLMCL.Clear();
                {
                    XmlNodeList frequencieNodes = XmlHelper.SelectNodes(parent, "ToneAudiometriHLMCL/Frequency");
                    foreach (XmlNode frequency in frequencieNodes)
                    {
                        toneAudiometriHLMCL.Add(int.Parse(frequency.InnerText));
                    }
                    toneAudiometriUCL.Clear();
                    {
                        XmlNodeList testFrequencieNodes = XmlHelper.SelectNodes(parent, "ToneAudiometriUCL/Frequency");
                        foreach (XmlNode testFrequency in testFrequencieNodes)
                        {
                            toneAudiometriUCL.Add(int.Parse(testFrequency.InnerText));
                        }
                        {
                            XmlNodeList fletcherFreq = XmlHelper.SelectNodes(parent, "FletcherFrequencies/Frequency");
                            foreach (XmlNode freq in fletcherFreq)
                            {
                                fletcherFrequencies.Add(int.Parse(freq.InnerText));
                            }
                            {
                                // This local variable has the same name as the field, which is why
                                // the loop below needs this. to reach the field's list.
                                XmlNodeList ptaBCFrequencies = XmlHelper.SelectNodes(parent, "PTABCFrequencies/Frequency");
                                foreach (XmlNode freq in ptaBCFrequencies)
                                {
                                    this.ptaBCFrequencies.Add(int.Parse(freq.InnerText));
                                }
                                // SpeechBananaSetup is given the whole parent element. The
                                // classification and phoneme overlay objects get only their own
                                // child element.
                                SpeechBananaData = new SpeechBananaSetup(parent);
                                
                                classificationData = new ClassificationSetup(XmlHelper.SelectSingleNode(parent, "ClassificationsAreas"));

                                // Optional element. When it is missing, both flags become false;
                                // when it is present, both get the parsed value.
                                showOnlyMaskedThresholds = showOnlyMaskedThresholdsToggel = XmlHelper.SelectSingleNode(
                                    parent, "showOnlyMaskedThresholds") != null ? Convert.ToBoolean(XmlHelper.SelectSingleNode(
                                    parent, "showOnlyMaskedThresholds").InnerText) : false;

                                phonemesSoundOverlayData = new PhonemesSoundOverlaySetup(XmlHelper.SelectSingleNode(
                                    parent, "PhonemesSoundOverlay"));

                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Rethrowing after logging lets the caller see the original exception and its
                // stack trace.
                log.Error("Error: Could not initialize Test Settings. data was invalid: " + e.Message, e);
                throw;
            }
        }
        /// <summary>
        /// Reads X/Y point pairs into curve. If curveNodes is null or empty, the caller's array is
        /// left unchanged. Otherwise it is replaced with a new array of the same length as the node
        /// list, for example three nodes give an array of three points.
        /// </summary>
        public void LoadSpeechBananCurve(XmlNodeList curveNodes, ref XYPoint[] curve)
        {
            int i = 0;
            if (curveNodes != null)
            {
                if (curveNodes.Count > 0)
                {
                    curve = new XYPoint[curveNodes.Count];

                    foreach (XmlElement cn in curveNodes)
                    {
                        curve[i] = new XYPoint(XmlConvert.ToDouble(XmlHelper.SelectSingleNode(cn, "X").InnerText),
                            XmlConvert.ToDouble(XmlHelper.SelectSingleNode(cn, "Y").InnerText));
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Appends every setting as a child of parent and returns parent. Calling it twice on the
        /// same element adds duplicate children. Missing classification or phoneme overlay objects
        /// are created here, which changes this instance.
        /// </summary>
        public XmlElement GetSettingsAsXml(XmlElement parent)
        {
            XmlHelper.AddElement(parent, "OutputChannel1", OutputChannel1.ToString());
            XmlHelper.AddElement(parent, "OutputChannel1B", OutputChannel1B.ToString());
            XmlHelper.AddElement(parent, "OutputChannel2", OutputChannel2.ToString());
            XmlHelper.AddElement(parent, "OutputChannel2B", OutputChannel2B.ToString());
            XmlHelper.AddElement(parent, "InputChannel1", InputChannel1.ToString());
            XmlHelper.AddElement(parent, "InputChannel2", InputChannel2.ToString());
            XmlHelper.AddElement(parent, "Channel1Level", startIntensityCh1.ToString());
            XmlHelper.AddElement(parent, "Channel2Level", startIntensityCh2.ToString());
            XmlHelper.AddElement(parent, "Channel1LevelFull", startIntensityCh1Full.ToString());
            XmlHelper.AddElement(parent, "Channel2LevelFull", startIntensityCh2Full.ToString());
            XmlHelper.AddElement(parent, "Channel1Routing", Channel1Routing.ToString());
            XmlHelper.AddElement(parent, "Channel2Routing", Channel2Routing.ToString());
            XmlHelper.AddElement(parent, "PresentationStateChannel1", PresentationStateChannel1.ToString());
            XmlHelper.AddElement(parent, "PresentationStateChannel2", PresentationStateChannel2.ToString());
            XmlHelper.AddElement(parent, "PulseTypeChannel1", PulseTypeChannel1.ToString());
            // bool.ToString gives "True" or "False", so it is lower-cased here. bool.Parse in
            // LoadSettings accepts either case.
            XmlHelper.AddElement(parent, "TalkBack", TalkBack.ToString().ToLower());
            XmlHelper.AddElement(parent, "DefaultTalkBackLevel", DefaultTalkBackLevel.ToString());
            XmlHelper.AddElement(parent, "Synchrone", Synchrone.ToString().ToLower());
            XmlHelper.AddElement(parent, "Aided", Aided.ToString());
            XmlHelper.AddElement(parent, "Binaural", Binaural.ToString().ToLower());

            XmlHelper.AddElement(parent, "MeasurementTypes", MeasurementTypes.ToString());
            XmlHelper.AddElement(parent, "IgnoreMouseOverTouchSwitch", IgnoreMouseOverTouchSwitch.ToString().ToLower());
            XmlHelper.AddElement(parent, "JumpToOneKHzByOutputChange", JumpToOneKHzByOutputChange.ToString().ToLower());
            XmlHelper.AddElement(parent, "JumpStrategy", JumpStrategy.ToString());
            XmlHelper.AddElement(parent, "WarbleFrequency", WarbleFrequency.ToString());
            XmlHelper.AddElement(parent, "IntensityDecreseFrequencySteps", IntensityDecreseFrequencySteps.ToString());
            XmlHelper.AddElement(parent, "StoreMaskedThresholdsInSeperateCurve", StoreMaskedThresholdsInSeperateCurve.ToString().ToLower());
            XmlHelper.AddElement(parent, "StoreMaskingInformationOnScreen", StoreMaskingInformationOnScreen.ToString().ToLower());
            XmlHelper.AddElement(parent, "StartFrequency", StartFrequency.ToString());
            XmlHelper.AddElement(parent, "StartFrequencyFull", StartFrequencyFull.ToString());
            XmlHelper.AddElement(parent, "Interlock", Interlock.ToString().ToLower());
            XmlHelper.AddElement(parent, "ViewMode", ViewMode.ToString());
            XmlHelper.AddElement(parent, "FullFrequency", FullFrequency.ToString().ToLower());
            XmlHelper.AddElement(parent, "dBStep", DBStep.ToString());
            // Writes one MaskingTypes element for each of these four flags that is set. Any other
            // flag is not saved, and when none are set no element is written.
            if ((maskingTypes & Masking.Narrowband) != 0)
            {
                XmlHelper.AddElement(parent, "MaskingTypes", Masking.Narrowband.ToString());
            }
            if ((maskingTypes & Masking.PureToneNoise) != 0)
            {
            	XmlHelper.AddElement(parent, "MaskingTypes", Masking.PureToneNoise.ToString());
            }
            if ((maskingTypes & Masking.SpeechNoise) != 0)
            {
            	XmlHelper.AddElement(parent, "MaskingTypes", Masking.SpeechNoise.ToString());
            }
            if ((maskingTypes & Masking.MaskerTone) != 0) 
            {
            	XmlHelper.AddElement(parent, "MaskingTypes", Masking.MaskerTone.ToString());
            }
            XmlHelper.AddElement(parent, "ShowMaskingCursor", ShowMaskingCursor.ToString().ToLower());
            XmlHelper.AddElement(parent, "ShowCh1andCh2InSingleAudiogram", ShowCh1andCh2InSingleAudiogram.ToString().ToLower());
            XmlHelper.AddElement(parent, "SwapIntensityKeysOnPCKeyboard", SwapIntensityKeysOnPCKeyboard.ToString().ToLower());
            XmlHelper.AddElement(parent, "SwapArrowsOnIntensityButtons", SwapArrowsOnIntensityButtons.ToString().ToLower());
            XmlHelper.AddElement(parent, "ShowHearingLossndexOnAudiogram", ShowCPTAMAindexOnAudiogram.ToString().ToLower());
            XmlHelper.AddElement(parent, "ShowFletcherIndexOnAudiogram", ShowFletcherIndexOnAudiogram.ToString().ToLower());
            // Writes the negation of the property, which LoadSettings inverts back.
            XmlHelper.AddElement(parent, "HideUnselectedFrequencies", (!HideUnselectedFrequencies).ToString().ToLower());
            XmlHelper.AddElement(parent, "ButterflyReturnToValue", ButterflyReturnToValue.ToString());
            XmlHelper.AddElement(parent, "MonitorChannel1", MonitorChannel1.ToString().ToLower());
            XmlHelper.AddElement(parent, "MonitorChannel2", MonitorChannel2.ToString().ToLower());
            XmlHelper.AddElement(parent, "MonitorIndexLevel", MonitorIndexLevel.ToString());
            XmlHelper.AddElement(parent, "PTAAddition", PTAAddition.ToString());

            var toneAudiometriHLMCLNode = XmlHelper.AddElement(parent, "ToneAudiometriHLMCL");
            foreach (int freq in toneAudiometriHLMCL)
            {
                XmlHelper.AddElement(toneAudiometriHLMCLNode, "Frequency", freq.ToString());
            }
            {
                var toneAudiometriUCLNode = XmlHelper.AddElement(parent, "ToneAudiometriUCL");
                foreach (int freq in toneAudiometriUCL)
                {
                    XmlHelper.AddElement(toneAudiometriUCLNode, "Frequency", freq.ToString());
                }
                {
                    var fletcherFrequenciesNode = XmlHelper.AddElement(parent, "FletcherFrequencies");
                    foreach (int freq in FletcherFrequencies)
                    {
                        XmlHelper.AddElement(fletcherFrequenciesNode, "Frequency", freq.ToString());
                    }
                    {
                        var PTABCFrequencyNode = XmlHelper.AddElement(parent, "PTABCFrequencies");
                        foreach (int freq in PTABCFrequencies)
                        {
                            XmlHelper.AddElement(PTABCFrequencyNode, "Frequency", freq.ToString());
                        }
                        // A null speech banana object is skipped rather than written.
                        if (SpeechBananaData != null)
                            SpeechBananaData.SaveToXML(parent);
                        
                        // Creates default objects from a null element so their data is always
                        // written. The new objects stay in the fields afterwards.
                        if (classificationData == null)
                            classificationData = new ClassificationSetup(null);
                        classificationData.SaveDataXML(parent);

                        // Only ShowOnlyMaskedThresholds is written; the toggle is restored from
                        // this same element when loading.
                        XmlHelper.AddElement(parent, "showOnlyMaskedThresholds", ShowOnlyMaskedThresholds.ToString().ToLower());
                        if (phonemesSoundOverlayData == null)
                            phonemesSoundOverlayData = new PhonemesSoundOverlaySetup(null);

                        phonemesSoundOverlayData.SaveDataXML(parent);
                        return parent;
                    }
                }
            }
        }
        #endregion PUBLIC FUNCTIONS

        #region Clone Functions
        /// <summary>
        /// Returns a copy that has its own four frequency lists.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies every field. Value fields become independent, but the speech
            // banana, classification and phoneme overlay objects stay shared between the original
            // and the clone.
            HighfrequencySetup setup = this.MemberwiseClone() as HighfrequencySetup;
            // Each list is rebuilt item by item, so later changes to the clone's lists do not
            // reach the original.
            setup.toneAudiometriHLMCL = new List<int>();
            foreach (var item in this.toneAudiometriHLMCL)
            {
                setup.toneAudiometriHLMCL.Add(item);
            }
            setup.toneAudiometriUCL = new List<int>();
            foreach (var item in this.toneAudiometriUCL)
            {
                setup.toneAudiometriUCL.Add(item);
            }
            setup.fletcherFrequencies = new List<int>();
            foreach (var item in this.fletcherFrequencies)
            {
                setup.fletcherFrequencies.Add(item);
            }
            setup.ptaBCFrequencies = new List<int>();
            foreach (var item in this.ptaBCFrequencies)
            {
                setup.ptaBCFrequencies.Add(item);
            }
            return setup;
        }
        #endregion Clone Functions

        #region VARIABLES
        private OutputChannel outputChannel1;
        private OutputChannel outputChannel2;
        private OutputChannel outputChannel1b;
        private OutputChannel outputChannel2b;
        private EarSide channel1Routing;
        private EarSide channel2Routing;
        private InputChannel inputChannel1;
        private InputChannel inputChannel2;
        private PresentationState presentationStateChannel1;
        private PulseType pulseTypeChannel1;
        private PresentationState presentationStateChannel2;
        private JumpStrategy jumpStrategy;
        private ButterflyReturnToValue butterflyReturnToValue;
        private IntensityDecreseFrequencySteps intensityDecreseFrequencySteps;
        // Measurement types
        private SubMeasurementTypes measurementTypes;
        private int monitorIndexLevel;
        private int defaultTalkBackLevel;
        private int warbleFrequency;
        /// <summary>
        /// Defaults that the constructor does not override and LoadSettings always replaces.
        /// </summary>
        private int startFrequency = 8000;
        private int startFrequencyFull = 1000;
        private int dbStep = 5;
        private bool talkBack;
        private bool monitorChannel1;
        private bool monitorChannel2;
        private ThCondition aided;
        private bool synchrone;
        private bool binaural;
        private bool storeMaskedThresholdsInSeperateCurve;
        private bool storeMaskingInformationOnScreen;
        private bool showCh1andCh2InSingleAudiogram;
        private bool showMaskingCursor;
        private bool swapIntensityKeysOnPCKeyboard;
        private bool swapArrowsOnIntensityButtons;
        private bool showHearingLossndexOnAudiogram;
        private bool showFletcherIndex;
        private bool hideUnselectedFrequencies;
        private bool ignoreMouseOverTouchSwitch;
        private bool jumpToOneKHzByOutputChange;
        /// <summary>
        /// Frequencies held as integers, the same form in which they are written and parsed as XML
        /// text.
        /// </summary>
        private List<int> toneAudiometriHLMCL;
        private List<int> toneAudiometriUCL;
        private List<int> fletcherFrequencies;
        private List<int> ptaBCFrequencies;
        private int pTAAddition;
        private Masking maskingTypes;
        private SpeechBananaSetup speechBananaData;
        private ClassificationSetup classificationData;
        private PhonemesSoundOverlaySetup phonemesSoundOverlayData;
        private bool showOnlyMaskedThresholds;
        private bool showOnlyMaskedThresholdsToggel;
        private bool interlock;
        private ViewMode viewMode;
        private bool fullFrequency;
        private int startIntensityCh1;
        private int startIntensityCh2;
        private int startIntensityCh1Full;
        private int startIntensityCh2Full;
        #endregion VARIABLES

    }
}
