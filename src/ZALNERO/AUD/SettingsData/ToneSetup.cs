using System;
using System.Collections.Generic;
using System.Xml;
using IXTADOR.Common;
using ZALNERO.Common.XmlTools;
using ZALNERO.Common.AudiogramSuiteAndModuleInterface;
using Ixtador.Spirit.DataStructures;
using AUDCommonCE.Enums;

namespace ZALNERO.AUD.SettingsData
{
    /// <summary>
    /// Settings for pure-tone testing. LoadSettings reads them from XML, GetSettingsAsXml writes
    /// them back, and Clone gives a copy with its own frequency lists.
    /// </summary>
    public class ToneSetup : ICloneable
    {
        #region private data elements
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(CommonSetup));        
        private AUDCommonCE.Enums.OutputChannel outputChannel1 = AUDCommonCE.Enums.OutputChannel.Left_Earphones;
        private AUDCommonCE.Enums.OutputChannel outputChannel2 = AUDCommonCE.Enums.OutputChannel.Right_Earphones;
        private AUDCommonCE.Enums.OutputChannel outputChannel1b = AUDCommonCE.Enums.OutputChannel.none;
        private AUDCommonCE.Enums.OutputChannel outputChannel2b = AUDCommonCE.Enums.OutputChannel.none;
        private EarSide channel1Routing = EarSide.Left;
        private EarSide channel2Routing = EarSide.Right;
        private AUDCommonCE.Enums.InputChannel inputChannel1 = AUDCommonCE.Enums.InputChannel.Mic_1;
        private AUDCommonCE.Enums.InputChannel inputChannel2 = AUDCommonCE.Enums.InputChannel.Mic_3;
        private AUDCommonCE.Enums.PresentationState presentationStateChannel1 = AUDCommonCE.Enums.PresentationState.ContinuousTone;
        private AUDCommonCE.Enums.PulseType pulseTypeChannel1 = AUDCommonCE.Enums.PulseType.Pulse_on_Off;
        private AUDCommonCE.Enums.PresentationState presentationStateChannel2;
        private AUDCommonCE.Enums.JumpStrategy jumpStrategy;
        private AUDCommonCE.Enums.ButterflyReturnToValue butterflyReturnToValue;
        private AUDCommonCE.Enums.IntensityDecreseFrequencySteps intensityDecreseFrequencySteps;
        private SubMeasurementTypes measurementTypes;
        private int monitorIndexLevel;
        private int defaultTalkBackLevel = 0;
        private int warbleFrequency = 1;
        private bool talkBack = false;
        private bool monitorChannel1;
        private bool monitorChannel2;
        private AUDCommonCE.Enums.ThCondition aided;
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
        private List<int> toneAudiometriHLMCL;
        private List<int> toneAudiometriUCL;
        private List<int> fletcherFrequencies;
        private List<int> ptaBCFrequencies;
        private int pTAAddition;
        /// <summary>
        /// Masking is a flag set, and 0 means that no masking type is selected.
        /// </summary>
        private AUDCommonCE.Enums.Masking maskingTypes = AUDCommonCE.Enums.Masking.None;
        private SpeechBananaSetup speechBananaData;
        private ClassificationSetup classificationData;
        private PhonemesSoundOverlaySetup phonemesSoundOverlayData;
        private int startFrequency = 1000;        
        private bool showOnlyMaskedThresholds;
        private bool showOnlyMaskedThresholdsToggel;
        private bool interlock;
        private ViewMode viewMode;
        private int dbStep = 5;
        private int startIntensityCh1;
        private int startIntensityCh2;
        #endregion
        #region public interface
        /// <summary>
        /// Both the HL/MCL list and the UCL list start with the same 18 frequencies, from 125 Hz to
        /// 20000 Hz. The Fletcher and PTA BC lists start empty. LoadSettings replaces the first two
        /// and appends to the last two.
        /// </summary>
        public ToneSetup()
        {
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

            fletcherFrequencies = new List<int>();
            ptaBCFrequencies = new List<int>();
        }

        /// <summary>
        /// Returns the start intensity of the first channel.
        /// </summary>
        public int StartIntensityCh1
        {
            get { return startIntensityCh1; }
            set { startIntensityCh1 = value; }
        }

