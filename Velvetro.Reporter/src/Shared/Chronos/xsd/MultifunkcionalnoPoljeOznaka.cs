#pragma warning disable 1591

namespace Velvetro.Reporter.Shared.Chronos.xsd {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://pid.purs.gov.rs")]
    public enum MultifunkcionalnoPoljeOznaka {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("MFP.1")]
        MFP1,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("MFP.2")]
        MFP2,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("MFP.3")]
        MFP3,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("MFP.4")]
        MFP4,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("MFP.5")]
        MFP5,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("MFP.6")]
        MFP6,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("MFP.7")]
        MFP7,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("MFP.8")]
        MFP8,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("MFP.9")]
        MFP9,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("MFP.10")]
        MFP10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("MFP.11")]
        MFP11,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("MFP.12")]
        MFP12,
    }
}

#pragma warning restore 1591
