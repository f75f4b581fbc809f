/*
 * Holds a company's identifiers, names, industry, type, status and dates, plus an address, a
 * contact and a list of bank accounts. Each property raises a change notification through
 * OnPropertyChanged only when its value actually changes. Bank accounts are kept as a list in
 * memory but are carried for storage as JSON text: BankAccountsJson serializes the list on every
 * read and replaces it on every write. Equals and Clone cover every field; bank accounts are
 * compared and copied through that JSON text, and the address and contact use their own Equals and
 * Clone. ToTenantPrincipalInfo flattens the company into a BusinessEntityPrincipalInfo.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using Velvetro.Framework.Domain;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Validation;

namespace Velvetro.Atlas.Companies;

public class Company : Entity<Company>
{
    /// <summary>
    /// Address and contact start as empty instances so that a new company can be read through
    /// Address and Contact without a null check; ToTenantPrincipalInfo, Equals and Clone all
    /// dereference them.
    /// </summary>
    private Address address = new();
    private IList<BankAccount> bankAccounts = new List<BankAccount>();
    private Contact contact = new();
    private DateTime? aprVerified;
    private string budgetCompanyNumber;
    private DateTime? foundingDate;
    private string industryCode;
    private string industryDescription;
    private string longName;
    private string nationalIdentifier = null;
    private string shortName = null;
    /// <summary>
    /// Status starts at the enum's zero value, which for PredefinedCompanyStatus is UNDEFINED.
    /// </summary>
    private PredefinedCompanyStatus status;
    private string taxIdentifier = null;
    private PredefinedCompanyType type;

    [Required]
    public Contact Contact
    {
        get => contact;
        set
        {
            // Assigning a value equal under == returns early, so no notification is raised; every
            // setter below follows this pattern except BankAccounts.
            if (contact == value) return;
            contact = value;
            OnPropertyChanged(nameof(Contact));
        }
    }

    /// <summary>
    /// RegularExpressionAttribute must match the whole string, so only 9 to 13 digits pass:
    /// "123456789" is valid, while "12345678" and "12345678A" are not; the length limit repeats the
    /// same range.
    /// </summary>
    [RegularExpression(@"\d{9,13}")]
    [StringLength(maximumLength: 13, MinimumLength = 9)]
    [Required(AllowEmptyStrings = false)]
    public string TaxIdentifier
    {
        get => taxIdentifier;
        set
        {
            if (taxIdentifier == value) return;
            taxIdentifier = value;
            OnPropertyChanged(nameof(TaxIdentifier));
        }
    }

    /// <summary>
    /// Same rule with 7 to 13 digits; like TaxIdentifier it is required and may not be empty.
    /// </summary>
    [RegularExpression(@"\d{7,13}")]
    [StringLength(maximumLength: 13, MinimumLength = 7)]
    [Required(AllowEmptyStrings = false)]
    public string NationalIdentifier
    {
        get => nationalIdentifier;
        set
        {
            if (nationalIdentifier == value) return;
            nationalIdentifier = value;
            OnPropertyChanged(nameof(NationalIdentifier));
        }
    }

    /// <summary>
    /// Optional, because there is no Required attribute and the regex and length checks accept
    /// null; when set it must be exactly five digits, e.g. "01234".
    /// </summary>
    [RegularExpression(@"\d{5}")]
    [StringLength(5)]
    public string BudgetCompanyNumber
    {
        get => budgetCompanyNumber;
        set
        {
            if (budgetCompanyNumber == value) return;
            budgetCompanyNumber = value;
            OnPropertyChanged(nameof(BudgetCompanyNumber));
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string ShortName
    {
        get => shortName;
        set
        {
            if (shortName == value) return;
            shortName = value;
            OnPropertyChanged(nameof(ShortName));
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string LongName
    {
        get => longName;
        set
        {
            if (longName == value) return;
            longName = value;
            OnPropertyChanged(nameof(LongName));
        }
    }

    /// <summary>
    /// Optional code of three or four digits: "123" and "1234" pass, and "12" fails the regex.
    /// </summary>
    [StringLength(4)]
    [RegularExpression(@"\d{3,4}")]
    public string IndustryCode
    {
        get => industryCode;
        set
        {
            if (industryCode == value) return;
            industryCode = value;
            OnPropertyChanged(nameof(IndustryCode));
        }
    }

    public string IndustryDescription
    {
        get => industryDescription;
        set
        {
            if (industryDescription == value) return;
            industryDescription = value;
            OnPropertyChanged(nameof(IndustryDescription));
        }
    }

    [IsPositive]
    public PredefinedCompanyType Type
    {
        get => type;
        set
        {
            if (type == value) return;
            type = value;
            OnPropertyChanged(nameof(Type));
        }
    }

    [IsPositive]
    public PredefinedCompanyStatus Status
    {
        get => status;
        set
        {
            if (status == value) return;
            status = value;
            OnPropertyChanged(nameof(Status));
        }
    }

    public DateTime? FoundingDate
    {
        get => foundingDate;
        set
        {
            if (foundingDate == value) return;
            foundingDate = value;
            OnPropertyChanged(nameof(FoundingDate));
        }
    }

    [Required]
    public Address Address
    {
        get => address;
        set
        {
            if (address == value) return;
            address = value;
            OnPropertyChanged(nameof(Address));
        }
    }

    /// <summary>
    /// Excluded from database mapping, so persistence goes through BankAccountsJson. The setter has
    /// no equality check, so every assignment raises a notification, including each write to
    /// BankAccountsJson.
    /// </summary>
    [NotMapped]
    public IList<BankAccount> BankAccounts
    {
        get => bankAccounts;
        set
        {
            bankAccounts = value;
            OnPropertyChanged(nameof(BankAccounts));
        }
    }

    /// <summary>
    /// Hidden from the company's JSON output, which carries BankAccounts directly. Required is
    /// always met, because even an empty list serializes to "[]".
    /// </summary>
    [Required(AllowEmptyStrings = false)]
    [JsonIgnore]
    public string BankAccountsJson
    {
        // Computed on every read, so the text always reflects the current list contents rather
        // than a cached copy.
        get => JsonConvert.SerializeObject(BankAccounts, Formatting.None);
        set
        {
            // Null or empty text and JSON null all leave an empty list rather than null, so "[]"
            // and "null" both give zero accounts. Malformed text throws from JsonConvert before
            // any assignment, which leaves the current list in place.
            if (!string.IsNullOrEmpty(value))
                BankAccounts = JsonConvert.DeserializeObject<IList<BankAccount>>(value) ?? new List<BankAccount>();
            else
                BankAccounts = new List<BankAccount>();

            // Raised after the BankAccounts setter has already notified, so each write produces
            // two notifications.
            OnPropertyChanged(nameof(BankAccountsJson));
        }
    }

    public DateTime? AprVerified
    {
        get => aprVerified;
        set
        {
            if (aprVerified == value) return;
            aprVerified = value;
            OnPropertyChanged(nameof(AprVerified));
        }
    }

    /// <summary>
    /// Name takes ShortName rather than LongName. The address is flattened to one string by
    /// GetFullAddress, and its LocationId is carried separately. Status, LongName, FoundingDate and
    /// AprVerified are not carried over.
    /// </summary>
    public BusinessEntityPrincipalInfo ToTenantPrincipalInfo()
    {
        return new BusinessEntityPrincipalInfo
        {
            Address = Address.GetFullAddress(),
            BankAccounts = BankAccounts.Clone(),
            BudgetCompanyNumber = BudgetCompanyNumber,
            Email = Contact.Email,
            Id = Id,
            IndustryCode = IndustryCode,
            IndustryDescription = IndustryDescription,
            LocationId = Address.LocationId,
            Name = ShortName,
            NationalIdentifier = NationalIdentifier,
            TaxIdentifier = TaxIdentifier,
            Telephone = Contact.Telephone,
            Type = Type
        };
    }

    /// <summary>
    /// Bank accounts are compared through their JSON text, so the same accounts in a different
    /// order are unequal. Address and Contact use their own Equals and must be non-null on this
    /// instance.
    /// </summary>
    public override bool Equals(Company other)
    {
        return other != null &&
               base.BaseEqual(other) &&
               AprVerified == other.AprVerified &&
               BudgetCompanyNumber == other.BudgetCompanyNumber &&
               FoundingDate == other.FoundingDate &&
               IndustryCode == other.IndustryCode &&
               IndustryDescription == other.IndustryDescription &&
               LongName == other.LongName &&
               NationalIdentifier == other.NationalIdentifier &&
               ShortName == other.ShortName &&
               Status == other.Status &&
               TaxIdentifier == other.TaxIdentifier &&
               Type == other.Type &&
               BankAccountsJson == other.BankAccountsJson &&
               Address.Equals(other.Address) &&
               Contact.Equals(other.Contact);
    }

    /// <summary>
    /// Bank accounts are copied by assigning the JSON text, which deserializes into a new list of
    /// new BankAccount objects; Address and Contact go through their own Clone. Apply(this) runs on
    /// the new instance after all properties are set.
    /// </summary>
    public override object Clone()
    {
        return new Company
        {
            AprVerified = AprVerified,
            BudgetCompanyNumber = BudgetCompanyNumber,
            FoundingDate = FoundingDate,
            IndustryCode = IndustryCode,
            IndustryDescription = IndustryDescription,
            LongName = LongName,
            NationalIdentifier = NationalIdentifier,
            ShortName = ShortName,
            Status = Status,
            TaxIdentifier = TaxIdentifier,
            Type = Type,
            BankAccountsJson = BankAccountsJson,
            Address = (Address) Address.Clone(),
            Contact = (Contact) Contact.Clone()
        }.Apply(this);
    }
}
