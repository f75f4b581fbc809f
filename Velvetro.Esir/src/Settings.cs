/*
 * Per-business-unit terminal settings: fiscal-processor host and name, API credentials, printers,
 * paper width, locale, theme, receipt messages and logos. The constructor seeds locale, paper
 * width and theme through the setters, so a new or cloned instance starts from those defaults
 * until they are overwritten. Setters follow the same change-guard pattern, Clone copies every
 * property before calling Apply, and Equals adds a comparison of all eighteen properties to
 * BaseEqual.
 */
namespace Velvetro.Esir
{
   using System;
   using System.ComponentModel.DataAnnotations;
   using Velvetro.Framework.Domain.Partitions;
   using Velvetro.Framework.Enums;
   using Velvetro.Framework.Validation;
    using Velvetro.Esir.Enums;

    public class Settings : PartitionedEntity<Settings>
   {
      private string apiKey = null;
      private string apiSecret = null;
      private Guid businessUnitId;
      private PredefinedLocale locale;
      private string messageBottom;
      private string messageTop;
      private PredefinedPaperWidth paperWidth;
      private string pfrHost;
      private string pfrName;
      private bool pfrTestMode;
      private string printerA4;
      private string printerPOS;
      private string publicKey = null;
      private bool restrictedPaymentTypes;
      private bool syncOptOut;
      private PredefinedTheme theme;

      /// <summary>
      /// Logo bytes are held by reference; no copy is made on set or on clone.
      /// </summary>
      private byte[] logoTop;
      private byte[] logoBottom;

      /// <summary>
      /// Because Clone starts with new Settings(), these defaults are set first and then replaced
      /// by the copied values.
      /// </summary>
      public Settings()
      {
         Locale = PredefinedLocale.SERBIAN_LATIN;
         PaperWidth = PredefinedPaperWidth.WIDE_80MM;
         Theme = PredefinedTheme.SYSTEM;
      }


      public string ApiKey
      {
         get => apiKey;
         set
         {
            if (apiKey == value) return;
            apiKey = value;
            OnPropertyChanged();
         }
      }

      public string ApiSecret
      {
         get => apiSecret;
         set
         {
            if (apiSecret == value) return;
            apiSecret = value;
            OnPropertyChanged();
         }
      }

