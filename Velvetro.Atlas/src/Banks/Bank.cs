/*
 * Holds a bank's code, name and city as a bindable object that notifies only on real changes;
 * Clone copies the three strings and Equals compares all of them.
 */
using Velvetro.Framework.Domain;

namespace Velvetro.Atlas.Banks;

public class Bank : BindableBase<Bank>
{
    private string city = null;
    private string code = null;
    private string name = null;

    public string Code
    {
        get => code;
        set
        {
            if (code == value) return;
            code = value;
            OnPropertyChanged(nameof(Code));
        }
    }


    public string Name
    {
        get => name;
        set
        {
            if (name == value) return;
            name = value;
            OnPropertyChanged(nameof(Name));
        }
    }


    public string City
    {
        get => city;
        set
        {
            if (city == value) return;
            city = value;
            OnPropertyChanged(nameof(City));
        }
    }
    /// <summary>
    /// Returns a new Bank with the same three values; unlike the Entity-derived classes there is no
    /// Apply step, since Bank derives from BindableBase.
    /// </summary>
    public override object Clone()
    {
        return new Bank
        {
            Code = Code,
            Name = Name,
            City = City
        };
    }

    public override bool Equals(Bank other)
    {
        return other != null &&
            other.Code == Code &&
            other.City == City &&
            other.Name == Name;
    }
}
