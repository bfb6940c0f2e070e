namespace ValbeLia.Instruments.Tympanometers.TympStarPro.Xml {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class Client {
        
        private string firstNameField;
        
        private string lastNameField;
        
        private string idField;
        
        private Session sessionField;
        
        public string FirstName {
            get {
                return this.firstNameField;
            }
            set {
                this.firstNameField = value;
            }
        }
        
        public string LastName {
            get {
                return this.lastNameField;
            }
            set {
                this.lastNameField = value;
            }
        }
        
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public Session Session {
            get {
                return this.sessionField;
            }
            set {
                this.sessionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class Session {
        
        private string examinerField;
        
        private string probeSerialNumberField;
        
        private System.DateTime createdField;
        
        private TestDataSet testDataSetField;
        
        private TestDataSettings testDataSettingsField;
        
        private ScreenerData[] screenerTestDataSetField;
        
        public string Examiner {
            get {
                return this.examinerField;
            }
            set {
                this.examinerField = value;
            }
        }
        
        public string ProbeSerialNumber {
            get {
                return this.probeSerialNumberField;
            }
            set {
                this.probeSerialNumberField = value;
            }
        }
        
        public System.DateTime Created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        public TestDataSet TestDataSet {
            get {
                return this.testDataSetField;
            }
            set {
                this.testDataSetField = value;
            }
        }
        
        public TestDataSettings TestDataSettings {
            get {
                return this.testDataSettingsField;
            }
            set {
                this.testDataSettingsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ScreenerData", IsNullable=false)]
        public ScreenerData[] ScreenerTestDataSet {
            get {
                return this.screenerTestDataSetField;
            }
            set {
                this.screenerTestDataSetField = value;
            }
        }
    }
}
