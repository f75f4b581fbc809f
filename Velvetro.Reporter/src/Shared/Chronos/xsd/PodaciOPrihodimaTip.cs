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
    public partial class PodaciOPrihodimaTip : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string redniBrojField;
        
        private int vrstaIdentifikatoraPrimaocaField;
        
        private string identifikatorPrimaocaField;
        
        private string prezimeField;
        
        private string imeField;
        
        private string oznakaPrebivalistaField;
        
        private int sVPField;
        
        private string brojKalendarskihDanaField;
        
        private decimal brojEfektivnihSatiField;
        
        private bool brojEfektivnihSatiFieldSpecified;
        
        private decimal mesecniFondSatiField;
        
        private bool mesecniFondSatiFieldSpecified;
        
        private decimal brutoField;
        
        private decimal osnovicaPorezField;
        
        private decimal porezField;
        
        private decimal osnovicaDoprinosiField;
        
        private decimal pIOField;
        
        private decimal zDRField;
        
        private decimal nEZField;
        
        private decimal pIOBenField;
        
        private PodaciOPrihodimaTipDeklarisaniMFP deklarisaniMFPField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger", Order=0)]
        public string RedniBroj {
            get {
                return this.redniBrojField;
            }
            set {
                this.redniBrojField = value;
                this.RaisePropertyChanged("RedniBroj");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int VrstaIdentifikatoraPrimaoca {
            get {
                return this.vrstaIdentifikatoraPrimaocaField;
            }
            set {
                this.vrstaIdentifikatoraPrimaocaField = value;
                this.RaisePropertyChanged("VrstaIdentifikatoraPrimaoca");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string IdentifikatorPrimaoca {
            get {
                return this.identifikatorPrimaocaField;
            }
            set {
                this.identifikatorPrimaocaField = value;
                this.RaisePropertyChanged("IdentifikatorPrimaoca");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Prezime {
            get {
                return this.prezimeField;
            }
            set {
                this.prezimeField = value;
                this.RaisePropertyChanged("Prezime");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Ime {
            get {
                return this.imeField;
            }
            set {
                this.imeField = value;
                this.RaisePropertyChanged("Ime");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string OznakaPrebivalista {
            get {
                return this.oznakaPrebivalistaField;
            }
            set {
                this.oznakaPrebivalistaField = value;
                this.RaisePropertyChanged("OznakaPrebivalista");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int SVP {
            get {
                return this.sVPField;
            }
            set {
                this.sVPField = value;
                this.RaisePropertyChanged("SVP");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger", Order=7)]
        public string BrojKalendarskihDana {
            get {
                return this.brojKalendarskihDanaField;
            }
            set {
                this.brojKalendarskihDanaField = value;
                this.RaisePropertyChanged("BrojKalendarskihDana");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public decimal BrojEfektivnihSati {
            get {
                return this.brojEfektivnihSatiField;
            }
            set {
                this.brojEfektivnihSatiField = value;
                this.RaisePropertyChanged("BrojEfektivnihSati");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BrojEfektivnihSatiSpecified {
            get {
                return this.brojEfektivnihSatiFieldSpecified;
            }
            set {
                this.brojEfektivnihSatiFieldSpecified = value;
                this.RaisePropertyChanged("BrojEfektivnihSatiSpecified");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public decimal MesecniFondSati {
            get {
                return this.mesecniFondSatiField;
            }
            set {
                this.mesecniFondSatiField = value;
                this.RaisePropertyChanged("MesecniFondSati");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MesecniFondSatiSpecified {
            get {
                return this.mesecniFondSatiFieldSpecified;
            }
            set {
                this.mesecniFondSatiFieldSpecified = value;
                this.RaisePropertyChanged("MesecniFondSatiSpecified");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public decimal PIOBen {
            get {
                return this.pIOBenField;
            }
            set {
                this.pIOBenField = value;
                this.RaisePropertyChanged("PIOBen");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public PodaciOPrihodimaTipDeklarisaniMFP DeklarisaniMFP {
            get {
                return this.deklarisaniMFPField;
            }
            set {
                this.deklarisaniMFPField = value;
                this.RaisePropertyChanged("DeklarisaniMFP");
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://pid.purs.gov.rs")]
    public partial class PodaciOPrihodimaTipDeklarisaniMFP : object, System.ComponentModel.INotifyPropertyChanged {
        
        private MultifunkcionalnoPolje[] mFPField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("MFP", Order=0)]
        public MultifunkcionalnoPolje[] MFP {
            get {
                return this.mFPField;
            }
            set {
                this.mFPField = value;
                this.RaisePropertyChanged("MFP");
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
