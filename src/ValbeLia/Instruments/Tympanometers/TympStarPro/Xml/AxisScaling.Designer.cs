namespace ValbeLia.Instruments.Tympanometers.TympStarPro.Xml {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class AxisScaling {
        
        private double maxField;
        
        public double Max {
            get {
                return this.maxField;
            }
            set {
                this.maxField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class TimeScaling {
        
        private ProbeToneFrequency probeToneFrequencyField;
        
        private double scalingField;
        
        public ProbeToneFrequency ProbeToneFrequency {
            get {
                return this.probeToneFrequencyField;
            }
            set {
                this.probeToneFrequencyField = value;
            }
        }
        
        public double Scaling {
            get {
                return this.scalingField;
            }
            set {
                this.scalingField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class AdmittanceScaling {
        
        private ProbeToneFrequency probeToneFrequencyField;
        
        private double scalingField;
        
        public ProbeToneFrequency ProbeToneFrequency {
            get {
                return this.probeToneFrequencyField;
            }
            set {
                this.probeToneFrequencyField = value;
            }
        }
        
        public double Scaling {
            get {
                return this.scalingField;
            }
            set {
                this.scalingField = value;
            }
        }
    }
}
