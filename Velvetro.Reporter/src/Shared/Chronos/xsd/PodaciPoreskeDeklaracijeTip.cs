using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Velvetro.Reporter.Shared.Chronos.xsd
{
	[GeneratedCode("xsd", "4.0.30319.18020")]
	[Serializable]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(Namespace = "http://pid.purs.gov.rs")]
	[XmlRoot("PodaciPoreskeDeklaracije", Namespace = "http://pid.purs.gov.rs", IsNullable = false)]
	public class PodaciPoreskeDeklaracijeTip : INotifyPropertyChanged
	{
		private PodaciOPrijaviTip podaciOPrijaviField;

		private PodaciOIsplatiocuTip podaciOIsplatiocuField;

		private PodaciPoreskeDeklaracijeTipDeklarisaniPrihodi deklarisaniPrihodiField;

		private UkupnoTip ukupnoField;

		private KamataTip kamataField;

		[XmlElement(Order = 0)]
		public PodaciOPrijaviTip PodaciOPrijavi
		{
			get
			{
				return podaciOPrijaviField;
			}
			set
			{
				podaciOPrijaviField = value;
				RaisePropertyChanged("PodaciOPrijavi");
			}
		}

		[XmlElement(Order = 1)]
		public PodaciOIsplatiocuTip PodaciOIsplatiocu
		{
			get
			{
				return podaciOIsplatiocuField;
			}
			set
			{
				podaciOIsplatiocuField = value;
				RaisePropertyChanged("PodaciOIsplatiocu");
			}
		}

		[XmlElement(Order = 2)]
		public PodaciPoreskeDeklaracijeTipDeklarisaniPrihodi DeklarisaniPrihodi
		{
			get
			{
				return deklarisaniPrihodiField;
			}
			set
			{
				deklarisaniPrihodiField = value;
				RaisePropertyChanged("DeklarisaniPrihodi");
			}
		}

		[XmlElement(Order = 3)]
		public UkupnoTip Ukupno
		{
			get
			{
				return ukupnoField;
			}
			set
			{
				ukupnoField = value;
				RaisePropertyChanged("Ukupno");
			}
		}

		[XmlElement(Order = 4)]
		public KamataTip Kamata
		{
			get
			{
				return kamataField;
			}
			set
			{
				kamataField = value;
				RaisePropertyChanged("Kamata");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if (propertyChanged != null)
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

        public string Serialize()
        {
            var settings = new XmlWriterSettings()
            {
                Encoding = Encoding.UTF8,
                Indent = true
            };

            string serializedContent;

            using (var stream = new MemoryStream())
            {
                using (var reader = new StreamReader(stream))
                {
                    using (var writer = XmlWriter.Create(stream, settings))
                    {
                        var namespaces = new XmlSerializerNamespaces();
                        namespaces.Add("tns", "http://pid.purs.gov.rs");
                        namespaces.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
                        
                        var serializer = new XmlSerializer(this.GetType());
                        serializer.Serialize(writer, this, namespaces);
                        stream.Seek(0, SeekOrigin.Begin);

                        serializedContent = reader.ReadToEnd();
                    }
                }
            }

            //Adding schema location
            using (var stream = new MemoryStream())
            {
                var document = XDocument.Parse(serializedContent);
                var attributeName = XName.Get("schemaLocation", "http://www.w3.org/2001/XMLSchema-instance");

                if (document.Root == null)
                {
                    throw new InvalidOperationException("No document root");
                }

                document.Root.Add(new XAttribute(attributeName, "http://pid.purs.gov.rs"));
                using (var xmlWriter = new XmlTextWriter(stream, Encoding.UTF8) { Formatting = Formatting.Indented, QuoteChar = '\'' })
                {
                    document.Save(xmlWriter);
                }

                var resultBytes = stream.ToArray();
                var serializedXml = Encoding.UTF8.GetString(resultBytes, 0, resultBytes.Length);

                return serializedXml.Replace("\r\n", string.Empty).Replace("\uFEFF<?xml version='1.0' encoding='utf-8'?>", string.Empty);
            }
        }
    }
}
