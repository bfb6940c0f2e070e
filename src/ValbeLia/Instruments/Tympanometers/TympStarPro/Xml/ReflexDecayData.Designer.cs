namespace ValbeLia.Instruments.Tympanometers.TympStarPro.Xml {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class ReflexDecayData {
        
        private StimulusEar stimulusEarField;
        
        private Stimulus stimulusField;
        
        private double intensityLevelField;
        
        private int onTimeField;
        
        private double pressureField;
        
        private string peakField;
        
        private string pointsField;
        
        public StimulusEar StimulusEar {
            get {
                return this.stimulusEarField;
            }
            set {
                this.stimulusEarField = value;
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
        
        public double IntensityLevel {
            get {
                return this.intensityLevelField;
            }
            set {
                this.intensityLevelField = value;
            }
        }
        
        public int OnTime {
            get {
                return this.onTimeField;
            }
            set {
                this.onTimeField = value;
            }
        }
        
        public double Pressure {
            get {
                return this.pressureField;
            }
            set {
                this.pressureField = value;
            }
        }
        
        public string Peak {
            get {
                return this.peakField;
            }
            set {
                this.peakField = value;
            }
        }
        
        public string Points {
            get {
                return this.pointsField;
            }
            set {
                this.pointsField = value;
            }
        }
    }
}
