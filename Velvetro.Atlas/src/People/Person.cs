/*
 * Holds a natural person's identity, contact and bank details, validated by data annotations with
 * per-field error messages. Setters call OnPropertyChanged only when a value changes.
 * ToTenantPrincipalInfo converts the person into a BusinessEntityPrincipalInfo, taking its name
 * from GetFullName. Clone and Equals treat all ten properties as the person's value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Velvetro.Framework.Domain;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Validation;

namespace Velvetro.Atlas.People;

public class Person : Entity<Person>
{
    private string accountNumber;
    private string address;
    private string email;
    private string familyName;

    private string firstName;

    private string identificationNumber;

    private PredefinedIdentityType identityTypeId;

    private Guid? locationId;

    private string telephone;

    private DateTime? verifiedAt;

    /// <summary>
    /// StringLength limits only the maximum length and lets null pass, so Address and AccountNumber
    /// may stay unset.
    /// </summary>
    [StringLength(200)]
    public string Address
    {
        get => address;
        set
        {
            if (address == value) return;
            address = value;
            OnPropertyChanged();
        }
    }

    [Required(ErrorMessage = "Morate uneti ime radnika")]
    [StringLength(100)]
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

    [Required(ErrorMessage = "Morate uneti prezime radnika")]
    [StringLength(100)]
    public string FamilyName
    {
        get => familyName;
        set
        {
            if (familyName == value) return;
            familyName = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Unlike FirstName and FamilyName, this Required sets AllowEmptyStrings false explicitly; that
    /// is also the default, so all three reject empty or whitespace-only text in the same way.
    /// </summary>
    [Required(AllowEmptyStrings = false, ErrorMessage = "Morate uneti identifikacioni broj zaposlenog")]
    public string IdentificationNumber
    {
        get => identificationNumber;
        set
        {
            if (identificationNumber == value) return;
            identificationNumber = value;
            OnPropertyChanged();
        }
    }

    [IsPositive(ErrorMessage = "Morate odabrati tip identitifikacionog broja lica")]
    public PredefinedIdentityType IdentityTypeId
    {
        get => identityTypeId;
        set
        {
            if (identityTypeId == value) return;
            identityTypeId = value;
            OnPropertyChanged();
        }
    }

    public Guid? LocationId
    {
        get => locationId;
        set
        {
            if (locationId == value) return;
            locationId = value;
            OnPropertyChanged();
        }
    }

    [StringLength(50)]
    public string AccountNumber
    {
        get => accountNumber;
        set
        {
            if (accountNumber == value) return;
            accountNumber = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// DataType only describes the field for display; the check itself comes from EmailAddress,
    /// which lets null pass.
    /// </summary>
    [DataType(DataType.EmailAddress)]
    [EmailAddress]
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

    /// <summary>
    /// Telephone has only the DataType hint, so no format is checked.
    /// </summary>
    [DataType(DataType.PhoneNumber)]
    public string Telephone
    {
        get => telephone;
        set
        {
            if (telephone == value) return;
            telephone = value;
            OnPropertyChanged();
        }
    }

    public DateTime? VerifiedAt
    {
        get => verifiedAt;
        set
        {
            if (verifiedAt == value) return;
            verifiedAt = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The one identification number fills both NationalIdentifier and TaxIdentifier, the industry
    /// fields get fixed placeholder values and Type is always NATURAL_PERSON_AS_CLIENT. Id,
    /// Address, Email, Telephone and LocationId are copied straight across.
    /// </summary>
    public BusinessEntityPrincipalInfo ToTenantPrincipalInfo()
    {
        var tenantPrincipalInfo = new BusinessEntityPrincipalInfo
        {
            Address = Address,
            BankAccounts = new List<BankAccount>(),
            Email = Email,
            Id = Id,
            IndustryCode = "N/A",
            IndustryDescription = "",
            LocationId = LocationId,
            Name = GetFullName(),
            NationalIdentifier = IdentificationNumber,
            TaxIdentifier = IdentificationNumber,
            Telephone = Telephone,
            Type = PredefinedCompanyType.PERSON_5
        };

        // A bank account is added only when AccountNumber has visible characters, so a null, empty
        // or blank number leaves BankAccounts as an empty list rather than null. The account is
        // marked domestic and keeps the default Status.
        if (!string.IsNullOrWhiteSpace(AccountNumber))
            tenantPrincipalInfo.BankAccounts.Add(new BankAccount
            {
                Number = AccountNumber,
                IsDomesticAccount = true,
                Status = default
            });

        return tenantPrincipalInfo;
    }

    /// <summary>
    /// Joins the two names with one space; string concatenation treats null as empty, so FirstName
    /// "X" with a null FamilyName gives "X " with a trailing space.
    /// </summary>
    public string GetFullName()
    {
        return FirstName + " " + FamilyName;
    }

    /// <summary>
    /// Copies all ten properties through the setters, then passes the copy to Apply with this
    /// instance.
    /// </summary>
    public override object Clone()
    {
        return new Person
        {
            AccountNumber = AccountNumber,
            Address = Address,
            Email = Email,
            FirstName = FirstName,
            FamilyName = FamilyName,
            IdentificationNumber = IdentificationNumber,
            IdentityTypeId = IdentityTypeId,
            LocationId = LocationId,
            Telephone = Telephone,
            VerifiedAt = VerifiedAt
        }.Apply(this);
    }

    /// <summary>
    /// Nullable LocationId and VerifiedAt are compared with lifted ==, so two nulls match and a
    /// null never equals a set value.
    /// </summary>
    public override bool Equals(Person other)
    {
        return other != null && BaseEqual(other) &&
               AccountNumber == other.AccountNumber &&
               Address == other.Address &&
               Email == other.Email &&
               FirstName == other.FirstName &&
               FamilyName == other.FamilyName &&
               IdentificationNumber == other.IdentificationNumber &&
               IdentityTypeId == other.IdentityTypeId &&
               LocationId == other.LocationId &&
               Telephone == other.Telephone &&
               VerifiedAt == other.VerifiedAt;
    }
}
