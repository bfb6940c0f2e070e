/*
 * Holds the settings for speech audiometry tests (channel routing, start and input levels, scoring
 * and familiarization options, word-list labels, selected stimuli, four norm curves and word-list
 * favorites) and round-trips them through XML. LoadSettings reads a settings element into the
 * properties, and GetSettingsAsXml appends elements with the same names under a given parent, so
 * the names and text formats on both sides must stay paired. The four norm curves live in one
 * jagged array whose slot is chosen by the same NormType and syllabic-type mapping in
 * SetNormValue, GetNormValues and SetNormValues. The LoadNormCurve methods allocate a slot before
 * SetNormValue fills it point by point. Clone returns a copy whose stimulus lists are independent
 * of the original.
 */
using System;
using System.Collections.Generic;
using ZALNERO.Common.AudiogramSuiteAndModuleInterface;
using IXTADOR.Common;
using System.Xml;
using ZALNERO.Common.XmlTools;
using log4net;
using AUDCommonCE.Enums;
using Ixtador.Spirit.DataStructures;

namespace ZALNERO.AUD.SettingsData
{
    /// <summary>
    /// Mutable settings object. Values start from the field initializers and the constructor, and
    /// LoadSettings overwrites them from XML; where an element is optional, the current value or a
    /// fixed fallback is kept instead.
    /// </summary>
    public class SpeechSetup : ICloneable
    {
        /// <summary>
        /// Not assigned anywhere in this class, so it keeps FilterMode's default value. Both the
        /// constructor and LoadSettings (when no FilterMode element exists) fall back to it.
        /// </summary>
        private FilterMode defaultFiltermode;
        #region "Constructors..."

        /// <summary>
        /// Field initializers run before this body, so values set here win over them; for example,
        /// source is NONE from its initializer and becomes CD here. The four stimulus lists are
        /// created here because LoadSettings, GetSettingsAsXml and Clone iterate and add to them
        /// without null checks.
        /// </summary>
        public SpeechSetup()
        {
            selectedSpeechStimulusSDS1 = new List<WaveSpeechStimulusType>();
            selectedSpeechStimulusSDS2 = new List<WaveSpeechStimulusType>();
            selectedSpeechStimulusSDS3 = new List<WaveSpeechStimulusType>();
            selectedSpeechStimulusSRT = new List<WaveSpeechStimulusType>();

            // Default routing sends channel 1 to the right output and channel 2 to the left. The B
            // outputs and both inputs start as NONE.
            OutputChannel1 = OutputChannel.Right;
            OutputChannel2 = OutputChannel.Left;
            OutputChannel1B = OutputChannel.NONE;
            OutputChannel2B = OutputChannel.NONE;
            InputChannel1 = InputChannel.NONE;
            InputChannel2 = InputChannel.NONE;
            source = SpeechSourceType.CD;
            Filtertype = defaultFiltermode;
            SpeechSubMeasurementTypes = SubMeasurementTypes.NONE;
            SpeechMeasurementTypes = IXTADORSpeechMeasurementTypes.NONE;
            PresentationStateChannel1 = PresentationState.Off;
            PulseTypeChannel1 = PulseType.Continuous;
            CommentWR1 = "";
            CommentWR2 = "";
            CommentWR3 = "";
            TalkBack = false;
            DefaultTalkBackLevel = 0;
            AllwaysShowWavefilePresentation = false;
            DisplayNormCurves = true;
        }
        #endregion 

        #region "Private Members..."
        /// <summary>
        /// The constructor overwrites this with CD, so NONE is only visible while the field
        /// initializers run.
        /// </summary>
        private SpeechSourceType source = SpeechSourceType.NONE;
        private bool incorrectButtonDeactivated = true;
        private bool jumpToNextWordlistOnStore = true;

        /// <summary>
        /// Label texts for the three word-recognition columns and the SRT column. LoadSettings
        /// resets each label to this same literal whenever its element is missing.
        /// </summary>
        private string WR1Text = "WR1";
        private string WR2Text = "WR2";
        private string WR3Text = "WR3";
        private string SRTText = "SRT";

        /// <summary>
        /// Column visibility flags. LoadSettings replaces each flag only when its element exists;
        /// otherwise the current value is kept.
        /// </summary>
        private bool WR1Show = true;
        private bool WR2Show = true;
        private bool WR3Show = true;
        private bool SRTShow = true;

        /// <summary>
        /// LoadSettings recomputes these from the input channels instead of reading them from XML.
        /// </summary>
        private bool monitorChannel1 = true;
        private bool monitorChannel2 = true;

        private ViewMode viewMode = ViewMode.Audiogram;
        /// <summary>
        /// Four curve slots, each null until it is loaded or set: 0 phone multisyllabic, 1 phone
        /// single, 2 free field multi, 3 free field single. readonly fixes only the outer array;
        /// its slots can be replaced at any time.
        /// </summary>
        private readonly XYPoint[][] normCurve = new XYPoint[4][];
        /// <summary>
        /// Step used until LoadSettings reads the dBStep element.
        /// </summary>
        private int dbStep = 5;

        private List<WaveSpeechStimulusType> selectedSpeechStimulusSDS1;
        private List<WaveSpeechStimulusType> selectedSpeechStimulusSDS2;
        private List<WaveSpeechStimulusType> selectedSpeechStimulusSDS3;
        private List<WaveSpeechStimulusType> selectedSpeechStimulusSRT;

        /// <summary>
        /// Static logger shared by all instances; it is written only from the catch block in
        /// LoadSettings.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(CommonSetup));

        private bool displayNormCurves = true;
        #endregion

        #region "Public Properties..."
        /// <summary>
        /// Protected so derived settings classes can reach the start levels directly. They are
        /// saved and loaded as Channel1Level and Channel2Level.
        /// </summary>
        protected int startIntensityCh1;
        protected int startIntensityCh2;
        private bool stopWhenNumberOfWordsIsReached = false;

        /// <summary>
        /// Stays null until LoadSettings finds at least one favorite or a caller assigns a list.
        /// GetSettingsAsXml writes no WordListFavorites element while it is null or empty.
        /// </summary>
        private List<WordListFavoriteData> favoriteWordList = null;
       

        public int StartIntensityCh1 { get => startIntensityCh1; set => startIntensityCh1 = value; }

