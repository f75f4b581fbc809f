/*
 * Holds a registry entry for a public-sector party: tax, national, Jbbk and Trezor identifiers,
 * name, address, emails, location text and a PredefinedKjbCompanyType. No field carries a
 * validation attribute, and setters call OnPropertyChanged only on change. ShouldReportToCrf
 * decides from Type alone, and Clone and Equals cover all nine properties.
 */
using Velvetro.Framework.Domain;

namespace Velvetro.Atlas.External;

public class KjbData : Entity<KjbData>
{
    private string address;

    private string emails;
    private string jbbkIdentifier;
    private string location;
    private string name;
    private string nationalIdentifier;

    private string taxIdentifier;

    private string trezorIdentifier;

    private PredefinedKjbCompanyType type;

    public string TaxIdentifier
    {
        get => taxIdentifier;
        set
        {
            if (taxIdentifier == value) return;
            taxIdentifier = value;
            OnPropertyChanged();
        }
    }

    public string NationalIdentifier
    {
        get => nationalIdentifier;
        set
        {
            if (nationalIdentifier == value) return;
            nationalIdentifier = value;
            OnPropertyChanged();
        }
    }

    public string JbbkIdentifier
    {
        get => jbbkIdentifier;
        set
        {
            if (jbbkIdentifier == value) return;
            jbbkIdentifier = value;
            OnPropertyChanged();
        }
    }

    public string Name
    {
        get => name;
        set
        {
            if (name == value) return;
            name = value;
            OnPropertyChanged();
        }
    }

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

    /// <summary>
    /// Emails is a single string, not a collection; the code applies no format or separator rule to
    /// it.
    /// </summary>
    public string Emails
    {
        get => emails;
        set
        {
            if (emails == value) return;
            emails = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Holds plain text rather than an identifier of a Location record.
    /// </summary>
    public string Location
    {
        get => location;
        set
        {
            if (location == value) return;
            location = value;
            OnPropertyChanged();
        }
    }

    public string TrezorIdentifier
    {
        get => trezorIdentifier;
        set
        {
            if (trezorIdentifier == value) return;
            trezorIdentifier = value;
            OnPropertyChanged();
        }
    }

    public PredefinedKjbCompanyType Type
    {
        get => type;
        set
        {
            if (type == value) return;
            type = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Returns true for every Type except OTHER_CONSUMERS_OF_PUBLIC_FUNDS_7 and
    /// NON_BUDGET_COMPANIES_8, including the enum's default value when Type was never set. So an
    /// entry of type 8 gives false, and an entry of any other type gives true.
    /// </summary>
    public bool ShouldReportToCrf()
    {
        return Type != PredefinedKjbCompanyType.OTHER_CONSUMERS_OF_PUBLIC_FUNDS_7 &&
               Type != PredefinedKjbCompanyType.NON_BUDGET_COMPANIES_8;
    }

    /// <summary>
    /// Copies all nine properties through the setters, then passes the copy to Apply with this
    /// instance.
    /// </summary>
    public override object Clone()
    {
        return new KjbData()
        {
            Address = Address,
            Emails = Emails,
            JbbkIdentifier = JbbkIdentifier,
            Location = Location,
            Name = Name,
            NationalIdentifier = NationalIdentifier,
            TaxIdentifier = TaxIdentifier,
            TrezorIdentifier = TrezorIdentifier,
            Type = Type
        }.Apply(this);
    }

    /// <summary>
    /// Compares all nine properties with ordinal, case-sensitive string equality, alongside
    /// BaseEqual.
    /// </summary>
    public override bool Equals(KjbData other)
    {
        return other != null &&
               BaseEqual(other) &&
               Address == other.Address &&
               Emails == other.Emails &&
               JbbkIdentifier == other.JbbkIdentifier &&
               Location == other.Location &&
               Name == other.Name &&
               NationalIdentifier == other.NationalIdentifier &&
               TaxIdentifier == other.TaxIdentifier &&
               TrezorIdentifier == other.TrezorIdentifier &&
               Type == other.Type;
    }
}
