/*
 * A company's address, stored in the company's own row: the street line and the id of its
 * location. Setters notify only on real changes; Clone and Equals cover both values.
 */
using Velvetro.Framework.Domain;

namespace Velvetro.Atlas.Companies;

public class Address : BindableBase<Address>
{
    private string addressLine1;
    private Guid locationId;

    public string AddressLine1
    {
        get => addressLine1;
        set
        {
            if (addressLine1 == value) return;
            addressLine1 = value;
            OnPropertyChanged(nameof(AddressLine1));
        }
    }

    public Guid LocationId
    {
        get => locationId;
        set
        {
            if (locationId == value) return;
            locationId = value;
            OnPropertyChanged(nameof(LocationId));
        }
    }

    /// <summary>
    /// The address holds only the street line besides the location id, so that line is the full
    /// address.
    /// </summary>
    public string GetFullAddress()
    {
        return AddressLine1;
    }

    public override object Clone()
    {
        return new Address
        {
            AddressLine1 = AddressLine1,
            LocationId = LocationId
        };
    }

    public override bool Equals(Address other)
    {
        return other != null &&
               AddressLine1 == other.AddressLine1 &&
               LocationId == other.LocationId;
    }
}