        /// <summary>
        /// Returns the start intensity of the second channel
        /// </summary>
        public int StartIntensityCh2
        {
            get { return startIntensityCh2; }
            set { startIntensityCh2 = value; }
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

        public bool ShowOnlyMaskedThresholdsToggel
        {
            get { return showOnlyMaskedThresholdsToggel; }
            set { showOnlyMaskedThresholdsToggel = value; }
        }

        /// <summary>
        /// Returns a reference to the speech banana setup data.
        /// </summary>
        public SpeechBananaSetup SpeechBananaData
        {
            get { return speechBananaData; }
            set { speechBananaData = value; }
        }

        /// <summary>
        /// Returns a reference to the classification setup data.
        /// </summary>
        public ClassificationSetup ClassificationsAreasList
        {
            get { return classificationData; }
            set { classificationData = value; }
        }

        /// <summary>
        /// Returns or sets the frequency used when warble is enabled.
        /// </summary>
        public int WarbleFrequency
        {
            get { return warbleFrequency; }
            set { warbleFrequency = value; }
        }

        /// <summary>
        /// Returns or sets the strategy how to behave when the butterfly intensity is decreased to 0;
        /// </summary>
        public ButterflyReturnToValue ButterflyReturnToValue
        {
            get { return butterflyReturnToValue; }
            set { butterflyReturnToValue = value; }
        }

        /// <summary>
        /// Returns or sets the output channel for channel1
        /// </summary>
        public AUDCommonCE.Enums.OutputChannel OutputChannel1
        {
            get
            {
                return outputChannel1;
            }
            set { outputChannel1 = value; }
        }

        /// <summary>
        /// Returns or sets the output channel for channel2
        /// </summary>
        public AUDCommonCE.Enums.OutputChannel OutputChannel2
        {
            get
            {
                return outputChannel2;
            }
            set { outputChannel2 = value; }
        }

        /// <summary>
        /// Returns or sets the input channel for channel1
        /// </summary>
        public AUDCommonCE.Enums.InputChannel InputChannel1
        {
            get
            {
                return inputChannel1;
            }
            set { inputChannel1 = value; }
        }

        /// <summary>
        /// Returns or sets the input channel for channel2
        /// </summary>
        public AUDCommonCE.Enums.InputChannel InputChannel2
        {
            get
            {
                return inputChannel2;
            }
            set { inputChannel2 = value; }
        }

        /// <summary>
        /// Returns or sets the start channel routing for channel 1
        /// </summary>
        public EarSide Channel1Routing
        {
            get { return channel1Routing; }
            set { channel1Routing = value; }
        }

        /// <summary>
        /// Returns or sets the start channel routing for channel 2
        /// </summary>
        public EarSide Channel2Routing
        {
            get { return channel2Routing; }
            set { channel2Routing = value; }
        }


        /// <summary>
        /// Returns or sets the output channel for channel1b (butterfly channel)
        /// </summary>
        public AUDCommonCE.Enums.OutputChannel OutputChannel1B
        {
            get
            {
                return outputChannel1b;
            }
            set { outputChannel1b = value; }
        }

        /// <summary>
        /// Returns or sets the output channel for channel2b (butterfly channel)
        /// </summary>
        public AUDCommonCE.Enums.OutputChannel OutputChannel2B
        {
            get
            {
                return outputChannel2b;
            }
            set { outputChannel2b = value; }
        }

        /// <summary>
        /// Returns or sets the tone type for channel 1
        /// </summary>
        public AUDCommonCE.Enums.PresentationState PresentationStateChannel1
        {
            get
            {
                return presentationStateChannel1;
            }
            set { presentationStateChannel1 = value; }
        }

        /// <summary>
        /// Returns or sets the tone type for channel 2
        /// </summary>
        public AUDCommonCE.Enums.PresentationState PresentationStateChannel2
        {
            get
            {
                return presentationStateChannel2;
            }
            set { presentationStateChannel2 = value; }
        }

        /// <summary>
        /// Returns or sets the pulse type for channel 1
        /// </summary>
        public AUDCommonCE.Enums.PulseType PulseTypeChannel1
        {
            get { return pulseTypeChannel1; }
            set { pulseTypeChannel1 = value; }
        }

        /// <summary>
        /// Returns or sets the flag if the first button monitors channel 1
        /// </summary>
        public bool MonitorChannel1
        {
            get { return monitorChannel1; }
            set { monitorChannel1 = value; }
        }

        /// <summary>
        /// Returns or sets the flag if channel 2 is monitored
        /// </summary>
        public bool MonitorChannel2
        {
            get { return monitorChannel2; }
            set { monitorChannel2 = value; }
        }

        /// <summary>
        /// Returns or sets which intensity will be monitored when the channel is not perseventing
        /// </summary>
        public int MonitorIndexLevel
        {
            get { return monitorIndexLevel; }
            set { monitorIndexLevel = value; }
        }

        /// <summary>
        /// Returns or sets the talkback flag.
        /// </summary>
        public bool TalkBack
        {
            get { return talkBack; }
            set { talkBack = value; }
        }

        /// <summary>
        /// Returns or sets the default talk back level of the microphones
        /// </summary>
        public int DefaultTalkBackLevel
        {
            get { return defaultTalkBackLevel; }
            set { defaultTalkBackLevel = value; }
        }

        /// <summary>
        /// Returns or sets the synchronized tone flag
        /// </summary>
        public bool Synchrone
        {
            get { return synchrone; }
            set { synchrone = value; }
        }

        /// <summary>
        /// Returns or sets the aided condition
        /// </summary>
        public AUDCommonCE.Enums.ThCondition Aided
        {
            get { return aided; }
            set { aided = value; }
        }

        /// <summary>
        /// Returns or sets the binaural flag
        /// </summary>
        public bool Binaural
        {
            get { return binaural; }
            set { binaural = value; }
        }

        /// <summary>
        /// Returns or sets the measurement types.
        /// </summary>
        public SubMeasurementTypes MeasurementTypes
        {
            get { return measurementTypes; }
            set { measurementTypes = value; }
        }

        /// <summary>
        /// Returns or sets if the mouse over touch switch shoulde be ignored.
        /// </summary>
        public bool IgnoreMouseOverTouchSwitch
        {
            get { return ignoreMouseOverTouchSwitch; }
            set { ignoreMouseOverTouchSwitch = value; }
        }

        /// <summary>
        /// Returns or sets if the frequency should jump to 1 kHz when there is an output change.
        /// </summary>
        public bool JumpToOneKHzByOutputChange
        {
            get { return jumpToOneKHzByOutputChange; }
            set { jumpToOneKHzByOutputChange = value; }
        }

        /// <summary>
        /// Returns or sets how it should jumpt to the next frequency.
        /// </summary>
        public AUDCommonCE.Enums.JumpStrategy JumpStrategy
        {
            get { return jumpStrategy; }
            set { jumpStrategy = value; }
        }

        /// <summary>
        /// Returns or sets the PTA addition value
        /// </summary>
        public int PTAAddition
        {
            get { return pTAAddition; }
            set { pTAAddition = value; }
        }

        /// <summary>
        /// Returns or sets AudiometriHearingLevels_MCL_3
        /// </summary>
        public List<int> ToneAudiometriHLMCL
        {
            // The getter returns the live list, so callers that change it change these settings
            // directly. The setter keeps the reference it is given.
            get { return toneAudiometriHLMCL; }
            set { toneAudiometriHLMCL = value; }
        }

        /// <summary>
        /// Returns or sets AudiometriHearingLevels_UCL_3
        /// </summary>
        public List<int> ToneAudiometriUCL
        {
            // The getter returns the live list, and the setter keeps the reference it is given.
            get { return toneAudiometriUCL; }
            set { toneAudiometriUCL = value; }
        }

        /// <summary>
        /// Returns or sets Fletcher Frequencies
        /// </summary>
        public List<int> FletcherFrequencies
        {
            // The getter returns the live list, and the setter keeps the reference it is given.
            get { return fletcherFrequencies; }
            set { fletcherFrequencies = value; }
        }

        /// <summary>
        /// Returns or sets PTABCFrequencies
        /// </summary>
        public List<int> PTABCFrequencies
        {
            // The getter returns the live list, and the setter keeps the reference it is given.
            get { return ptaBCFrequencies; }
            set { ptaBCFrequencies = value; }
        }

        /// <summary>
        /// Returns or sets the intensity decrease frequency steps.
        /// </summary>
        public AUDCommonCE.Enums.IntensityDecreseFrequencySteps IntensityDecreseFrequencySteps
        {
            get { return intensityDecreseFrequencySteps; }
            set { intensityDecreseFrequencySteps = value; }
        }

        /// <summary>
        /// Returns or sets if masked thresholds should be entered in a seperate curve.
        /// </summary>
        public bool StoreMaskedThresholdsInSeperateCurve
        {
            get { return storeMaskedThresholdsInSeperateCurve; }
            set { storeMaskedThresholdsInSeperateCurve = value; }
        }

        /// <summary>
        /// Returns or sets masking information should be displayed on screen.
        /// </summary>
        public bool StoreMaskingInformationOnScreen
        {
            get { return storeMaskingInformationOnScreen; }
            set { storeMaskingInformationOnScreen = value; }
        }

        /// <summary>
        /// Returns or sets the masking type.
        /// </summary>
        public AUDCommonCE.Enums.Masking MaskingTypes
        {
            get { return maskingTypes; }
            set { maskingTypes = value; }
        }


        /// <summary>
        /// Returns or sets the show all channels in single audiogram flag.
        /// </summary>
        public bool ShowCh1andCh2InSingleAudiogram
        {
            get { return showCh1andCh2InSingleAudiogram; }
            set { showCh1andCh2InSingleAudiogram = value; }
        }

        /// <summary>
        /// Returns or sets the show masking cursor flag.
        /// </summary>
        public bool ShowMaskingCursor
        {
            get { return showMaskingCursor; }
            set { showMaskingCursor = value; }
        }

        /// <summary>
        /// Returns or sets swap increase and decrease intensity keys on pc keyboard
        /// </summary>
        public bool SwapIntensityKeysOnPCKeyboard
        {
            get { return swapIntensityKeysOnPCKeyboard; }
            set { swapIntensityKeysOnPCKeyboard = value; }
        }

        /// <summary>
        /// Returns or sets if the arrows on the intensity buttons should be swapped.
        /// </summary>
        public bool SwapArrowsOnIntensityButtons
        {
            get { return swapArrowsOnIntensityButtons; }
            set { swapArrowsOnIntensityButtons = value; }
        }

        /// <summary>
        /// Returns or sets the state if the PTA/CPTA should be displayed.
        /// </summary>
        public bool ShowCPTAMAindexOnAudiogram
        {
            get { return showHearingLossndexOnAudiogram; }
            set { showHearingLossndexOnAudiogram = value; }
        }

        /// <summary>
        /// Returns or sets the state if the fletcher index should be displayed.
        /// </summary>
        public bool ShowFletcherIndexOnAudiogram
        {
            get { return showFletcherIndex; }
            set { showFletcherIndex = value; }
        }

        /// <summary>
        /// Returns or sets if unselected frequencies should be hidden.
        /// </summary>
        public bool HideUnselectedFrequencies
        {
            get { return hideUnselectedFrequencies; }
            set { hideUnselectedFrequencies = value; }
        }

        /// <summary>
        /// Return if the speech banana should be displayed/used.
        /// </summary>
        public bool ShowSpeechBanana
        {
            // When no speech banana data exists, this reports true. The setter writes through to
            // that data, so the data must be set before assigning.
            get { return speechBananaData == null || SpeechBananaData.ShowSpeechBanana; }
            set
            {
                speechBananaData.ShowSpeechBanana = value;
            }
        }

        /// <summary>
        /// Return if the speech banana should be displayed in the gui.
        /// </summary>
        public bool ShowSpeechBananaGUI
        {
            // Like ShowSpeechBanana, this reports true when no speech banana data exists. The
            // setter writes through to the data.
            get { return speechBananaData == null || SpeechBananaData.ShowSpeechBananaGUI; }
            set
            {
                speechBananaData.ShowSpeechBananaGUI = value;
            }
        }

        /// <summary>
        /// Returns or sets the start frequency
        /// </summary>
        public int StartFrequency
        {
            get { return startFrequency; }
            set { startFrequency = value; }
        }        

        /// <summary>
        /// Returns or sets whether the interlock state, meaning if the intensity of both channels is coupled.
        /// </summary>
        public bool Interlock
        {
            get { return interlock; }
            set { interlock = value; }
        }

        /// <summary>
        /// Returns or sets the ViewMode which should be usedafter loading settings.
        /// Farmat in configfile is CONFIGURATION or TEST
        /// </summary>
        public ViewMode ViewMode
        {
            get
            {
                return viewMode;
            }
            set
            {
                viewMode = value;
            }
        }

        /// <summary>
        /// returns or sets the db Step value for jump intensity buttons
        /// </summary>
        public int DBStep
        {
            get { return dbStep; }
            set { dbStep = value; }
        }

        /// <summary>
        /// Initializes this instance data from a given XmlElement that contains this information.
        /// </summary>
        /// <param name="parent"></param>
        public void LoadSettings(XmlElement parent)
        {
            // Most elements are required. A missing element makes SelectSingleNode's result null,
            // and reading InnerText then throws. Bad number, bool or enum text also throws. Fields
            // already set before the failure keep their new values, so the instance can be left
            // partly loaded.
            try
            {
                OutputChannel1 = (AUDCommonCE.Enums.OutputChannel)Enum.Parse(typeof(AUDCommonCE.Enums.OutputChannel),
                                                    XmlHelper.SelectSingleNode(parent, "OutputChannel1").InnerText);
                OutputChannel1B = (AUDCommonCE.Enums.OutputChannel)Enum.Parse(typeof(AUDCommonCE.Enums.OutputChannel),
                                                    XmlHelper.SelectSingleNode(parent, "OutputChannel1B").InnerText);
                OutputChannel2 = (AUDCommonCE.Enums.OutputChannel)Enum.Parse(typeof(AUDCommonCE.Enums.OutputChannel),
                                                    XmlHelper.SelectSingleNode(parent, "OutputChannel2").InnerText);
                OutputChannel2B = (AUDCommonCE.Enums.OutputChannel)Enum.Parse(typeof(AUDCommonCE.Enums.OutputChannel),
                                                    XmlHelper.SelectSingleNode(parent, "OutputChannel2B").InnerText);

                InputChannel1 = (AUDCommonCE.Enums.InputChannel)Enum.Parse(typeof(AUDCommonCE.Enums.InputChannel),
                                                    XmlHelper.SelectSingleNode(parent, "InputChannel1").InnerText);
                InputChannel2 = (AUDCommonCE.Enums.InputChannel)Enum.Parse(typeof(AUDCommonCE.Enums.InputChannel),
                                                    XmlHelper.SelectSingleNode(parent, "InputChannel2").InnerText);

                //
                // get the start Intensity values for both channels
                //
                StartIntensityCh1 = int.Parse(XmlHelper.SelectSingleNode(parent, "Channel1Level").InnerText);            
                StartIntensityCh2 = int.Parse(XmlHelper.SelectSingleNode(parent, "Channel2Level").InnerText);            

                Channel1Routing = (EarSide)Enum.Parse(typeof(EarSide),
                                                    XmlHelper.SelectSingleNode(parent, "Channel1Routing").InnerText);
                Channel2Routing = (EarSide)Enum.Parse(typeof(EarSide),
                                                    XmlHelper.SelectSingleNode(parent, "Channel2Routing").InnerText);

                PresentationStateChannel1 = (AUDCommonCE.Enums.PresentationState)Enum.Parse(typeof(AUDCommonCE.Enums.PresentationState),
                                                    XmlHelper.SelectSingleNode(parent, "PresentationStateChannel1").InnerText);
                // The type is taken from the field's runtime type, which is the same enum as
                // typeof(PresentationState).
                PresentationStateChannel2 = (AUDCommonCE.Enums.PresentationState)Enum.Parse(presentationStateChannel2.GetType(),
                                                    XmlHelper.SelectSingleNode(parent, "PresentationStateChannel2").InnerText);

                PulseTypeChannel1 = (AUDCommonCE.Enums.PulseType)Enum.Parse(typeof(AUDCommonCE.Enums.PulseType),
                                                    XmlHelper.SelectSingleNode(parent, "PulseTypeChannel1").InnerText);

                MonitorChannel1 = bool.Parse(XmlHelper.SelectSingleNode(parent, "MonitorChannel1").InnerText);
                MonitorChannel2 = bool.Parse(XmlHelper.SelectSingleNode(parent, "MonitorChannel2").InnerText);
                MonitorIndexLevel = int.Parse(XmlHelper.SelectSingleNode(parent, "MonitorIndexLevel").InnerText);
                TalkBack = bool.Parse(XmlHelper.SelectSingleNode(parent, "TalkBack").InnerText);
                DefaultTalkBackLevel = int.Parse(XmlHelper.SelectSingleNode(parent, "DefaultTalkBackLevel").InnerText);
                StartFrequency = int.Parse(XmlHelper.SelectSingleNode(parent, "StartFrequency").InnerText);
                Interlock = bool.Parse(XmlHelper.SelectSingleNode(parent, "Interlock").InnerText);
                ViewMode = (ViewMode)Enum.Parse(typeof(ViewMode),
                                                    XmlHelper.SelectSingleNode(parent, "ViewMode").InnerText);
                DBStep = int.Parse(XmlHelper.SelectSingleNode(parent, "dBStep").InnerText);

                //
                // On some devices its not possible to have simulatinoesly tones so it should use drop down buttons!
                //
                XmlElement synchroneElement = XmlHelper.SelectSingleNode(parent, "Synchrone");
                // This element is optional. When it is missing, Synchrone is false instead of
                // throwing. When it is present, its text must parse as a bool.
                Synchrone = synchroneElement != null && bool.Parse(synchroneElement.InnerText);

                // Aided should be implemented as ThCondition value.
                // But to ensure that already existing configs are still working, need to parse for old boolean values as well.
                string aidedString = XmlHelper.SelectSingleNode(parent, "Aided").InnerText;
                // The "Aided" element may hold an old boolean text or a ThCondition name. The
                // boolean words are compared without regard to case: false maps to
                // ThCondition.None and true to ThCondition.HearingAid. Any other text goes to
                // Enum.Parse, which throws on an unknown name.
                if (aidedString.ToLower() == "false")
                {
                    Aided = ThCondition.None;
                }
                else if (aidedString.ToLower() == "true")
                {
                    Aided = ThCondition.HearingAid;
                }
                else
                {
                    Aided = (AUDCommonCE.Enums.ThCondition)Enum.Parse(typeof(AUDCommonCE.Enums.ThCondition), aidedString);
                }

                Binaural = bool.Parse(XmlHelper.SelectSingleNode(parent, "Binaural").InnerText);
                MeasurementTypes = (SubMeasurementTypes)Enum.Parse(typeof(SubMeasurementTypes),
                                                    XmlHelper.SelectSingleNode(parent, "MeasurementTypes").InnerText);

                IgnoreMouseOverTouchSwitch = bool.Parse(XmlHelper.SelectSingleNode(parent, "IgnoreMouseOverTouchSwitch").InnerText);
                JumpToOneKHzByOutputChange = bool.Parse(XmlHelper.SelectSingleNode(parent, "JumpToOneKHzByOutputChange").InnerText);
                JumpStrategy = (AUDCommonCE.Enums.JumpStrategy)Enum.Parse(typeof(AUDCommonCE.Enums.JumpStrategy),
                                                    XmlHelper.SelectSingleNode(parent, "JumpStrategy").InnerText);
                WarbleFrequency = int.Parse(XmlHelper.SelectSingleNode(parent, "WarbleFrequency").InnerText);
                IntensityDecreseFrequencySteps = (AUDCommonCE.Enums.IntensityDecreseFrequencySteps)Enum.Parse(typeof(AUDCommonCE.Enums.IntensityDecreseFrequencySteps),
                                                    XmlHelper.SelectSingleNode(parent, "IntensityDecreseFrequencySteps").InnerText);
                StoreMaskedThresholdsInSeperateCurve = bool.Parse(XmlHelper.SelectSingleNode(parent, "StoreMaskedThresholdsInSeperateCurve").InnerText);

                // Each set masking flag is its own repeated "MaskingTypes" element. The flags are
                // ORed together, so "WhiteNoise" and "REDByTrial" as two elements give WhiteNoise
                // | REDByTrial. With no such elements the result is 0, meaning no masking.
                XmlNodeList maskingTypeNodes = XmlHelper.SelectNodes(parent, "MaskingTypes");
                AUDCommonCE.Enums.Masking maskingValues = AUDCommonCE.Enums.Masking.None;

                foreach (XmlElement maskingTypeNode in maskingTypeNodes)
                {
                    maskingValues |= (AUDCommonCE.Enums.Masking)Enum.Parse(typeof(AUDCommonCE.Enums.Masking), maskingTypeNode.InnerText);
                }

                MaskingTypes = maskingValues;
                StoreMaskingInformationOnScreen = bool.Parse(XmlHelper.SelectSingleNode(parent, "StoreMaskingInformationOnScreen").InnerText);
                ShowCh1andCh2InSingleAudiogram = bool.Parse(XmlHelper.SelectSingleNode(parent, "ShowCh1andCh2InSingleAudiogram").InnerText);
                ShowMaskingCursor = bool.Parse(XmlHelper.SelectSingleNode(parent, "ShowMaskingCursor").InnerText);
                SwapIntensityKeysOnPCKeyboard = bool.Parse(XmlHelper.SelectSingleNode(parent, "SwapIntensityKeysOnPCKeyboard").InnerText);
                SwapArrowsOnIntensityButtons = bool.Parse(XmlHelper.SelectSingleNode(parent, "SwapArrowsOnIntensityButtons").InnerText);
                ShowCPTAMAindexOnAudiogram = bool.Parse(XmlHelper.SelectSingleNode(parent, "ShowHearingLossndexOnAudiogram").InnerText);
                ShowFletcherIndexOnAudiogram = bool.Parse(XmlHelper.SelectSingleNode(parent, "ShowFletcherIndexOnAudiogram").InnerText);
                // The stored element holds the negation of the property, so "true" in the file
                // loads as false here. GetSettingsAsXml negates it again on write, which keeps a
                // load and save round trip stable.
                HideUnselectedFrequencies = !bool.Parse(XmlHelper.SelectSingleNode(parent, "HideUnselectedFrequencies").InnerText);
                ButterflyReturnToValue = (AUDCommonCE.Enums.ButterflyReturnToValue)Enum.Parse(typeof(AUDCommonCE.Enums.ButterflyReturnToValue),
                                                                                XmlHelper.SelectSingleNode(parent, "ButterflyReturnToValue").InnerText);
                PTAAddition = int.Parse(XmlHelper.SelectSingleNode(parent, "PTAAddition").InnerText);

                // These two lists are cleared first, so the file replaces the constructor
                // defaults. If the file has no Frequency children, the list ends up empty, not
                // with the defaults.
                toneAudiometriHLMCL.Clear();
                foreach (XmlNode node in XmlHelper.SelectNodes(parent, "ToneAudiometriHLMCL/Frequency"))
                {
                    toneAudiometriHLMCL.Add(int.Parse(node.InnerText));
                }

                toneAudiometriUCL.Clear();
                foreach (XmlNode node in XmlHelper.SelectNodes(parent, "ToneAudiometriUCL/Frequency"))
                {
                    toneAudiometriUCL.Add(int.Parse(node.InnerText));
                }

                // These lists are appended to without clearing. They start empty after
                // construction, so the first load fills them only with what the file holds.
                foreach (XmlNode node in XmlHelper.SelectNodes(parent, "FletcherFrequencies/Frequency"))
                {
                    fletcherFrequencies.Add(int.Parse(node.InnerText));
                }

                foreach (XmlNode node in XmlHelper.SelectNodes(parent, "PTABCFrequencies/Frequency"))
                {
                    ptaBCFrequencies.Add(int.Parse(node.InnerText));
                }

                // The speech banana data reads from the same parent element, not from a child
                // element. This replaces any instance that was set earlier.
                SpeechBananaData = new SpeechBananaSetup(parent);
                // This assigns the field directly, bypassing the property, and is equivalent. The
                // node may be absent, so the constructor receives whatever SelectSingleNode
                // returns for a missing child.
                classificationData = new ClassificationSetup(XmlHelper.SelectSingleNode(parent, "ClassificationsAreas"));

                // This element is optional and defaults to false. One value sets both the flag and
                // its toggle copy, so they always match right after loading. Convert.ToBoolean
                // accepts "true" or "false" in any case.
                showOnlyMaskedThresholds = showOnlyMaskedThresholdsToggel = XmlHelper.SelectSingleNode(parent, "showOnlyMaskedThresholds") != null ? Convert.ToBoolean (XmlHelper.SelectSingleNode(parent, "showOnlyMaskedThresholds").InnerText) : false;
                phonemesSoundOverlayData = new PhonemesSoundOverlaySetup(XmlHelper.SelectSingleNode(parent, "PhonemesSoundOverlay"));

            }
            catch (Exception ex)
            {
                // The error is logged, then rethrown unchanged, so the caller still sees the
                // original exception and can reject the settings.
                log.Error("Error: Could not initialize Test Settings. data was invalid: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// This fills curve with one point per node, reading the X and Y children with XmlConvert.
        /// That conversion is culture-invariant, so "1.5" always means one and a half. When
        /// curveNodes is null or empty, curve is left unchanged, not cleared. A missing X or Y
        /// child throws.
        /// </summary>
        public void LoadSpeechBananCurve(XmlNodeList curveNodes, ref XYPoint[] curve)
        {
            int index = 0;
            if (curveNodes != null && curveNodes.Count > 0)
            {
                // A new array is made, so any array the caller passed in is replaced, not written
                // into.
                curve = new XYPoint[curveNodes.Count];
                foreach (XmlElement curvePoint in curveNodes)
                {
                    curve[index] = new XYPoint(XmlConvert.ToDouble(XmlHelper.SelectSingleNode(curvePoint, "X").InnerText),
                        XmlConvert.ToDouble(XmlHelper.SelectSingleNode(curvePoint, "Y").InnerText));
                    index++;
                }
            }
        }

        /// <summary>
        /// Adds to a given XmlElement this instance data as AUD XML.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public XmlElement GetSettingsAsXml(XmlElement parent)
        {
            // Enum values are written by name. Renaming an enum member breaks loading of files
            // saved earlier, because Enum.Parse matches names.
            XmlHelper.AddElement(parent, "OutputChannel1", OutputChannel1.ToString());
            XmlHelper.AddElement(parent, "OutputChannel1B", OutputChannel1B.ToString());
            XmlHelper.AddElement(parent, "OutputChannel2", OutputChannel2.ToString());
            XmlHelper.AddElement(parent, "OutputChannel2B", OutputChannel2B.ToString());

            XmlHelper.AddElement(parent, "InputChannel1", InputChannel1.ToString());
            XmlHelper.AddElement(parent, "InputChannel2", InputChannel2.ToString());

            //
            // Save the start Intensity values
            //
            XmlHelper.AddElement(parent, "Channel1Level", startIntensityCh1.ToString());
            XmlHelper.AddElement(parent, "Channel2Level", startIntensityCh2.ToString());

            XmlHelper.AddElement(parent, "Channel1Routing", Channel1Routing.ToString());
            XmlHelper.AddElement(parent, "Channel2Routing", Channel2Routing.ToString());

            XmlHelper.AddElement(parent, "PresentationStateChannel1", PresentationStateChannel1.ToString());
            XmlHelper.AddElement(parent, "PresentationStateChannel2", PresentationStateChannel2.ToString());

            XmlHelper.AddElement(parent, "PulseTypeChannel1", PulseTypeChannel1.ToString());

            // Bools are written in lower case, "true" or "false". bool.Parse on load accepts this
            // form, so the round trip holds.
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
            XmlHelper.AddElement(parent, "Interlock", Interlock.ToString().ToLower());
            XmlHelper.AddElement(parent, "ViewMode", ViewMode.ToString());
            // The element name starts with a lower-case "d" and must match the name read in
            // LoadSettings.
            XmlHelper.AddElement(parent, "dBStep", DBStep.ToString());

            // This is the write side of the repeated "MaskingTypes" elements. Only these four
            // flags are written, so any other bit set in maskingTypes is not saved.
            if ((maskingTypes & AUDCommonCE.Enums.Masking.WhiteNoise) != 0)
                XmlHelper.AddElement(parent, "MaskingTypes", AUDCommonCE.Enums.Masking.WhiteNoise.ToString());

            if ((maskingTypes & AUDCommonCE.Enums.Masking.NarrowBandNoise) != 0)
                XmlHelper.AddElement(parent, "MaskingTypes", AUDCommonCE.Enums.Masking.NarrowBandNoise.ToString());

            if ((maskingTypes & AUDCommonCE.Enums.Masking.REDByTrial) != 0)
                XmlHelper.AddElement(parent, "MaskingTypes", AUDCommonCE.Enums.Masking.REDByTrial.ToString());

            if ((maskingTypes & AUDCommonCE.Enums.Masking.REDByCalculation) != 0)
                XmlHelper.AddElement(parent, "MaskingTypes", AUDCommonCE.Enums.Masking.REDByCalculation.ToString());                        

            XmlHelper.AddElement(parent, "ShowMaskingCursor", ShowMaskingCursor.ToString().ToLower());
            XmlHelper.AddElement(parent, "ShowCh1andCh2InSingleAudiogram", ShowCh1andCh2InSingleAudiogram.ToString().ToLower());
            XmlHelper.AddElement(parent, "SwapIntensityKeysOnPCKeyboard", SwapIntensityKeysOnPCKeyboard.ToString().ToLower());
            XmlHelper.AddElement(parent, "SwapArrowsOnIntensityButtons", SwapArrowsOnIntensityButtons.ToString().ToLower());
            // The element name differs from the property name it stores. LoadSettings reads the
            // same element name.
            XmlHelper.AddElement(parent, "ShowHearingLossndexOnAudiogram", ShowCPTAMAindexOnAudiogram.ToString().ToLower());
            XmlHelper.AddElement(parent, "ShowFletcherIndexOnAudiogram", ShowFletcherIndexOnAudiogram.ToString().ToLower());
            // This writes the negated value to match the inverted read in LoadSettings. Changing
            // one side without the other flips the setting on every load and save cycle.
            XmlHelper.AddElement(parent, "HideUnselectedFrequencies", (!HideUnselectedFrequencies).ToString().ToLower());
            XmlHelper.AddElement(parent, "ButterflyReturnToValue", ButterflyReturnToValue.ToString());
            XmlHelper.AddElement(parent, "MonitorChannel1", MonitorChannel1.ToString().ToLower());
            XmlHelper.AddElement(parent, "MonitorChannel2", MonitorChannel2.ToString().ToLower());
            XmlHelper.AddElement(parent, "MonitorIndexLevel", MonitorIndexLevel.ToString());
            XmlHelper.AddElement(parent, "PTAAddition", PTAAddition.ToString());

            // Each list is written as a container element with one "Frequency" child per value, in
            // list order. This matches the "Name/Frequency" paths read in LoadSettings.
            XmlElement toneAudiometriHLMCLNode = XmlHelper.AddElement(parent, "ToneAudiometriHLMCL");
            foreach (int i in toneAudiometriHLMCL)
            {
                XmlHelper.AddElement(toneAudiometriHLMCLNode, "Frequency", i.ToString());
            }

            XmlElement toneAudiometriUCLNode = XmlHelper.AddElement(parent, "ToneAudiometriUCL");
            foreach (int i in toneAudiometriUCL)
            {
                XmlHelper.AddElement(toneAudiometriUCLNode, "Frequency", i.ToString());
            }

            XmlElement fletcherFrequenciesNode = XmlHelper.AddElement(parent, "FletcherFrequencies");
            foreach (int i in FletcherFrequencies)
            {
                XmlHelper.AddElement(fletcherFrequenciesNode, "Frequency", i.ToString());
            }

            XmlElement PTABCFrequencyNode = XmlHelper.AddElement(parent, "PTABCFrequencies");
            foreach (int i in PTABCFrequencies)
            {
                XmlHelper.AddElement(PTABCFrequencyNode, "Frequency", i.ToString());
            }

            // Speech banana data is written only when present. A missing instance leaves no
            // elements behind, and the next load still constructs one from the parent.
            if (SpeechBananaData != null)
                SpeechBananaData.SaveToXML(parent);

            // A null classification instance is replaced with an empty one before saving, so the
            // file always has its section. This also changes this object's state as a side effect
            // of saving.
            if (classificationData == null)
                classificationData = new ClassificationSetup(null);
            classificationData.SaveDataXML(parent);

            XmlHelper.AddElement (parent, "showOnlyMaskedThresholds", ShowOnlyMaskedThresholds.ToString ().ToLower ());

            // Like the classification data, a null overlay instance is replaced with an empty one
            // that stays on this object after saving.
            if (phonemesSoundOverlayData == null)
                phonemesSoundOverlayData = new PhonemesSoundOverlaySetup(null);
            phonemesSoundOverlayData.SaveDataXML(parent);
            return parent;

        }

        /// <summary>
        /// Gets a copy of this object with its own frequency lists.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone copies the value fields, and the copy shares reference fields with
            // the original. The speech banana, classification and overlay objects are therefore
            // shared between original and clone. Only the four lists below get their own copies.
            ToneSetup clone = MemberwiseClone() as ToneSetup;

            // do a deep copy of the lists
            clone.toneAudiometriHLMCL = new List<int>();
            foreach (int item in toneAudiometriHLMCL)
            {
                clone.toneAudiometriHLMCL.Add(item);
            }

            clone.toneAudiometriUCL = new List<int>();
            foreach (int item in toneAudiometriUCL)
            {
                clone.toneAudiometriUCL.Add(item);
            }

            clone.fletcherFrequencies = new List<int>();
            foreach (int item in fletcherFrequencies)
            {
                clone.fletcherFrequencies.Add(item);
            }

            clone.ptaBCFrequencies = new List<int>();
            foreach (int item in ptaBCFrequencies)
            {
                clone.ptaBCFrequencies.Add(item);
            }

            return clone;
        }
        #endregion
    }
}
