namespace ValbeLia.Instruments.Tympanometers.TympStarPro.Xml {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class EtfIntactDataGroup {
        
        private EarSide earSideField;
        
        private ProbeToneFrequency probeToneFrequencyField;
        
        private bool markedField;
        
        private TestErrorCode testErrorCodeField;
        
        private TestType testTypeField;
        
        private int sweepRateField;
        
        private PressureRange pressureRangeField;
        
        private bool autoSequenceField;
        
        private string currentTympDataField;
        
        private bool compensatedField;
        
        private Admittance admittanceField;
        
        private DataScaling dataScalingField;
        
        private EtfIntactData[] itemsField;
        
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
        
        public int SweepRate {
            get {
                return this.sweepRateField;
            }
            set {
                this.sweepRateField = value;
            }
        }
        
        public PressureRange PressureRange {
            get {
                return this.pressureRangeField;
            }
            set {
                this.pressureRangeField = value;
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
        
        public string CurrentTympData {
            get {
                return this.currentTympDataField;
            }
            set {
                this.currentTympDataField = value;
            }
        }
        
        public bool Compensated {
            get {
                return this.compensatedField;
            }
            set {
                this.compensatedField = value;
            }
        }
        
        public Admittance Admittance {
            get {
                return this.admittanceField;
            }
            set {
                this.admittanceField = value;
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
        
        [System.Xml.Serialization.XmlArrayItemAttribute("EtfIntactData", IsNullable=false)]
        public EtfIntactData[] Items {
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
