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
    public partial class PodaciOPrijaviTip : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string klijentskaOznakaDeklaracijeField;
        
        private int vrstaPrijaveField;
        
        private string obracunskiPeriodField;
        
        private PodaciOPrijaviTipOznakaZaKonacnu oznakaZaKonacnuField;
        
        private bool oznakaZaKonacnuFieldSpecified;
        
        private System.DateTime datumNastankaPoreskeObavezeField;
        
        private bool datumNastankaPoreskeObavezeFieldSpecified;
        
        private System.DateTime datumPlacanjaField;
        
        private bool datumPlacanjaFieldSpecified;
        
        private int vrstaIzmeneField;
        
        private bool vrstaIzmeneFieldSpecified;
        
        private ulong jIPDField;
        
        private bool jIPDFieldSpecified;
        
        private string brojResenjaField;
        
        private int osnovField;
        
        private bool osnovFieldSpecified;
        
        private string najnizaOsnovicaField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string KlijentskaOznakaDeklaracije {
            get {
                return this.klijentskaOznakaDeklaracijeField;
            }
            set {
                this.klijentskaOznakaDeklaracijeField = value;
                this.RaisePropertyChanged("KlijentskaOznakaDeklaracije");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int VrstaPrijave {
            get {
                return this.vrstaPrijaveField;
            }
            set {
                this.vrstaPrijaveField = value;
                this.RaisePropertyChanged("VrstaPrijave");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="gYearMonth", Order=2)]
        public string ObracunskiPeriod {
            get {
                return this.obracunskiPeriodField;
            }
            set {
                this.obracunskiPeriodField = value;
                this.RaisePropertyChanged("ObracunskiPeriod");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public PodaciOPrijaviTipOznakaZaKonacnu OznakaZaKonacnu {
            get {
                return this.oznakaZaKonacnuField;
            }
            set {
                this.oznakaZaKonacnuField = value;
                this.RaisePropertyChanged("OznakaZaKonacnu");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OznakaZaKonacnuSpecified {
            get {
                return this.oznakaZaKonacnuFieldSpecified;
            }
            set {
                this.oznakaZaKonacnuFieldSpecified = value;
                this.RaisePropertyChanged("OznakaZaKonacnuSpecified");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=4)]
        public System.DateTime DatumNastankaPoreskeObaveze {
            get {
                return this.datumNastankaPoreskeObavezeField;
            }
            set {
                this.datumNastankaPoreskeObavezeField = value;
                this.RaisePropertyChanged("DatumNastankaPoreskeObaveze");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DatumNastankaPoreskeObavezeSpecified {
            get {
                return this.datumNastankaPoreskeObavezeFieldSpecified;
            }
            set {
                this.datumNastankaPoreskeObavezeFieldSpecified = value;
                this.RaisePropertyChanged("DatumNastankaPoreskeObavezeSpecified");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=5)]
        public System.DateTime DatumPlacanja {
            get {
                return this.datumPlacanjaField;
            }
            set {
                this.datumPlacanjaField = value;
                this.RaisePropertyChanged("DatumPlacanja");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DatumPlacanjaSpecified {
            get {
                return this.datumPlacanjaFieldSpecified;
            }
            set {
                this.datumPlacanjaFieldSpecified = value;
                this.RaisePropertyChanged("DatumPlacanjaSpecified");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int VrstaIzmene {
            get {
                return this.vrstaIzmeneField;
            }
            set {
                this.vrstaIzmeneField = value;
                this.RaisePropertyChanged("VrstaIzmene");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VrstaIzmeneSpecified {
            get {
                return this.vrstaIzmeneFieldSpecified;
            }
            set {
                this.vrstaIzmeneFieldSpecified = value;
                this.RaisePropertyChanged("VrstaIzmeneSpecified");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public ulong JIPD {
            get {
                return this.jIPDField;
            }
            set {
                this.jIPDField = value;
                this.RaisePropertyChanged("JIPD");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool JIPDSpecified {
            get {
                return this.jIPDFieldSpecified;
            }
            set {
                this.jIPDFieldSpecified = value;
                this.RaisePropertyChanged("JIPDSpecified");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string BrojResenja {
            get {
                return this.brojResenjaField;
            }
            set {
                this.brojResenjaField = value;
                this.RaisePropertyChanged("BrojResenja");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public int Osnov {
            get {
                return this.osnovField;
            }
            set {
                this.osnovField = value;
                this.RaisePropertyChanged("Osnov");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OsnovSpecified {
            get {
                return this.osnovFieldSpecified;
            }
            set {
                this.osnovFieldSpecified = value;
                this.RaisePropertyChanged("OsnovSpecified");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger", Order=10)]
        public string NajnizaOsnovica {
            get {
                return this.najnizaOsnovicaField;
            }
            set {
                this.najnizaOsnovicaField = value;
                this.RaisePropertyChanged("NajnizaOsnovica");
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
