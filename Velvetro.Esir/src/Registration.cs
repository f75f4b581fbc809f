/*
 * Tenant registration entity holding the company, contact person and confirmation details. Every
 * setter writes its field and raises OnPropertyChanged only when the value changes. Clone copies
 * all thirteen properties onto a new instance before calling Apply with the source. Equals
 * requires BaseEqual plus equality of every one of those properties, so adding a property means
 * updating the field, Clone and Equals together.
 */
namespace Velvetro.Esir
{
   using System;
   using System.ComponentModel.DataAnnotations;
   using Velvetro.Framework.Domain;
   using Velvetro.Framework.Validation;
   using Newtonsoft.Json;

   public class Registration : Entity<Registration>
   {
      private Guid companyId;
      private string companyIdentifier = null;
      /// <summary>
      /// Kept out of JSON by the property's JsonIgnore, yet still copied by Clone and compared by
      /// Equals.
      /// </summary>
      private string confirmationCode = null;
      private DateTime? dateConfirmed;
      private string email = null;
      private string firstName = null;
      private string? ipAddress;
      private string lastName = null;
      private string lpfrCompanyIdentifier;
      private string sessionId = null;
      private Guid tenantId;
      private bool vatCompany;

      /// <summary>
      /// Starts at zero on a new instance; nothing in this class increments it, so callers set it
      /// through the property.
      /// </summary>
      private int verificationCounter;

      [IsPositive]
      public Guid CompanyId
      {
         get => companyId;
         set
         {
            if (companyId == value) return;
            companyId = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// With AllowEmptyStrings false, both null and the empty string fail validation.
      /// </summary>
      [Required(AllowEmptyStrings = false)]
      public string CompanyIdentifier
      {
         get => companyIdentifier;
         set
         {
            if (companyIdentifier == value) return;
            companyIdentifier = value;
            OnPropertyChanged();
         }
      }

      public bool VatCompany
      {
         get => vatCompany;
         set
         {
            if (vatCompany == value) return;
            vatCompany = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// Required rejects null or empty while EmailAddress checks the format, so both must pass.
      /// </summary>
      [EmailAddress]
      [Required(AllowEmptyStrings = false)]
      public string Email
      {
         get => email;
         set
         {
            if (email == value) return;
            email = value;
            OnPropertyChanged();
         }
      }

      [Required(AllowEmptyStrings = false)]
      public string FirstName
      {
         get => firstName;
         set
         {
            if (firstName == value) return;
            firstName = value;
            OnPropertyChanged();
         }
      }

      [Required(AllowEmptyStrings = false)]
      public string LastName
      {
         get => lastName;
         set
         {
            if (lastName == value) return;
            lastName = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// Newtonsoft skips this property both when serializing and when deserializing, so a JSON
      /// body can never set the code.
      /// </summary>
      [JsonIgnore]
      public string ConfirmationCode
      {
         get => confirmationCode;
         set
         {
            if (confirmationCode == value) return;
            confirmationCode = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// Nullable. DateTime equality compares ticks only, so two values with different Kind but the
      /// same ticks count as unchanged here and as equal in Equals.
      /// </summary>
      public DateTime? DateConfirmed
      {
         get => dateConfirmed;
         set
         {
            if (dateConfirmed == value) return;
            dateConfirmed = value;
            OnPropertyChanged();
         }
      }

      [IsPositive]
      public Guid TenantId
      {
         get => tenantId;
         set
         {
            if (tenantId == value) return;
            tenantId = value;
            OnPropertyChanged();
         }
      }

      public string IpAddress
      {
         get => ipAddress;
         set
         {
            if (ipAddress == value) return;
            ipAddress = value;
            OnPropertyChanged();
         }
      }

      public string SessionId
      {
         get => sessionId;
         set
         {
            if (sessionId == value) return;
            sessionId = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// Plain int with no validation attribute, unlike the Guid and string properties above.
      /// </summary>
      public int VerificationCounter
      {
         get => verificationCounter;
         set
         {
            if (verificationCounter == value) return;
            verificationCounter = value;
            OnPropertyChanged();
         }
      }

      public string LpfrCompanyIdentifier
      {
         get => lpfrCompanyIdentifier;
         set
         {
            if (lpfrCompanyIdentifier == value) return;
            lpfrCompanyIdentifier = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// The initialiser copy goes through the setters, so each value that differs from the field
      /// default raises a change notification on the new object before Apply runs.
      /// </summary>
      public override object Clone()
      {
         return new Registration
            {
               CompanyId = CompanyId,
               CompanyIdentifier = CompanyIdentifier,
               ConfirmationCode = ConfirmationCode,
               DateConfirmed = DateConfirmed,
               Email = Email,
               FirstName = FirstName,
               IpAddress = IpAddress,
               LastName = LastName,
               LpfrCompanyIdentifier = LpfrCompanyIdentifier,
               SessionId = SessionId,
               TenantId = TenantId,
               VatCompany = VatCompany,
               VerificationCounter = VerificationCounter
            }.Apply(this);
      }

      /// <summary>
      /// String properties compare ordinally and case-sensitively, so the same email in a different
      /// case makes two registrations unequal.
      /// </summary>
      public override bool Equals(Registration other)
      {
         return other != null && BaseEqual(other) && CompanyId == other.CompanyId &&
                CompanyIdentifier == other.CompanyIdentifier && ConfirmationCode == other.ConfirmationCode &&
                DateConfirmed == other.DateConfirmed && Email == other.Email && FirstName == other.FirstName &&
                IpAddress == other.IpAddress && LastName == other.LastName &&
                LpfrCompanyIdentifier == other.LpfrCompanyIdentifier &&
                SessionId == other.SessionId && TenantId == other.TenantId && VatCompany == other.VatCompany &&
                VerificationCounter == other.VerificationCounter;
      }
   }
}
