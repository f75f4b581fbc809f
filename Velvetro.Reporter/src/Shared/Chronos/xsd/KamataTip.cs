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
    public partial class KamataTip : object, System.ComponentModel.INotifyPropertyChanged {
        
        private decimal porezField;
        
        private decimal pIOField;
        
        private decimal zDRField;
        
        private decimal nEZField;
        
        private decimal pIOBenField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public decimal Porez {
            get {
                return this.porezField;
            }
            set {
                this.porezField = value;
                this.RaisePropertyChanged("Porez");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public decimal PIO {
            get {
                return this.pIOField;
            }
            set {
                this.pIOField = value;
                this.RaisePropertyChanged("PIO");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public decimal ZDR {
            get {
                return this.zDRField;
            }
            set {
                this.zDRField = value;
                this.RaisePropertyChanged("ZDR");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public decimal NEZ {
            get {
                return this.nEZField;
            }
            set {
                this.nEZField = value;
                this.RaisePropertyChanged("NEZ");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public decimal PIOBen {
            get {
                return this.pIOBenField;
            }
            set {
                this.pIOBenField = value;
                this.RaisePropertyChanged("PIOBen");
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
