#pragma warning disable 1591

namespace Velvetro.Reporter.Shared.Chronos.xsd {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://pid.purs.gov.rs")]
    public enum PodaciOPrijaviTipOznakaZaKonacnu {
        
        /// <remarks/>
        K,
    }
}

#pragma warning restore 1591
