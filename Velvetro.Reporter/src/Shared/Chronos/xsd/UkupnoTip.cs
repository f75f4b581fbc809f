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
    public partial class UkupnoTip : object, System.ComponentModel.INotifyPropertyChanged {
        
        private decimal brutoField;
        
        private decimal osnovicaPorezField;
        
        private decimal porezField;
        
        private decimal osnovicaDoprinosiField;
        
        private decimal pIOField;
        
        private decimal zDRField;
        
        private decimal nEZField;
        
        private decimal pIOBenField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public decimal Bruto {
            get {
                return this.brutoField;
            }
            set {
                this.brutoField = value;
                this.RaisePropertyChanged("Bruto");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public decimal OsnovicaPorez {
            get {
                return this.osnovicaPorezField;
            }
            set {
                this.osnovicaPorezField = value;
                this.RaisePropertyChanged("OsnovicaPorez");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public decimal OsnovicaDoprinosi {
            get {
                return this.osnovicaDoprinosiField;
            }
            set {
                this.osnovicaDoprinosiField = value;
                this.RaisePropertyChanged("OsnovicaDoprinosi");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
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
