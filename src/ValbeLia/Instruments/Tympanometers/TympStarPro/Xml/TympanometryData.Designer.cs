namespace ValbeLia.Instruments.Tympanometers.TympStarPro.Xml {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab", IsNullable=false)]
    public partial class TympanometryData {
        
        private TestDirection testDirectionField;
        
        private double startPressureField;
        
        private double volumeField;
        
        private double pressureGradientField;
        
        private double volumeGradientField;
        
        private Peak[] peaksField;
        
        private string pointsField;
        
        public TestDirection TestDirection {
            get {
                return this.testDirectionField;
            }
            set {
                this.testDirectionField = value;
            }
        }
        
        public double StartPressure {
            get {
                return this.startPressureField;
            }
            set {
                this.startPressureField = value;
            }
        }
        
        public double Volume {
            get {
                return this.volumeField;
            }
            set {
                this.volumeField = value;
            }
        }
        
        public double PressureGradient {
            get {
                return this.pressureGradientField;
            }
            set {
                this.pressureGradientField = value;
            }
        }
        
        public double VolumeGradient {
            get {
                return this.volumeGradientField;
            }
            set {
                this.volumeGradientField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Peak", IsNullable=false)]
        public Peak[] Peaks {
            get {
                return this.peaksField;
            }
            set {
                this.peaksField = value;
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