        public int StartIntensityCh2 { get => startIntensityCh2; set => startIntensityCh2 = value; }

        public bool DisplayNormCurves { get => displayNormCurves; set => displayNormCurves = value; }

        public OutputChannel OutputChannel1 { get; set; }

        public OutputChannel OutputChannel2 { get; set; }

        public InputChannel InputChannel1 { get; set; }

        public InputChannel InputChannel2 { get; set; }

        public OutputChannel OutputChannel1B { get; set; }

        public OutputChannel OutputChannel2B { get; set; }

        public SpeechSourceType Source { get => source; set => source = value; }

        public FilterMode Filtertype { get; set; }

        public bool Masking { get; set; }
        public PresentationState PresentationStateChannel1 { get; set; }

        public PresentationState PresentationStateChannel2 { get; set; }

        public PulseType PulseTypeChannel1 { get; set; }

        public bool MonitorChannel1 { get => monitorChannel1; set => monitorChannel1 = value; }

        public bool MonitorChannel2 { get => monitorChannel2; set => monitorChannel2 = value; }

        public int MonitorIndexLevel { get; set; }
        public bool TalkBack { get; set; }
        public int DefaultTalkBackLevel { get; set; }
        public bool Synchrone { get; set; }
        public ThCondition Aided { get; set; }
        public bool Binaural { get; set; }
        public SubMeasurementTypes SpeechSubMeasurementTypes { get; set; }

        public IXTADORSpeechMeasurementTypes SpeechMeasurementTypes { get; set; }
        public int InputLevelMic1 { get; set; }
        public int InputLevelMic2 { get; set; }
        public int InputLevelCD1 { get; set; }

        public int InputLevelCD2 { get; set; }

        //added for suppressing mouse over touch switch events
        public bool IgnoreMouseOverTouchSwitch { get; set; }

        //added for deactivating incorrect-button
        public bool IncorrectButtonDeactivated { get => incorrectButtonDeactivated; set => incorrectButtonDeactivated = value; }
        /// <summary>
        /// Optional scoring flags. All of them are required elements in LoadSettings.
        /// </summary>
        public bool ResetSpeechScoreOnIntensityChange { get; set; }

        public bool ResetScoreOnHLtoUCLChange { get; set; }

        public bool PhonemScoreScheme { get; set; }

        public bool FirstWordForFamiliarization { get; set; }

        /// <summary>
        /// Saved and loaded under the element name FirstWordForFamiliarizationNumber.
        /// </summary>
        public int NumberOfWordsUsedForFamiliarization { get; set; }
        public int NumberOfWords { get; set; }

        public bool ShowSRTonSpeechAudiogram { get; set; }
        /// <summary>
        /// Saved and loaded under the element name PrintSRTonSpeechAudiogram.
        /// </summary>
        public bool SpeechTableMode { get; set; }
        /// <summary>
        /// Comment texts for the three word-recognition lists, stored under CommentSDS1 to
        /// CommentSDS3. The constructor sets them to empty strings, so they are not null unless a
        /// caller assigns null.
        /// </summary>
        public String CommentWR1 { get; set; }
        public String CommentWR2 { get; set; }
        public String CommentWR3 { get; set; }

        public string TextWR1
        {
            get { return WR1Text; }
            set { WR1Text = value; }
        }

        public string TextWR2
        {
            get { return WR2Text; }
            set { WR2Text = value; }
        }

        public string TextWR3
        {
            get { return WR3Text; }
            set { WR3Text = value; }
        }

        public string TextSRT
        {
            get { return SRTText; }
            set { SRTText = value; }
        }


        public bool ShowWR1
        {
            get { return WR1Show; }
            set { WR1Show = value; }
        }

        public bool ShowWR2
        {
            get { return WR2Show; }
            set { WR2Show = value; }
        }

        public bool ShowWR3
        {
            get { return WR3Show; }
            set { WR3Show = value; }
        }

        public bool ShowSRT
        {
            get { return SRTShow; }
            set { SRTShow = value; }
        }


        /// <summary>
        /// Gets or sets the selected speech stimulus sds1.
        /// </summary>
        /// <value>The selected speech stimulus sds1.</value>
        public List<WaveSpeechStimulusType> SelectedSpeechStimulusSDS1
        {
            get { return selectedSpeechStimulusSDS1; }
            // The setter stores the caller's list itself, not a copy. The list must not be null,
            // because LoadSettings, GetSettingsAsXml and Clone all iterate it with foreach.
            set { selectedSpeechStimulusSDS1 = value; }
        }

        /// <summary>
        /// Gets or sets the selected speech stimulus sds2.
        /// </summary>
        /// <value>The selected speech stimulus sds2.</value>
        public List<WaveSpeechStimulusType> SelectedSpeechStimulusSDS2
        {
            get { return selectedSpeechStimulusSDS2; }
            set { selectedSpeechStimulusSDS2 = value; }
        }

        /// <summary>
        /// Gets or sets the selected speech stimulus sds3.
        /// </summary>
        /// <value>The selected speech stimulus sds3.</value>
        public List<WaveSpeechStimulusType> SelectedSpeechStimulusSDS3
        {
            get { return selectedSpeechStimulusSDS3; }
            set { selectedSpeechStimulusSDS3 = value; }
        }

        /// <summary>
        /// Gets or sets the selected speech stimulus SRT.
        /// </summary>
        /// <value>The selected speech stimulus SRT.</value>
        public List<WaveSpeechStimulusType> SelectedSpeechStimulusSRT
        {
            get { return selectedSpeechStimulusSRT; }
            set { selectedSpeechStimulusSRT = value; }
        }

        //Added for wave files
        public bool AllwaysShowWavefilePresentation { get; set; }
        /// <summary>
        /// Defaults to true, and LoadSettings also treats a missing element as true.
        /// </summary>
        public bool JumpToNextWordlistOnStore
        {
            get { return jumpToNextWordlistOnStore; }
            set { jumpToNextWordlistOnStore = value; }
        }

        /// <summary>
        /// Defaults to false, and LoadSettings treats a missing element as false.
        /// </summary>
        public bool StopWhenNumberOfWordsIsReached { get => stopWhenNumberOfWordsIsReached; set => stopWhenNumberOfWordsIsReached = value; }

        public bool Interlock { get; set; }

