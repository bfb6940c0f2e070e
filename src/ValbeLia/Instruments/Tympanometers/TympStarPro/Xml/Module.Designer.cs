namespace ValbeLia.Instruments.Tympanometers.TympStarPro.Xml {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class Module {
        
        private string moduleVersionField;
        
        private ModuleModuleName moduleNameField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ModuleVersion {
            get {
                return this.moduleVersionField;
            }
            set {
                this.moduleVersionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ModuleModuleName ModuleName {
            get {
                return this.moduleNameField;
            }
            set {
                this.moduleNameField = value;
            }
        }
    }
}
