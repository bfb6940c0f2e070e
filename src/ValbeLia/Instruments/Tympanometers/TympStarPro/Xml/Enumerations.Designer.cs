namespace ValbeLia.Instruments.Tympanometers.TympStarPro.Xml {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    public enum EarSide {
        
        LEFT,
        
        RIGHT,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    public enum ProbeToneFrequency {
        
        Hz226,
        
        Hz1000,
        
        Hz678,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    public enum Admittance {
        
        Y,
        
        B,
        
        G,
        
        Bg,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    public enum Gradient {
        
        Unknown,
        
        Initial,
        
        Pressure,
        
        Volume,
        
        pressure,
        
        volume,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    public enum TestDirection {
        
        Up,
        
        POSITIVE,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    public enum PressureRange {
        
        Wide,
        
        Decapanna,
        
        POSITIVE,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    public enum StimulusEar {
        
        UnknownEar,
        
        Left,
        
        Right,
        
        Both,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    public enum Stimulus {
        
        None,
        
        Click,
        
        Hz500,
        
        Hz1000,
        
        Hz2000,
        
        Hz4000,
        
        Hz75,
        
        Hz90,
        
        HighPass,
        
        Broadband,
        
        AcousticThreshold,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    public enum ReflexResult {
        
        None,
        
        NotTested,
        
        Pass,
        
        Fail,
        
        UnableToTest,
        
        Success,
        
        Seek,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    public enum ReflexTiming {
        
        OnOff,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    public enum TestErrorCode {
        
        None,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    public enum TestType {
        
        Diagnostic,
        
        Screener,
        
        EtfIntact,
        
        EtfPerforated,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    public enum ReflexType {
        
        Threshold,
        
        Growth,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    public enum StimulusType {
        
        Steady,
        
        Pulsed,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab")]
    public enum ModuleModuleName {
        
        Tympanometry,
        
        Reflex,
        
        ReflexDecay,
        
        ReflexLatency,
        
        EtfPerforated,
        
        EtfIntact,
    }
}
