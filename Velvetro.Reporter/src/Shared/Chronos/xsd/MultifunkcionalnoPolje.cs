#pragma warning disable 1591

namespace Velvetro.Reporter.Shared.Chronos.xsd
{
    using System.Xml.Serialization;

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://pid.purs.gov.rs")]
    public partial class MultifunkcionalnoPolje : object, System.ComponentModel.INotifyPropertyChanged {
        
        private MultifunkcionalnoPoljeOznaka oznakaField;
        
        private string vrednostField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public MultifunkcionalnoPoljeOznaka Oznaka {
            get {
                return this.oznakaField;
            }
            set {
                this.oznakaField = value;
                this.RaisePropertyChanged("Oznaka");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Vrednost {
            get {
                return this.vrednostField;
            }
            set {
                this.vrednostField = value;
                this.RaisePropertyChanged("Vrednost");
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
