/*
 * Holds a cashier's name and code as a bindable pair; each setter ignores an unchanged value and
 * otherwise raises a change notification, so writing the same string again sends nothing to bound
 * fields.
 */
namespace Velvetro.Selmero.POS.ViewModels.Settings;

/// <summary>
/// Represents cashier data.
/// </summary>
public class CashierInfo : BindableObject
{
    private string code;

    private string name;

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    public string Name
    {
        get => this.name;

        set
        {
            if (this.name == value)
            {
                return;
            }

            this.name = value;
            this.OnPropertyChanged(nameof(this.Name));
        }
    }

    /// <summary>
    /// Gets or sets the code.
    /// </summary>
    public string Code
    {
        get => this.code;

        set
        {
            if (this.code == value)
            {
                return;
            }

            this.code = value;
            this.OnPropertyChanged(nameof(this.Code));
        }
    }
}