      [IsPositive]
      public Guid BusinessUnitId
      {
         get => businessUnitId;
         set
         {
            if (businessUnitId == value) return;
            businessUnitId = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// IsPositive on an enum, like Locale and PaperWidth; the constructor gives each of these a
      /// starting value.
      /// </summary>
      [IsPositive]
      public PredefinedTheme Theme
      {
         get => theme;
         set
         {
            if (theme == value) return;
            theme = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// PfrHost and PfrName are free-form strings with no validation attribute; an unset value
      /// stays null.
      /// </summary>
      public string PfrHost
      {
         get => pfrHost;
         set
         {
            if (pfrHost == value) return;
            pfrHost = value;
            OnPropertyChanged();
         }
      }

      public string PfrName
      {
         get => pfrName;
         set
         {
            if (pfrName == value) return;
            pfrName = value;
            OnPropertyChanged();
         }
      }

      [IsPositive]
      public PredefinedLocale Locale
      {
         get => locale;
         set
         {
            if (locale == value) return;
            locale = value;
            OnPropertyChanged();
         }
      }

      [IsPositive]
      public PredefinedPaperWidth PaperWidth
      {
         get => paperWidth;
         set
         {
            if (paperWidth == value) return;
            paperWidth = value;
            OnPropertyChanged();
         }
      }

      public string PrinterA4
      {
         get => printerA4;
         set
         {
            if (printerA4 == value) return;
            printerA4 = value;
            OnPropertyChanged();
         }
      }

      public string PrinterPOS
      {
         get => printerPOS;
         set
         {
            if (printerPOS == value) return;
            printerPOS = value;
            OnPropertyChanged();
         }
      }

      public bool RestrictedPaymentTypes
      {
         get => restrictedPaymentTypes;
         set
         {
            if (restrictedPaymentTypes == value) return;
            restrictedPaymentTypes = value;
            OnPropertyChanged();
         }
      }

      public bool PfrTestMode
      {
         get => pfrTestMode;
         set
         {
            if (pfrTestMode == value) return;
            pfrTestMode = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// The only required string here: null or empty fails validation, while ApiKey and ApiSecret
      /// carry no attribute.
      /// </summary>
      [Required(AllowEmptyStrings = false)]
      public string PublicKey
      {
         get => publicKey;
         set
         {
            if (publicKey == value) return;
            publicKey = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// SyncOptOut and PfrTestMode start as false on a new instance, since the constructor leaves
      /// them untouched.
      /// </summary>
      public bool SyncOptOut
      {
         get => syncOptOut;
         set
         {
            if (syncOptOut == value) return;
            syncOptOut = value;
            OnPropertyChanged();
         }
      }

      public byte[] LogoTop
      {
         get => logoTop;
         set
         {
            // Array == compares references. Assigning a new array with identical bytes still
            // stores it and raises a notification, while changing bytes inside the existing array
            // raises nothing.
            if (logoTop == value) return;
            logoTop = value;
            OnPropertyChanged();
         }
      }

      public string MessageTop
      {
         get => messageTop;
         set
         {
            if (messageTop == value) return;
            messageTop = value;
            OnPropertyChanged();
         }
      }

      public string MessageBottom
      {
         get => messageBottom;
         set
         {
            if (messageBottom == value) return;
            messageBottom = value;
            OnPropertyChanged();
         }
      }

      public byte[] LogoBottom
      {
         get => logoBottom;
         set
         {
            if (logoBottom == value) return;
            logoBottom = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// LogoTop and LogoBottom are copied as references, so the clone and the source share the
      /// same byte arrays; changing bytes in one shows up in the other.
      /// </summary>
      public override object Clone()
      {
         return new Settings
            {
               ApiKey = ApiKey,
               ApiSecret = ApiSecret,
               BusinessUnitId = BusinessUnitId,
               Locale = Locale,
               LogoBottom = LogoBottom,
               LogoTop = LogoTop,
               MessageBottom = MessageBottom,
               MessageTop = MessageTop,
               PaperWidth = PaperWidth,
               PfrHost = PfrHost,
               PfrName = PfrName,
               PfrTestMode = PfrTestMode,
               PrinterA4 = PrinterA4,
               PrinterPOS = PrinterPOS,
               PublicKey = PublicKey,
               RestrictedPaymentTypes = RestrictedPaymentTypes,
               SyncOptOut = SyncOptOut,
               Theme = Theme
            }.Apply(this);
      }

      /// <summary>
      /// Logos compare by reference: two settings whose logos hold identical bytes in different
      /// arrays are unequal, whereas a clone equals its source on these fields.
      /// </summary>
      public override bool Equals(Settings other)
      {
         return other != null && BaseEqual(other) && ApiKey == other.ApiKey &&
                ApiSecret == other.ApiSecret && BusinessUnitId == other.BusinessUnitId &&
                Locale == other.Locale && LogoBottom == other.LogoBottom &&
                LogoTop == other.LogoTop && MessageBottom == other.MessageBottom &&
                MessageTop == other.MessageTop && PaperWidth == other.PaperWidth && PfrHost == other.PfrHost &&
                PfrName == other.PfrName && PfrTestMode == other.PfrTestMode && PrinterA4 == other.PrinterA4 &&
                PrinterPOS == other.PrinterPOS && PublicKey == other.PublicKey &&
                RestrictedPaymentTypes == other.RestrictedPaymentTypes && SyncOptOut == other.SyncOptOut &&
                Theme == other.Theme;
      }
   }
}
