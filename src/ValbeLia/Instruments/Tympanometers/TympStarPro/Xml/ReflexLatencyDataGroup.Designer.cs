namespace ValbeLia.Instruments.Tympanometers.TympStarPro.Xml {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class ReflexLatencyDataGroup {
        
        private EarSide earSideField;
        
        private ProbeToneFrequency probeToneFrequencyField;
        
        private TestErrorCode testErrorCodeField;
        
        private Stimulus stimulusField;
        
        private StimulusEar stimulusEarField;
        
        private StimulusType stimulusTypeField;
        
        private double intensityLevelField;
        
        private ReflexLatencyData[] itemsField;
        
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
        
        public ProbeToneFrequency ProbeToneFrequency {
            get {
                return this.probeToneFrequencyField;
            }
            set {
                this.probeToneFrequencyField = value;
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
        
        public double IntensityLevel {
            get {
                return this.intensityLevelField;
            }
            set {
                this.intensityLevelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ReflexLatencyData", IsNullable=false)]
        public ReflexLatencyData[] Items {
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