        public ViewMode ViewMode { get => viewMode; set => viewMode = value; }

        public int DBStep { get => dbStep; set => dbStep = value; }

        /// <summary>
        /// The assigned list reference is kept and shared with the caller; nothing copies it.
        /// </summary>
        public List<WordListFavoriteData> WordListFavorites { get => favoriteWordList; set => favoriteWordList = value; }

        #endregion
        #region "Public Methods..."

        /// <summary>
        /// Reads every setting from child elements of parent, in the order written. Elements read
        /// without a null check are required: if one is missing or its text does not parse, the
        /// exception is logged and rethrown. Properties assigned before the failure keep their new
        /// values, so a failed load can leave the object partly updated. Virtual so derived setups
        /// can extend the read.
        /// </summary>
        public virtual void LoadSettings(XmlElement parent)
        {
            try
            {
                // Enum.Parse without the ignoreCase flag matches names case-sensitively. This fits
                // the text that ToString writes in GetSettingsAsXml; a numeric string is also
                // accepted.
                OutputChannel1 = (OutputChannel)Enum.Parse(typeof(OutputChannel), XmlHelper.SelectSingleNode(parent, "OutputChannel1").InnerText);
                OutputChannel1B = (OutputChannel)Enum.Parse(typeof(OutputChannel), XmlHelper.SelectSingleNode(parent, "OutputChannel1B").InnerText);
                OutputChannel2 = (OutputChannel)Enum.Parse(typeof(OutputChannel), XmlHelper.SelectSingleNode(parent, "OutputChannel2").InnerText);
                OutputChannel2B = (OutputChannel)Enum.Parse(typeof(OutputChannel), XmlHelper.SelectSingleNode(parent, "OutputChannel2B").InnerText);
                InputChannel1 = (InputChannel)Enum.Parse(typeof(InputChannel), XmlHelper.SelectSingleNode(parent, "InputChannel1").InnerText);
                InputChannel2 = (InputChannel)Enum.Parse(typeof(InputChannel), XmlHelper.SelectSingleNode(parent, "InputChannel2").InnerText);
                StartIntensityCh1 = Int32.Parse(XmlHelper.SelectSingleNode(parent, "Channel1Level").InnerText);
                StartIntensityCh2 = Int32.Parse(XmlHelper.SelectSingleNode(parent, "Channel2Level").InnerText);
                Source = (SpeechSourceType)Enum.Parse(typeof(SpeechSourceType), XmlHelper.SelectSingleNode(parent, "Source").InnerText);

                // FilterMode is optional. When it is absent, the field default applies, the same
                // value the constructor uses.
                if (XmlHelper.SelectSingleNode(parent, "FilterMode") != null)
                {
                    Filtertype = (FilterMode)Enum.Parse(typeof(FilterMode), XmlHelper.SelectSingleNode(parent, "FilterMode").InnerText);
                }
                else
                {
                    Filtertype = defaultFiltermode;
                }
                PresentationStateChannel1 = (PresentationState)Enum.Parse(typeof(PresentationState), XmlHelper.SelectSingleNode(parent, "PresentationStateChannel1").InnerText);
                PresentationStateChannel2 = (PresentationState)Enum.Parse(typeof(PresentationState), XmlHelper.SelectSingleNode(parent, "PresentationStateChannel2").InnerText);
                // Boolean.Parse ignores case, so both the lowercase text written for most flags
                // and the forms "True" and "False" load.
                Masking = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "Masking").InnerText);
                TalkBack = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "TalkBack").InnerText);
                Interlock = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "Interlock").InnerText);
                ViewMode = (ViewMode)Enum.Parse(typeof(ViewMode), XmlHelper.SelectSingleNode(parent, "ViewMode").InnerText);
                DBStep = Int32.Parse(XmlHelper.SelectSingleNode(parent, "dBStep").InnerText);

                // Optional element: when it is absent, the && short-circuits and Synchrone becomes
                // false.
                XmlElement synchroneNode = XmlHelper.SelectSingleNode(parent, "Synchrone");

                Synchrone = synchroneNode != null && Boolean.Parse(synchroneNode.InnerText);

                // Aided must be present. Boolean text, checked case-insensitively, is accepted in
                // place of an enum name: true is an aided (HearingAid) condition.
                string aidedStr = XmlHelper.SelectSingleNode(parent, "Aided").InnerText;

                // For example, "TRUE" lowercases to "true" and gives HearingAid, while
                // "HearingAid" matches neither text and goes through Enum.Parse.
                if (aidedStr.ToLower() == "false")
                {
                    Aided = ThCondition.Unaided;
                }
                else if (aidedStr.ToLower() == "true")
                {
                    Aided = ThCondition.HearingAid;
                }
                else
                {
                    Aided = (ThCondition)Enum.Parse(typeof(ThCondition), aidedStr);
                }
                
                Binaural = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "Binaural").InnerText);
                SpeechMeasurementTypes = (IXTADORSpeechMeasurementTypes)Enum.Parse(typeof(IXTADORSpeechMeasurementTypes), XmlHelper.SelectSingleNode(parent, "SpeechMeasurementTypes").InnerText);
                PulseTypeChannel1 = (PulseType)Enum.Parse(typeof(PulseType), XmlHelper.SelectSingleNode(parent, "PulseTypeChannel1").InnerText);
                IgnoreMouseOverTouchSwitch = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "IgnoreMouseOverTouchSwitch").InnerText);
                IncorrectButtonDeactivated = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "IncorrectButtonDeactivated").InnerText);
                ResetSpeechScoreOnIntensityChange = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "ResetSpeechScoreOnIntensityChange").InnerText);
                ResetScoreOnHLtoUCLChange = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "ResetScoreOnHLtoUCLChange").InnerText);

                XmlElement jumpNextNode = XmlHelper.SelectSingleNode(parent, "JumpToNextWordlistOnStore");

                // Optional with a default of true. A null node short-circuits the ||, so
                // bool.Parse runs only on an existing element. The field is assigned directly,
                // bypassing the property.
                jumpToNextWordlistOnStore = jumpNextNode == null || bool.Parse(jumpNextNode.InnerText);

                PhonemScoreScheme = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "PhonemScoreScheme").InnerText);
                FirstWordForFamiliarization = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "FirstWordForFamiliarization").InnerText);
                NumberOfWordsUsedForFamiliarization = Int32.Parse(XmlHelper.SelectSingleNode(parent, "FirstWordForFamiliarizationNumber").InnerText);
                NumberOfWords = Int32.Parse(XmlHelper.SelectSingleNode(parent, "NumberOfWords").InnerText);

                XmlElement stopWhenMaxWordsReachedNode = XmlHelper.SelectSingleNode(parent, "StopWhenNumberOfWordsIsReached");

                // XmlConvert.ToBoolean accepts only the XML Schema forms "true", "false", "1" and
                // "0", case-sensitively, unlike Boolean.Parse. GetSettingsAsXml writes this value
                // in lowercase, so the round trip works.
                StopWhenNumberOfWordsIsReached = stopWhenMaxWordsReachedNode != null && XmlConvert.ToBoolean(stopWhenMaxWordsReachedNode.InnerText);

                ShowSRTonSpeechAudiogram = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "ShowSRTonSpeechAudiogram").InnerText);
                // SpeechTableMode comes from the PrintSRTonSpeechAudiogram element, the same name
                // GetSettingsAsXml writes it under.
                SpeechTableMode = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "PrintSRTonSpeechAudiogram").InnerText);
                DefaultTalkBackLevel = Int32.Parse(XmlHelper.SelectSingleNode(parent, "DefaultTalkBackLevel").InnerText);
                InputLevelMic1 = Int32.Parse(XmlHelper.SelectSingleNode(parent, "InputLevelMic1").InnerText);
                InputLevelMic2 = Int32.Parse(XmlHelper.SelectSingleNode(parent, "InputLevelMic2").InnerText);
                InputLevelCD1 = Int32.Parse(XmlHelper.SelectSingleNode(parent, "InputLevelCD1").InnerText);
                InputLevelCD2 = Int32.Parse(XmlHelper.SelectSingleNode(parent, "InputLevelCD2").InnerText);
                NumberOfWordsUsedForFamiliarization = Int32.Parse(XmlHelper.SelectSingleNode(parent, "FirstWordForFamiliarizationNumber").InnerText);


                //Comment fields are optional for backwards compatibility
                if (XmlHelper.SelectSingleNode(parent, "CommentSDS1") != null)
                {
                    // When a comment element is absent, the current value is kept; on a fresh
                    // instance that is the empty string from the constructor.
                    CommentWR1 = XmlHelper.SelectSingleNode(parent, "CommentSDS1").InnerText;
                }

                if (XmlHelper.SelectSingleNode(parent, "CommentSDS2") != null)
                {
                    CommentWR2 = XmlHelper.SelectSingleNode(parent, "CommentSDS2").InnerText;
                }

                if (XmlHelper.SelectSingleNode(parent, "CommentSDS3") != null)
                {
                    CommentWR3 = XmlHelper.SelectSingleNode(parent, "CommentSDS3").InnerText;
                }

                // Unlike the comments, a missing label does not keep the current value; it resets
                // to the literal. For example, with no WR2Text element, TextWR2 becomes "WR2" even
                // if it was changed before loading.
                WR1Text = XmlHelper.SelectSingleNode(parent, "WR1Text") != null ? XmlHelper.SelectSingleNode(parent, "WR1Text").InnerText : "WR1";
                WR2Text = XmlHelper.SelectSingleNode(parent, "WR2Text") != null ? XmlHelper.SelectSingleNode(parent, "WR2Text").InnerText : "WR2";
                WR3Text = XmlHelper.SelectSingleNode(parent, "WR3Text") != null ? XmlHelper.SelectSingleNode(parent, "WR3Text").InnerText : "WR3";
                SRTText = XmlHelper.SelectSingleNode(parent, "SRTText") != null ? XmlHelper.SelectSingleNode(parent, "SRTText").InnerText : "SRT";

                if (XmlHelper.SelectSingleNode(parent, "WR1Show") != null)
                {
                    // Convert.ToBoolean on a string ignores case, so it reads the capitalized
                    // "True" and "False" that GetSettingsAsXml writes for these four flags.
                    WR1Show = Convert.ToBoolean(XmlHelper.SelectSingleNode(parent, "WR1Show").InnerText);
                }

                if (XmlHelper.SelectSingleNode(parent, "WR2Show") != null)
                {
                    WR2Show = Convert.ToBoolean(XmlHelper.SelectSingleNode(parent, "WR2Show").InnerText);
                }

                if (XmlHelper.SelectSingleNode(parent, "WR3Show") != null)
                {
                    WR3Show = Convert.ToBoolean(XmlHelper.SelectSingleNode(parent, "WR3Show").InnerText);
                }

                if (XmlHelper.SelectSingleNode(parent, "SRTShow") != null)
                {
                    SRTShow = Convert.ToBoolean(XmlHelper.SelectSingleNode(parent, "SRTShow").InnerText);
                }

                // Monitoring is derived from the input channel: when IsMic reports true for the
                // input, monitoring is off, and otherwise it is on. The MonitorChannel1 and
                // MonitorChannel2 elements in the XML are not consulted.
                if (InputChannel1.IsMic())
                {
                    MonitorChannel1 = false;
                }
                else
                {
                    MonitorChannel1 = true;
                }

                if (InputChannel2.IsMic())
                {
                    MonitorChannel2 = false;
                }
                else
                {
                    MonitorChannel2 = true;
                }

                MonitorIndexLevel = Int32.Parse(XmlHelper.SelectSingleNode(parent, "MonitorIndexLevel").InnerText);

                //Added for wave files
                AllwaysShowWavefilePresentation = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "AllwaysShowWavefilePresentation").InnerText);

                //normCurve load separated into different methods (easier to allocate arrays)
                XmlNodeList normCurvePhoneMulti = XmlHelper.SelectNodes(parent, "NormCurves/PhoneMultiCurve/XYData");
                // Each path selects the XYData children of one curve element. When a curve element
                // is absent, the loader gets a null or empty list and leaves that slot as it was.
                LoadNormCurvePhoneMultiSyllabic(normCurvePhoneMulti);

                XmlNodeList normCurvePhoneSigle = XmlHelper.SelectNodes(parent, "NormCurves/PhoneSingleCurve/XYData");
                LoadNormCurvePhoneSingleSyllabic(normCurvePhoneSigle);

                XmlNodeList normCurveFFMulti = XmlHelper.SelectNodes(parent, "NormCurves/FFMultiCurve/XYData");
                LoadNormCurveFFMultiSyllabic(normCurveFFMulti);

                XmlNodeList normCurveFFSingle = XmlHelper.SelectNodes(parent, "NormCurves/FFSingleCurve/XYData");
                LoadNormCurveFFSingleSyllabic(normCurveFFSingle);

                // Required element; its text is read with Boolean.Parse, so the capitalized form
                // written by GetSettingsAsXml loads.
                DisplayNormCurves = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "DisplayNormCurves").InnerText);

                // Each SelectedSpeechStimulusSDSn element adds one entry, in document order.
                // Entries are appended to what the list already holds without clearing it, so a
                // fresh instance ends up holding exactly the saved entries.
                XmlNodeList selectedSpeechStimNodes = XmlHelper.SelectNodes(parent, "SelectedSpeechStimulusSDS1");
                foreach (XmlNode selectedSpeechStimNode in selectedSpeechStimNodes)
                {
                    SelectedSpeechStimulusSDS1.Add((WaveSpeechStimulusType)Enum.Parse(typeof(WaveSpeechStimulusType), selectedSpeechStimNode.InnerText));
                }

                selectedSpeechStimNodes = XmlHelper.SelectNodes(parent, "SelectedSpeechStimulusSDS2");
                foreach (XmlNode selectedSpeechStimNode in selectedSpeechStimNodes)
                {
                    SelectedSpeechStimulusSDS2.Add((WaveSpeechStimulusType)Enum.Parse(typeof(WaveSpeechStimulusType), selectedSpeechStimNode.InnerText));
                }

                selectedSpeechStimNodes = XmlHelper.SelectNodes(parent, "SelectedSpeechStimulusSDS3");
                foreach (XmlNode selectedSpeechStimNode in selectedSpeechStimNodes)
                {
                    SelectedSpeechStimulusSDS3.Add((WaveSpeechStimulusType)Enum.Parse(typeof(WaveSpeechStimulusType), selectedSpeechStimNode.InnerText));
                }

                DisplayNormCurves = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "DisplayNormCurves").InnerText);
                XmlNodeList favoriteNodes = XmlHelper.SelectNodes(parent, "WordListFavorites/Favorite");
                // The current favorites are replaced only when at least one
                // WordListFavorites/Favorite node exists. Otherwise the previous list, null for a
                // new instance, is kept. The list is presized to the node count.
                if (favoriteNodes != null && favoriteNodes.Count > 0)
                {
                    favoriteWordList = new List<WordListFavoriteData>(favoriteNodes.Count);

                    foreach (XmlElement favoriteNode in favoriteNodes)
                    {
                        // The CD, WordList and Test children are required in each Favorite. An
                        // empty Test text maps to NONE instead of reaching Enum.Parse, which would
                        // reject it.
                        string testName = XmlHelper.SelectSingleNode(favoriteNode, "Test").InnerText;
                        IXTADORSpeechMeasurementTypes test = string.IsNullOrEmpty(testName) ? IXTADORSpeechMeasurementTypes.NONE : (IXTADORSpeechMeasurementTypes)Enum.Parse(typeof(IXTADORSpeechMeasurementTypes), testName);
                        favoriteWordList.Add(new WordListFavoriteData()
                        {
                            CdName = XmlHelper.SelectSingleNode(favoriteNode, "CD").InnerText,
                            WordList = XmlHelper.SelectSingleNode(favoriteNode, "WordList").InnerText,
                            Test = test
                        });
                    }
                }
            }
            catch (Exception exc)
            {
                // The exception is passed to the logger together with its message, and the bare
                // throw rethrows it with its original stack trace, so callers still see the
                // failure.
                log.Error("Error: Could not initialize Test Settings. data was invalid: " + exc.Message, exc);
                throw;
            }
        }


        /// <summary>
        /// Appends one child element per setting to parent and returns that same parent. Element
        /// names and text formats must match what LoadSettings reads. Most flags are lowercased;
        /// WR1Show to SRTShow and DisplayNormCurves use the capitalized ToString form, which
        /// LoadSettings' parsers also accept. Virtual so derived setups can add their own elements.
        /// </summary>
        public virtual XmlElement GetSettingsAsXml(XmlElement parent)
        {   //Monitoring of channel 1 is switched off when a microphone is its input
            if (InputChannel1.IsMic())
            {
                // This changes MonitorChannel1 on this object, not only the value written, so the
                // property reads false after saving while a microphone input is set.
                MonitorChannel1 = false;
            }

            XmlHelper.AddElement(parent, "OutputChannel1", OutputChannel1.ToString());
            XmlHelper.AddElement(parent, "OutputChannel1B", OutputChannel1B.ToString());
            XmlHelper.AddElement(parent, "OutputChannel2", OutputChannel2.ToString());
            XmlHelper.AddElement(parent, "OutputChannel2B", OutputChannel2B.ToString());
            XmlHelper.AddElement(parent, "InputChannel1", InputChannel1.ToString());
            XmlHelper.AddElement(parent, "InputChannel2", InputChannel2.ToString());
            // Writes the backing fields of StartIntensityCh1 and StartIntensityCh2 under the
            // Channel1Level and Channel2Level names that LoadSettings reads.
            XmlHelper.AddElement(parent, "Channel1Level", startIntensityCh1.ToString());
            XmlHelper.AddElement(parent, "Channel2Level", startIntensityCh2.ToString());
            XmlHelper.AddElement(parent, "Source", Source.ToString());
            // Always written, although LoadSettings treats FilterMode as optional.
            XmlHelper.AddElement(parent, "FilterMode", Filtertype.ToString());
            XmlHelper.AddElement(parent, "Masking", Masking.ToString().ToLower());
            XmlHelper.AddElement(parent, "PresentationStateChannel1", PresentationStateChannel1.ToString());
            XmlHelper.AddElement(parent, "PresentationStateChannel2", PresentationStateChannel2.ToString());
            XmlHelper.AddElement(parent, "PulseTypeChannel1", PulseTypeChannel1.ToString());
            XmlHelper.AddElement(parent, "TalkBack", TalkBack.ToString().ToLower());
            XmlHelper.AddElement(parent, "DefaultTalkBackLevel", DefaultTalkBackLevel.ToString());
            XmlHelper.AddElement(parent, "Synchrone", Synchrone.ToString().ToLower());
            // Aided is always written as its enum name, which LoadSettings passes to Enum.Parse;
            // the boolean text is only accepted on reading.
            XmlHelper.AddElement(parent, "Aided", Aided.ToString());
            XmlHelper.AddElement(parent, "Binaural", Binaural.ToString().ToLower());
            XmlHelper.AddElement(parent, "SpeechMeasurementTypes", SpeechMeasurementTypes.ToString());
            XmlHelper.AddElement(parent, "InputLevelMic1", InputLevelMic1.ToString());
            XmlHelper.AddElement(parent, "InputLevelMic2", InputLevelMic2.ToString());
            XmlHelper.AddElement(parent, "InputLevelCD1", InputLevelCD1.ToString());
            XmlHelper.AddElement(parent, "InputLevelCD2", InputLevelCD2.ToString());
            XmlHelper.AddElement(parent, "IgnoreMouseOverTouchSwitch", IgnoreMouseOverTouchSwitch.ToString().ToLower());
            XmlHelper.AddElement(parent, "IncorrectButtonDeactivated", IncorrectButtonDeactivated.ToString().ToLower());
            XmlHelper.AddElement(parent, "ResetSpeechScoreOnIntensityChange", ResetSpeechScoreOnIntensityChange.ToString().ToLower());
            XmlHelper.AddElement(parent, "ResetScoreOnHLtoUCLChange", ResetScoreOnHLtoUCLChange.ToString().ToLower());
            // The field is written directly in lowercase, matching bool.Parse on the load side.
            XmlHelper.AddElement(parent, "JumpToNextWordlistOnStore", jumpToNextWordlistOnStore.ToString().ToLower());
            XmlHelper.AddElement(parent, "PhonemScoreScheme", PhonemScoreScheme.ToString().ToLower());
            XmlHelper.AddElement(parent, "FirstWordForFamiliarization", FirstWordForFamiliarization.ToString().ToLower());
            XmlHelper.AddElement(parent, "FirstWordForFamiliarizationNumber", NumberOfWordsUsedForFamiliarization.ToString());
            XmlHelper.AddElement(parent, "NumberOfWords", NumberOfWords.ToString());
            // Lowercase text is needed here, because LoadSettings reads this element with the
            // case-sensitive XmlConvert.ToBoolean.
            XmlHelper.AddElement(parent, "StopWhenNumberOfWordsIsReached", stopWhenNumberOfWordsIsReached.ToString().ToLower());
            XmlHelper.AddElement(parent, "ShowSRTonSpeechAudiogram", ShowSRTonSpeechAudiogram.ToString().ToLower());
            XmlHelper.AddElement(parent, "PrintSRTonSpeechAudiogram", SpeechTableMode.ToString().ToLower());
            // CommentWR1 to CommentWR3 are written under the CommentSDS names that LoadSettings
            // looks up.
            XmlHelper.AddElement(parent, "CommentSDS1", CommentWR1);
            XmlHelper.AddElement(parent, "CommentSDS2", CommentWR2);
            XmlHelper.AddElement(parent, "CommentSDS3", CommentWR3);

            XmlHelper.AddElement(parent,"WR1Text", WR1Text);
            XmlHelper.AddElement(parent,"WR2Text", WR2Text);
            XmlHelper.AddElement(parent,"WR3Text", WR3Text);
            XmlHelper.AddElement(parent,"SRTText", SRTText);

            // bool.ToString produces "True" or "False", which LoadSettings reads back with
            // Convert.ToBoolean, ignoring case.
            XmlHelper.AddElement(parent,"WR1Show", WR1Show.ToString());
            XmlHelper.AddElement(parent,"WR2Show", WR2Show.ToString());
            XmlHelper.AddElement(parent,"WR3Show", WR3Show.ToString());
            XmlHelper.AddElement(parent,"SRTShow", SRTShow.ToString());
            // Written to the XML, but LoadSettings derives monitoring from the input channels
            // instead of reading these values.
            XmlHelper.AddElement(parent, "MonitorChannel1", MonitorChannel1.ToString().ToLower());
            XmlHelper.AddElement(parent, "MonitorChannel2", MonitorChannel2.ToString().ToLower());
            XmlHelper.AddElement(parent, "MonitorIndexLevel", MonitorIndexLevel.ToString());
            XmlHelper.AddElement(parent, "AllwaysShowWavefilePresentation", AllwaysShowWavefilePresentation.ToString().ToLower());
            XmlHelper.AddElement(parent, "Interlock", Interlock.ToString().ToLower());
            XmlHelper.AddElement(parent, "ViewMode", ViewMode.ToString());
            XmlHelper.AddElement(parent, "dBStep", DBStep.ToString());


            // NormCurves is always added, even when every curve is empty. A curve child appears
            // only when its slot holds at least one point, and an absent child makes its loader
            // leave that slot untouched.
            XmlElement normCurvesElement = XmlHelper.AddElement(parent, "NormCurves");

            if (normCurve[0] != null && normCurve[0].Length > 0)
            {
                XmlElement normCurve1 = XmlHelper.AddElement(normCurvesElement, "PhoneMultiCurve");

                foreach (XYPoint val in normCurve[0])
                {
                    XmlElement point1 = XmlHelper.AddElement(normCurve1, "XYData");
                    XmlHelper.AddElement(point1, "X", XmlConvert.ToString(val.X));
                    XmlHelper.AddElement(point1, "Y", XmlConvert.ToString(val.Y));
                }
            }

            if (normCurve[1] != null && normCurve[1].Length > 0)
            {
                XmlElement normCurve2 = XmlHelper.AddElement(normCurvesElement, "PhoneSingleCurve");

                foreach (XYPoint val in normCurve[1])
                {
                    XmlElement point2 = XmlHelper.AddElement(normCurve2, "XYData");
                    XmlHelper.AddElement(point2, "X", XmlConvert.ToString(val.X));
                    XmlHelper.AddElement(point2, "Y", XmlConvert.ToString(val.Y));
                }
            }

            if (normCurve[2] != null && normCurve[2].Length > 0)
            {
                XmlElement normCurve3 = XmlHelper.AddElement(normCurvesElement, "FFMultiCurve");

                foreach (XYPoint val in normCurve[2])
                {
                    XmlElement point3 = XmlHelper.AddElement(normCurve3, "XYData");
                    XmlHelper.AddElement(point3, "X", XmlConvert.ToString(val.X));
                    XmlHelper.AddElement(point3, "Y", XmlConvert.ToString(val.Y));
                }
            }

            if (normCurve[3] != null && normCurve[3].Length > 0)
            {
                XmlElement normCurve4 = XmlHelper.AddElement(normCurvesElement, "FFSingleCurve");

                foreach (XYPoint val in normCurve[3])
                {
                    XmlElement point4 = XmlHelper.AddElement(normCurve4, "XYData");
                    XmlHelper.AddElement(point4, "X", XmlConvert.ToString(val.X));
                    XmlHelper.AddElement(point4, "Y", XmlConvert.ToString(val.Y));
                }
            }

            // Written with the capitalized ToString; the Boolean.Parse in LoadSettings ignores
            // case.
            XmlHelper.AddElement(parent, "DisplayNormCurves", displayNormCurves.ToString());

            // One repeated SelectedSpeechStimulusSDSn element per entry, in list order. An empty
            // list writes no element and loads back as an empty list.
            foreach (WaveSpeechStimulusType waveSpeechStimulusType in SelectedSpeechStimulusSDS1)
            {
                XmlHelper.AddElement(parent, "SelectedSpeechStimulusSDS1", waveSpeechStimulusType.ToString());
            }

            foreach (WaveSpeechStimulusType waveSpeechStimulusType in SelectedSpeechStimulusSDS2)
            {
                XmlHelper.AddElement(parent, "SelectedSpeechStimulusSDS2", waveSpeechStimulusType.ToString());
            }

            foreach (WaveSpeechStimulusType waveSpeechStimulusType in SelectedSpeechStimulusSDS3)
            {
                XmlHelper.AddElement(parent, "SelectedSpeechStimulusSDS3", waveSpeechStimulusType.ToString());
            }

            // The favorites block is written only for a non-null, non-empty list, which mirrors
            // the count check in LoadSettings.
            if (favoriteWordList != null && favoriteWordList.Count > 0)
            {
                XmlElement smFavRoot = XmlHelper.AddElement(parent, "WordListFavorites");

                foreach (WordListFavoriteData fav in favoriteWordList)
                {
                    XmlElement favoriteNode = XmlHelper.AddElement(smFavRoot, "Favorite");
                    XmlHelper.AddElement(favoriteNode, "CD", fav.CdName);
                    XmlHelper.AddElement(favoriteNode, "WordList", fav.WordList);
                    // Test is written as its enum name. NONE is also written by name, so it parses
                    // back through Enum.Parse.
                    XmlHelper.AddElement(favoriteNode, "Test", fav.Test.ToString());
                }
            }

            return parent;
        }


        /// <summary>
        /// Returns the live outer array, not a copy, so writing into it changes this object's
        /// curves and what GetSettingsAsXml saves.
        /// </summary>
        public XYPoint[][] NormCurves
        {
            get { return normCurve; }
        }

        /// <summary>
        /// Fills slot 3 (free field, single syllable). A null or empty node list leaves the slot
        /// untouched. Otherwise the slot is allocated with one element per node and filled in
        /// document order; for example, three XYData nodes give an array of length 3 filled at
        /// indices 0 to 2. Each node needs X and Y children holding XML-format doubles.
        /// </summary>
        public void LoadNormCurveFFSingleSyllabic(XmlNodeList normCurveNodes)
        {
            if (normCurveNodes != null && normCurveNodes.Count > 0)
            {
                // The allocation must come before the SetNormValue calls, which index into this
                // array. A new array also discards any curve previously held in the slot.
                normCurve[3] = new XYPoint[normCurveNodes.Count];
                int i = 0;
                foreach (XmlElement point in normCurveNodes)
                {
                    // The NormType and syllabic type passed here must map to slot 3 in
                    // SetNormValue, the slot just allocated; otherwise the write lands in another
                    // slot.
                    SetNormValue(i, NormType.FreeField, WaveSpeechSyllabicTypes.Single, new XYPoint(XmlConvert.ToDouble(XmlHelper.SelectSingleNode(point, "X").InnerText), XmlConvert.ToDouble(XmlHelper.SelectSingleNode(point, "Y").InnerText)));
                    i++;
                }
            }
        }

        /// <summary>
        /// Same pattern for slot 2, free field multisyllabic: it allocates by node count, then
        /// fills in document order, and leaves the slot alone when there are no nodes.
        /// </summary>
        public void LoadNormCurveFFMultiSyllabic(XmlNodeList normCurveNodes)
        {
            if (normCurveNodes != null && normCurveNodes.Count > 0)
            {
                normCurve[2] = new XYPoint[normCurveNodes.Count];
                int i = 0;
                foreach (XmlElement point in normCurveNodes)
                {
                    SetNormValue(i, NormType.FreeField, WaveSpeechSyllabicTypes.Multi, new XYPoint(XmlConvert.ToDouble(XmlHelper.SelectSingleNode(point, "X").InnerText), XmlConvert.ToDouble(XmlHelper.SelectSingleNode(point, "Y").InnerText)));
                    i++;
                }
            }
        }

        /// <summary>
        /// Same pattern for slot 1, phone single syllable.
        /// </summary>
        public void LoadNormCurvePhoneSingleSyllabic(XmlNodeList normCurveNodes)
        {
            if (normCurveNodes != null && normCurveNodes.Count > 0)
            {
                normCurve[1] = new XYPoint[normCurveNodes.Count];
                int i = 0;
                foreach (XmlElement point in normCurveNodes)
                {
                    SetNormValue(i, NormType.Phone, WaveSpeechSyllabicTypes.Single, new XYPoint(XmlConvert.ToDouble(XmlHelper.SelectSingleNode(point, "X").InnerText), XmlConvert.ToDouble(XmlHelper.SelectSingleNode(point, "Y").InnerText)));
                    i++;
                }
            }
        }

        /// <summary>
        /// Same pattern for slot 0, phone multisyllabic. Here the counter is declared before the
        /// check, but it is used only inside it.
        /// </summary>
        public void LoadNormCurvePhoneMultiSyllabic(XmlNodeList normCurveNodes)
        {
            int i = 0;

            if (normCurveNodes != null && normCurveNodes.Count > 0)
            {
                normCurve[0] = new XYPoint[normCurveNodes.Count];

                foreach (XmlElement point in normCurveNodes)
                {
                    SetNormValue(i, NormType.Phone, WaveSpeechSyllabicTypes.Multi, new XYPoint(XmlConvert.ToDouble(XmlHelper.SelectSingleNode(point, "X").InnerText), XmlConvert.ToDouble(XmlHelper.SelectSingleNode(point, "Y").InnerText)));
                    i++;
                }
            }
        }


        /// <summary>
        /// Fills normCurveArray by NormType and SyllabicType (Single of Multi);
        /// </summary>
        /// <param name="index"></param>
        /// <param name="normtype"></param>
        /// <param name="syllabictype"></param>
        /// <param name="value"></param>
        private void SetNormValue(int index, NormType normtype, WaveSpeechSyllabicTypes syllabictype, XYPoint value)
        {
            // Maps the pair to a slot: Phone with Multi gives 0, Phone with Single gives 1,
            // FreeField with Multi gives 2, FreeField with Single gives 3, and any other
            // combination stays at 0. For example, (index 2, FreeField, Single) writes
            // normCurve[3][2].
            int normIndex = 0;
            if (normtype == NormType.Phone && syllabictype == WaveSpeechSyllabicTypes.Multi)
            {
                normIndex = 0;
            }
            else if (normtype == NormType.Phone && syllabictype == WaveSpeechSyllabicTypes.Single)
            {
                normIndex = 1;
            }
            else if (normtype == NormType.FreeField && syllabictype == WaveSpeechSyllabicTypes.Multi)
            {
                normIndex = 2;
            }
            else if (normtype == NormType.FreeField && syllabictype == WaveSpeechSyllabicTypes.Single)
            {
                normIndex = 3;
            }
            // The slot must already be allocated and index must be below its length; otherwise
            // this assignment throws.
            normCurve[normIndex][index] = value;
        }

        /// <summary>
        /// Returns array of XYPoints with Stimulus value and PB level of NormCurve,
        /// depending on the specified NormType and SyllabicType (Single or Multi);
        /// </summary>
        /// <param name="normtype"></param>
        /// <param name="syllabictype"></param>
        /// <returns></returns>
        public XYPoint[] GetNormValues(NormType normtype, WaveSpeechSyllabicTypes syllabictype)
        {
            // Uses the same slot mapping as SetNormValue. It returns the stored array itself,
            // which is null if that curve was never loaded or set, so callers must handle null;
            // editing the returned array changes the stored curve.
            int normIndex = 0;
            if (normtype == NormType.Phone && syllabictype == WaveSpeechSyllabicTypes.Multi)
            {
                normIndex = 0;
            }
            else if (normtype == NormType.Phone && syllabictype == WaveSpeechSyllabicTypes.Single)
            {
                normIndex = 1;
            }
            else if (normtype == NormType.FreeField && syllabictype == WaveSpeechSyllabicTypes.Multi)
            {
                normIndex = 2;
            }
            else if (normtype == NormType.FreeField && syllabictype == WaveSpeechSyllabicTypes.Single)
            {
                normIndex = 3;
            }
            return normCurve[normIndex];
        }

        public void SetNormValues(NormType normtype, WaveSpeechSyllabicTypes syllabictype, XYPoint[] values)
        {
            // Uses the same slot mapping. It stores the caller's array by reference, so later
            // edits by the caller show up here and are saved. A null or empty array makes
            // GetSettingsAsXml omit that curve.
            int normIndex = 0;
            if (normtype == NormType.Phone && syllabictype == WaveSpeechSyllabicTypes.Multi)
            {
                normIndex = 0;
            }
            else if (normtype == NormType.Phone && syllabictype == WaveSpeechSyllabicTypes.Single)
            {
                normIndex = 1;
            }
            else if (normtype == NormType.FreeField && syllabictype == WaveSpeechSyllabicTypes.Multi)
            {
                normIndex = 2;
            }
            else if (normtype == NormType.FreeField && syllabictype == WaveSpeechSyllabicTypes.Single)
            {
                normIndex = 3;
            }
            normCurve[normIndex] = values;
        }


        #endregion



        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone copies every field, so value-type and string settings become
        /// independent. The four stimulus lists are then rebuilt so that adding to one object's
        /// list does not change the other's. The normCurve array and favoriteWordList stay shared
        /// references between the original and the clone.
        /// </summary>
        public object Clone()
        {
            //By default a shallow copy is performed
            //Do a deep copy of necessary members afterwards
            SpeechSetup clone = this.MemberwiseClone() as SpeechSetup;
            // The cast uses as, so the fallback branch returns a new default instance that carries
            // none of this object's settings.
            if (clone != null)
            {
                //Not the same list!
                clone.selectedSpeechStimulusSDS1 = new List<WaveSpeechStimulusType>();
                foreach (var item in this.selectedSpeechStimulusSDS1)
                {
                    // Copying item by item is a full copy here, because WaveSpeechStimulusType
                    // values are enums and are copied by value.
                    clone.selectedSpeechStimulusSDS1.Add(item);
                }

                //Not the same list!
                clone.selectedSpeechStimulusSDS2 = new List<WaveSpeechStimulusType>();
                foreach (var item in this.selectedSpeechStimulusSDS2)
                {
                    clone.selectedSpeechStimulusSDS2.Add(item);
                }

                //Not the same list!
                clone.selectedSpeechStimulusSDS3 = new List<WaveSpeechStimulusType>();
                foreach (var item in this.selectedSpeechStimulusSDS3)
                {
                    clone.selectedSpeechStimulusSDS3.Add(item);
                }

                //Not the same list!
                clone.selectedSpeechStimulusSRT = new List<WaveSpeechStimulusType>();
                foreach (var item in this.selectedSpeechStimulusSRT)
                {
                    clone.selectedSpeechStimulusSRT.Add(item);
                }
            }
            else
            {
                //Not the same, create new object
                clone = new SpeechSetup();
            }
            // Callers receive object and must cast the result back to SpeechSetup.
            return clone;
        }

        #endregion
    }


}
