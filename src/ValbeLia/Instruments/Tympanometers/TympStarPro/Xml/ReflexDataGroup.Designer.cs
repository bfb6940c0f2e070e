namespace ValbeLia.Instruments.Tympanometers.TympStarPro.Xml {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class ReflexDataGroup {
        
        private EarSide earSideField;
        
        private TestErrorCode testErrorCodeField;
        
        private ReflexType reflexTypeField;
        
        private Stimulus stimulusField;
        
        private StimulusEar stimulusEarField;
        
        private StimulusType stimulusTypeField;
        
        private ProbeToneFrequency probeToneFrequencyField;
        
        private string thresholdField;
        
        private bool thresholdSeekField;
        
        private ReflexResult reflexResultField;
        
        private bool autoSequenceField;
        
        private ReflexTiming reflexTimingField;
        
        private double startIntensityField;
        
        private bool startIntensityFieldSpecified;
        
        private double stopIntensityField;
        
        private bool stopIntensityFieldSpecified;
        
        private double thresholdLevelField;
        
        private string testIdField;
        
        private ReflexData[] itemsField;
        
        private string guidField;
        
        private System.DateTime testTimeField;
        
        public EarSide EarSide {
            get {
                return this.earSideField;
            }
            set {
                this.earSideField = value;
            }
        }
        
        public TestErrorCode TestErrorCode {
            get {
                return this.testErrorCodeField;
            }
            set {
                this.testErrorCodeField = value;
            }
        }
        
        public ReflexType ReflexType {
            get {
                return this.reflexTypeField;
            }
            set {
                this.reflexTypeField = value;
            }
        }
        
        public Stimulus Stimulus {
            get {
                return this.stimulusField;
            }
            set {
                this.stimulusField = value;
            }
        }
        
        public StimulusEar StimulusEar {
            get {
                return this.stimulusEarField;
            }
            set {
                this.stimulusEarField = value;
            }
        }
        
        public StimulusType StimulusType {
            get {
                return this.stimulusTypeField;
            }
            set {
                this.stimulusTypeField = value;
            }
        }
        
        public ProbeToneFrequency ProbeToneFrequency {
            get {
                return this.probeToneFrequencyField;
            }
            set {
                this.probeToneFrequencyField = value;
            }
        }
        
        public string Threshold {
            get {
                return this.thresholdField;
            }
            set {
                this.thresholdField = value;
            }
        }
        
        public bool ThresholdSeek {
            get {
                return this.thresholdSeekField;
            }
            set {
                this.thresholdSeekField = value;
            }
        }
        
        public ReflexResult ReflexResult {
            get {
                return this.reflexResultField;
            }
            set {
                this.reflexResultField = value;
            }
        }
        
        public bool AutoSequence {
            get {
                return this.autoSequenceField;
            }
            set {
                this.autoSequenceField = value;
            }
        }
        
        public ReflexTiming ReflexTiming {
            get {
                return this.reflexTimingField;
            }
            set {
                this.reflexTimingField = value;
            }
        }
        
        public double StartIntensity {
            get {
                return this.startIntensityField;
            }
            set {
                this.startIntensityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StartIntensitySpecified {
            get {
                return this.startIntensityFieldSpecified;
            }
            set {
                this.startIntensityFieldSpecified = value;
            }
        }
        
        public double StopIntensity {
            get {
                return this.stopIntensityField;
            }
            set {
                this.stopIntensityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StopIntensitySpecified {
            get {
                return this.stopIntensityFieldSpecified;
            }
            set {
                this.stopIntensityFieldSpecified = value;
            }
        }
        
        public double ThresholdLevel {
            get {
                return this.thresholdLevelField;
            }
            set {
                this.thresholdLevelField = value;
            }
        }
        
        public string TestId {
            get {
                return this.testIdField;
            }
            set {
                this.testIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ReflexData", IsNullable=false)]
        public ReflexData[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime TestTime {
            get {
                return this.testTimeField;
            }
            set {
                this.testTimeField = value;
            }
        }
    }
}
