#pragma warning disable 1591

namespace Velvetro.Reporter.Shared.Chronos.xsd
{
    using System.Xml.Serialization;

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://pid.purs.gov.rs")]
    public partial class PodaciPoreskeDeklaracijeTipDeklarisaniPrihodi : object, System.ComponentModel.INotifyPropertyChanged {
        
        private PodaciOPrihodimaTip[] podaciOPrihodimaField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PodaciOPrihodima", Order=0)]
        public PodaciOPrihodimaTip[] PodaciOPrihodima {
            get {
                return this.podaciOPrihodimaField;
            }
            set {
                this.podaciOPrihodimaField = value;
                this.RaisePropertyChanged("PodaciOPrihodima");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

#pragma warning restore 1591
