namespace ValbeLia.Instruments.Tympanometers.TympStarPro.Xml {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class TestDataSet {
        
        private TympanometryDataGroup[] tympanometryDataSetField;
        
        private ReflexDataGroup[] reflexDataSetField;
        
        private ReflexDecayDataGroup[] reflexDecayDataSetField;
        
        private ReflexLatencyDataGroup[] reflexLatencyDataSetField;
        
        private EtfPerforatedData[] etfPerforatedDataSetField;
        
        private EtfIntactDataGroup[] etfIntactDataSetField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("TympanometryDataGroup", IsNullable=false)]
        public TympanometryDataGroup[] TympanometryDataSet {
            get {
                return this.tympanometryDataSetField;
            }
            set {
                this.tympanometryDataSetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ReflexDataGroup", IsNullable=false)]
        public ReflexDataGroup[] ReflexDataSet {
            get {
                return this.reflexDataSetField;
            }
            set {
                this.reflexDataSetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ReflexDecayDataGroup", IsNullable=false)]
        public ReflexDecayDataGroup[] ReflexDecayDataSet {
            get {
                return this.reflexDecayDataSetField;
            }
            set {
                this.reflexDecayDataSetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ReflexLatencyDataGroup", IsNullable=false)]
        public ReflexLatencyDataGroup[] ReflexLatencyDataSet {
            get {
                return this.reflexLatencyDataSetField;
            }
            set {
                this.reflexLatencyDataSetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("EtfPerforatedData", IsNullable=false)]
        public EtfPerforatedData[] EtfPerforatedDataSet {
            get {
                return this.etfPerforatedDataSetField;
            }
            set {
                this.etfPerforatedDataSetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("EtfIntactDataGroup", IsNullable=false)]
        public EtfIntactDataGroup[] EtfIntactDataSet {
            get {
                return this.etfIntactDataSetField;
            }
            set {
                this.etfIntactDataSetField = value;
            }
        }
    }
}
