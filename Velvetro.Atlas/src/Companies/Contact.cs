/*
 * A company's contact data, stored in the company's own row: e-mail, telephone and web site.
 * Setters notify only on real changes; Clone and Equals cover all three values.
 */
using Velvetro.Framework.Domain;

namespace Velvetro.Atlas.Companies;

public class Contact : BindableBase<Contact>
{
    private string email;
    private string telephone;
    private string website;

    public string Email
    {
        get => email;
        set
        {
            if (email == value) return;
            email = value;
            OnPropertyChanged(nameof(Email));
        }
    }

    public string Telephone
    {
        get => telephone;
        set
        {
            if (telephone == value) return;
            telephone = value;
            OnPropertyChanged(nameof(Telephone));
        }
    }

    public string Website
    {
        get => website;
        set
        {
            if (website == value) return;
            website = value;
            OnPropertyChanged(nameof(Website));
        }
    }

    public override object Clone()
    {
        return new Contact
        {
            Email = Email,
            Telephone = Telephone,
            Website = Website
        };
    }

    public override bool Equals(Contact other)
    {
        return other != null &&
               Email == other.Email &&
               Telephone == other.Telephone &&
               Website == other.Website;
    }
}
