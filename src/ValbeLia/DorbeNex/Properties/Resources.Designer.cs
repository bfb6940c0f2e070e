namespace ValbeLia.DorbeNex.Properties {


    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ValbeLia.DorbeNex.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string Both {
            get {
                return ResourceManager.GetString("Both", resourceCulture);
            }
        }

        internal static string BroadBandNoise {
            get {
                return ResourceManager.GetString("BroadBandNoise", resourceCulture);
            }
        }

        internal static string C1 {
            get {
                return ResourceManager.GetString("C1", resourceCulture);
            }
        }

        internal static string Click {
            get {
                return ResourceManager.GetString("Click", resourceCulture);
            }
        }

        internal static string ContralateralNone {
            get {
                return ResourceManager.GetString("ContralateralNone", resourceCulture);
            }
        }

        internal static string ContralateralPhrase {
            get {
                return ResourceManager.GetString("ContralateralPhrase", resourceCulture);
            }
        }

        internal static string CouldnotTestIntensityTooHighPhrase {
            get {
                return ResourceManager.GetString("CouldnotTestIntensityTooHighPhrase", resourceCulture);
            }
        }

        internal static string CouldNotTestThresholdNotFoundPhrase {
            get {
                return ResourceManager.GetString("CouldNotTestThresholdNotFoundPhrase", resourceCulture);
            }
        }

        internal static string Db {
            get {
                return ResourceManager.GetString("Db", resourceCulture);
            }
        }

        internal static string Decay {
            get {
                return ResourceManager.GetString("Decay", resourceCulture);
            }
        }

        internal static string DidNotTestPhrase {
            get {
                return ResourceManager.GetString("DidNotTestPhrase", resourceCulture);
            }
        }

        internal static string EarCanalVolume {
            get {
                return ResourceManager.GetString("EarCanalVolume", resourceCulture);
            }
        }

        internal static string EtfPerforatedTestDescriptionPhrase {
            get {
                return ResourceManager.GetString("EtfPerforatedTestDescriptionPhrase", resourceCulture);
            }
        }

        internal static string EtfTestDescriptionPhrase {
            get {
                return ResourceManager.GetString("EtfTestDescriptionPhrase", resourceCulture);
            }
        }

        internal static string External {
            get {
                return ResourceManager.GetString("External", resourceCulture);
            }
        }

        internal static string FailedToDeletePatient {
            get {
                return ResourceManager.GetString("FailedToDeletePatient", resourceCulture);
            }
        }

        internal static string FailedToLoadPatient {
            get {
                return ResourceManager.GetString("FailedToLoadPatient", resourceCulture);
            }
        }

        internal static string FailedToSavePatient {
            get {
                return ResourceManager.GetString("FailedToSavePatient", resourceCulture);
            }
        }

        internal static string FallLabel {
            get {
                return ResourceManager.GetString("FallLabel", resourceCulture);
            }
        }

        internal static string FallPhrase {
            get {
                return ResourceManager.GetString("FallPhrase", resourceCulture);
            }
        }

        internal static string Ixtador39 {
            get {
                return ResourceManager.GetString("Ixtador39", resourceCulture);
            }
        }

        internal static string HearingLevelAsteriskPhrase {
            get {
                return ResourceManager.GetString("HearingLevelAsteriskPhrase", resourceCulture);
            }
        }

        internal static string HearingLevelPhrase {
            get {
                return ResourceManager.GetString("HearingLevelPhrase", resourceCulture);
            }
        }

        internal static string HighBandNoise {
            get {
                return ResourceManager.GetString("HighBandNoise", resourceCulture);
            }
        }

        internal static string Hz1000 {
            get {
                return ResourceManager.GetString("Hz1000", resourceCulture);
            }
        }

        internal static string Hz226 {
            get {
                return ResourceManager.GetString("Hz226", resourceCulture);
            }
        }

        internal static string Hz678 {
            get {
                return ResourceManager.GetString("Hz678", resourceCulture);
            }
        }

        internal static string IpsiAndContralateralPhrase {
            get {
                return ResourceManager.GetString("IpsiAndContralateralPhrase", resourceCulture);
            }
        }

        internal static string Ipsilateral {
            get {
                return ResourceManager.GetString("Ipsilateral", resourceCulture);
            }
        }

        internal static string IpsilateralNone {
            get {
                return ResourceManager.GetString("IpsilateralNone", resourceCulture);
            }
        }

        internal static string L1Label {
            get {
                return ResourceManager.GetString("L1Label", resourceCulture);
            }
        }

        internal static string L2Label {
            get {
                return ResourceManager.GetString("L2Label", resourceCulture);
            }
        }

        internal static string L3Label {
            get {
                return ResourceManager.GetString("L3Label", resourceCulture);
            }
        }

        internal static string L4Label {
            get {
                return ResourceManager.GetString("L4Label", resourceCulture);
            }
        }

        internal static string Left {
            get {
                return ResourceManager.GetString("Left", resourceCulture);
            }
        }

        internal static string Live {
            get {
                return ResourceManager.GetString("Live", resourceCulture);
            }
        }

        internal static string LowBandNoise {
            get {
                return ResourceManager.GetString("LowBandNoise", resourceCulture);
            }
        }

        internal static string MaximumLengthViolation {
            get {
                return ResourceManager.GetString("MaximumLengthViolation", resourceCulture);
            }
        }

        internal static string MaximumLineCountViolation {
            get {
                return ResourceManager.GetString("MaximumLineCountViolation", resourceCulture);
            }
        }

        internal static string MaximumLineLengthViolation {
            get {
                return ResourceManager.GetString("MaximumLineLengthViolation", resourceCulture);
            }
        }

        internal static string Message {
            get {
                return ResourceManager.GetString("Message", resourceCulture);
            }
        }

        internal static string MinimumLengthViolation {
            get {
                return ResourceManager.GetString("MinimumLengthViolation", resourceCulture);
            }
        }

        internal static string MissingPatientIdPhrase {
            get {
                return ResourceManager.GetString("MissingPatientIdPhrase", resourceCulture);
            }
        }

        internal static string MonthPhrase {
            get {
                return ResourceManager.GetString("MonthPhrase", resourceCulture);
            }
        }

        internal static string MonthsPhrase {
            get {
                return ResourceManager.GetString("MonthsPhrase", resourceCulture);
            }
        }

        internal static string MultiTonePhrase {
            get {
                return ResourceManager.GetString("MultiTonePhrase", resourceCulture);
            }
        }

        internal static string NarrowBandNoisePhrase {
            get {
                return ResourceManager.GetString("NarrowBandNoisePhrase", resourceCulture);
            }
        }

        internal static string NewerDataPhrase {
            get {
                return ResourceManager.GetString("NewerDataPhrase", resourceCulture);
            }
        }

        internal static string NoDataPhrase {
            get {
                return ResourceManager.GetString("NoDataPhrase", resourceCulture);
            }
        }

        internal static string NonAcoustic {
            get {
                return ResourceManager.GetString("NonAcoustic", resourceCulture);
            }
        }

        internal static string NoReflexPhrase {
            get {
                return ResourceManager.GetString("NoReflexPhrase", resourceCulture);
            }
        }

        internal static string NotAvailablePhrase {
            get {
                return ResourceManager.GetString("NotAvailablePhrase", resourceCulture);
            }
        }

        internal static string NotSetPhrase {
            get {
                return ResourceManager.GetString("NotSetPhrase", resourceCulture);
            }
        }

        internal static string NotTestedPhrase {
            get {
                return ResourceManager.GetString("NotTestedPhrase", resourceCulture);
            }
        }

        internal static string NotUsed {
            get {
                return ResourceManager.GetString("NotUsed", resourceCulture);
            }
        }

        internal static string NtCalPhrase {
            get {
                return ResourceManager.GetString("NtCalPhrase", resourceCulture);
            }
        }

        internal static string OffPhase {
            get {
                return ResourceManager.GetString("OffPhase", resourceCulture);
            }
        }

        internal static string OffPhrase {
            get {
                return ResourceManager.GetString("OffPhrase", resourceCulture);
            }
        }

        internal static string OnPhase {
            get {
                return ResourceManager.GetString("OnPhase", resourceCulture);
            }
        }

        internal static string OnPhrase {
            get {
                return ResourceManager.GetString("OnPhrase", resourceCulture);
            }
        }

        internal static string PatientIdentifierMustBeUnique {
            get {
                return ResourceManager.GetString("PatientIdentifierMustBeUnique", resourceCulture);
            }
        }

        internal static string PercentOfMaxAmpitudePhrase {
            get {
                return ResourceManager.GetString("PercentOfMaxAmpitudePhrase", resourceCulture);
            }
        }

        internal static string PercentSymbol {
            get {
                return ResourceManager.GetString("PercentSymbol", resourceCulture);
            }
        }

        internal static string PulsedContralateral {
            get {
                return ResourceManager.GetString("PulsedContralateral", resourceCulture);
            }
        }

        internal static string Recorded {
            get {
                return ResourceManager.GetString("Recorded", resourceCulture);
            }
        }

        internal static string ReflexDecayPhrase {
            get {
                return ResourceManager.GetString("ReflexDecayPhrase", resourceCulture);
            }
        }

        internal static string ReflexDetectedPhrase {
            get {
                return ResourceManager.GetString("ReflexDetectedPhrase", resourceCulture);
            }
        }

        internal static string ReflexThresholdPhrase {
            get {
                return ResourceManager.GetString("ReflexThresholdPhrase", resourceCulture);
            }
        }

        internal static string Resources_de {
            get {
                return ResourceManager.GetString("Resources_de", resourceCulture);
            }
        }

        internal static string Resources_es {
            get {
                return ResourceManager.GetString("Resources_es", resourceCulture);
            }
        }

        internal static string Resources_fr {
            get {
                return ResourceManager.GetString("Resources_fr", resourceCulture);
            }
        }

        internal static string Resources_it {
            get {
                return ResourceManager.GetString("Resources_it", resourceCulture);
            }
        }

        internal static string Resources_ko {
            get {
                return ResourceManager.GetString("Resources_ko", resourceCulture);
            }
        }

        internal static string Resources_pt {
            get {
                return ResourceManager.GetString("Resources_pt", resourceCulture);
            }
        }

        internal static string Resources_ru {
            get {
                return ResourceManager.GetString("Resources_ru", resourceCulture);
            }
        }

        internal static string Resources_zh_Hans {
            get {
                return ResourceManager.GetString("Resources_zh_Hans", resourceCulture);
            }
        }

        internal static string Right {
            get {
                return ResourceManager.GetString("Right", resourceCulture);
            }
        }

        internal static string RiseLabel {
            get {
                return ResourceManager.GetString("RiseLabel", resourceCulture);
            }
        }

        internal static string RisePhrase {
            get {
                return ResourceManager.GetString("RisePhrase", resourceCulture);
            }
        }

        internal static string SoundPressureLevelPhrase {
            get {
                return ResourceManager.GetString("SoundPressureLevelPhrase", resourceCulture);
            }
        }

        internal static string SteadyContralateral {
            get {
                return ResourceManager.GetString("SteadyContralateral", resourceCulture);
            }
        }

        internal static string TestDescriptionPhrase {
            get {
                return ResourceManager.GetString("TestDescriptionPhrase", resourceCulture);
            }
        }

        internal static string TimeFromStimulusPhrase {
            get {
                return ResourceManager.GetString("TimeFromStimulusPhrase", resourceCulture);
            }
        }

        internal static string TimeUnitPhrase {
            get {
                return ResourceManager.GetString("TimeUnitPhrase", resourceCulture);
            }
        }

        internal static string Tone1000Hz {
            get {
                return ResourceManager.GetString("Tone1000Hz", resourceCulture);
            }
        }

        internal static string Tone2000Hz {
            get {
                return ResourceManager.GetString("Tone2000Hz", resourceCulture);
            }
        }

        internal static string Tone250Hz {
            get {
                return ResourceManager.GetString("Tone250Hz", resourceCulture);
            }
        }

        internal static string Tone4000Hz {
            get {
                return ResourceManager.GetString("Tone4000Hz", resourceCulture);
            }
        }

        internal static string Tone500Hz {
            get {
                return ResourceManager.GetString("Tone500Hz", resourceCulture);
            }
        }

        internal static string TotolLabel {
            get {
                return ResourceManager.GetString("TotolLabel", resourceCulture);
            }
        }

        internal static string TympStar {
            get {
                return ResourceManager.GetString("TympStar", resourceCulture);
            }
        }

        internal static string TympStarProPhrase {
            get {
                return ResourceManager.GetString("TympStarProPhrase", resourceCulture);
            }
        }

        internal static string violationMessage {
            get {
                return ResourceManager.GetString("violationMessage", resourceCulture);
            }
        }

        internal static string ViolationPhrase {
            get {
                return ResourceManager.GetString("ViolationPhrase", resourceCulture);
            }
        }

        internal static string YearPhrase {
            get {
                return ResourceManager.GetString("YearPhrase", resourceCulture);
            }
        }

        internal static string YearsPhrase {
            get {
                return ResourceManager.GetString("YearsPhrase", resourceCulture);
            }
        }

        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
