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
    public partial class PodaciOIsplatiocuTip : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int tipIsplatiocaField;
        
        private string poreskiIdentifikacioniBrojField;
        
        private string brojZaposlenihField;
        
        private string maticniBrojisplatiocaField;
        
        private string nazivPrezimeImeField;
        
        private string sedistePrebivalisteField;
        
        private string telefonField;
        
        private string ulicaIBrojField;
        
        private string eMailField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int TipIsplatioca {
            get {
                return this.tipIsplatiocaField;
            }
            set {
                this.tipIsplatiocaField = value;
                this.RaisePropertyChanged("TipIsplatioca");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string PoreskiIdentifikacioniBroj {
            get {
                return this.poreskiIdentifikacioniBrojField;
            }
            set {
                this.poreskiIdentifikacioniBrojField = value;
                this.RaisePropertyChanged("PoreskiIdentifikacioniBroj");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger", Order=2)]
        public string BrojZaposlenih {
            get {
                return this.brojZaposlenihField;
            }
            set {
                this.brojZaposlenihField = value;
                this.RaisePropertyChanged("BrojZaposlenih");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string MaticniBrojisplatioca {
            get {
                return this.maticniBrojisplatiocaField;
            }
            set {
                this.maticniBrojisplatiocaField = value;
                this.RaisePropertyChanged("MaticniBrojisplatioca");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string NazivPrezimeIme {
            get {
                return this.nazivPrezimeImeField;
            }
            set {
                this.nazivPrezimeImeField = value;
                this.RaisePropertyChanged("NazivPrezimeIme");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string SedistePrebivaliste {
            get {
                return this.sedistePrebivalisteField;
            }
            set {
                this.sedistePrebivalisteField = value;
                this.RaisePropertyChanged("SedistePrebivaliste");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string Telefon {
            get {
                return this.telefonField;
            }
            set {
                this.telefonField = value;
                this.RaisePropertyChanged("Telefon");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string UlicaIBroj {
            get {
                return this.ulicaIBrojField;
            }
            set {
                this.ulicaIBrojField = value;
                this.RaisePropertyChanged("UlicaIBroj");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string eMail {
            get {
                return this.eMailField;
            }
            set {
                this.eMailField = value;
                this.RaisePropertyChanged("eMail");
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
