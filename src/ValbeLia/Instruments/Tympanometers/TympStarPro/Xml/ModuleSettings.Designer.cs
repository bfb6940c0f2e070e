namespace ValbeLia.Instruments.Tympanometers.TympStarPro.Xml {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class TestDataSettings {
        
        private TympanometryDataSettings tympanometryDataSettingsField;
        
        private ReflexDataSettings reflexDataSettingsField;
        
        private ReflexDecayDataSettings reflexDecayDataSettingsField;
        
        private ReflexLatencyDataSettings reflexLatencyDataSettingsField;
        
        public TympanometryDataSettings TympanometryDataSettings {
            get {
                return this.tympanometryDataSettingsField;
            }
            set {
                this.tympanometryDataSettingsField = value;
            }
        }
        
        public ReflexDataSettings ReflexDataSettings {
            get {
                return this.reflexDataSettingsField;
            }
            set {
                this.reflexDataSettingsField = value;
            }
        }
        
        public ReflexDecayDataSettings ReflexDecayDataSettings {
            get {
                return this.reflexDecayDataSettingsField;
            }
            set {
                this.reflexDecayDataSettingsField = value;
            }
        }
        
        public ReflexLatencyDataSettings ReflexLatencyDataSettings {
            get {
                return this.reflexLatencyDataSettingsField;
            }
            set {
                this.reflexLatencyDataSettingsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class TympanometryDataSettings {
        
        private Gradient gradientField;
        
        public Gradient Gradient {
            get {
                return this.gradientField;
            }
            set {
                this.gradientField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class ReflexDataSettings {
        
        private TimeScaling[] timeScalingsField;
        
        private AdmittanceScaling[] admittanceScalingsField;
        
        private Admittance admittanceField;
        
        private int clickRateField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public TimeScaling[] TimeScalings {
            get {
                return this.timeScalingsField;
            }
            set {
                this.timeScalingsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public AdmittanceScaling[] AdmittanceScalings {
            get {
                return this.admittanceScalingsField;
            }
            set {
                this.admittanceScalingsField = value;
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
        
        public int ClickRate {
            get {
                return this.clickRateField;
            }
            set {
                this.clickRateField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class ReflexDecayDataSettings {
        
        private TimeScaling[] timeScalingsField;
        
        private AdmittanceScaling[] admittanceScalingsField;
        
        private Admittance admittanceField;
        
        private int clickRateField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public TimeScaling[] TimeScalings {
            get {
                return this.timeScalingsField;
            }
            set {
                this.timeScalingsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public AdmittanceScaling[] AdmittanceScalings {
            get {
                return this.admittanceScalingsField;
            }
            set {
                this.admittanceScalingsField = value;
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
        
        public int ClickRate {
            get {
                return this.clickRateField;
            }
            set {
                this.clickRateField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class ReflexLatencyDataSettings {
        
        private TimeScaling[] timeScalingsField;
        
        private AdmittanceScaling[] admittanceScalingsField;
        
        private Admittance admittanceField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public TimeScaling[] TimeScalings {
            get {
                return this.timeScalingsField;
            }
            set {
                this.timeScalingsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public AdmittanceScaling[] AdmittanceScalings {
            get {
                return this.admittanceScalingsField;
            }
            set {
                this.admittanceScalingsField = value;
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
    }
}
