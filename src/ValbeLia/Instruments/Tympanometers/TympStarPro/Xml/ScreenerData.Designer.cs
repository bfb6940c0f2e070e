namespace ValbeLia.Instruments.Tympanometers.TympStarPro.Xml {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class ScreenerData {
        
        private EarSide earSideField;
        
        private ProbeToneFrequency probeToneFrequencyField;
        
        private TympanometryDataGroup[] tympanometryDataSetField;
        
        private ReflexDataGroup[][] reflexDataSetsField;
        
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
        
        [System.Xml.Serialization.XmlArrayItemAttribute("TympanometryDataGroup", IsNullable=false)]
        public TympanometryDataGroup[] TympanometryDataSet {
            get {
                return this.tympanometryDataSetField;
            }
            set {
                this.tympanometryDataSetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ReflexDataSet", typeof(ReflexDataGroup[]), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ReflexDataGroup", typeof(ReflexDataGroup), IsNullable=false, NestingLevel=1)]
        public ReflexDataGroup[][] ReflexDataSets {
            get {
                return this.reflexDataSetsField;
            }
            set {
                this.reflexDataSetsField = value;
            }
        }
    }
}
