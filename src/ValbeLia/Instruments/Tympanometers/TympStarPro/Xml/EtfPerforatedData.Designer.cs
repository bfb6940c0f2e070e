namespace ValbeLia.Instruments.Tympanometers.TympStarPro.Xml {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class EtfPerforatedData {
        
        private EarSide earSideField;
        
        private ProbeToneFrequency probeToneFrequencyField;
        
        private bool markedField;
        
        private TestErrorCode testErrorCodeField;
        
        private TestType testTypeField;
        
        private int maxPressureField;
        
        private int durationField;
        
        private DataScaling dataScalingField;
        
        private string pointsField;
        
        private string openPointsField;
        
        private string closedPointsField;
        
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
        
        public bool Marked {
            get {
                return this.markedField;
            }
            set {
                this.markedField = value;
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
        
        public TestType TestType {
            get {
                return this.testTypeField;
            }
            set {
                this.testTypeField = value;
            }
        }
        
        public int MaxPressure {
            get {
                return this.maxPressureField;
            }
            set {
                this.maxPressureField = value;
            }
        }
        
        public int Duration {
            get {
                return this.durationField;
            }
            set {
                this.durationField = value;
            }
        }
        
        public DataScaling DataScaling {
            get {
                return this.dataScalingField;
            }
            set {
                this.dataScalingField = value;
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
        
        public string OpenPoints {
            get {
                return this.openPointsField;
            }
            set {
                this.openPointsField = value;
            }
        }
        
        public string ClosedPoints {
            get {
                return this.closedPointsField;
            }
            set {
                this.closedPointsField = value;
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
