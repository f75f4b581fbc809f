/*
 * Holds one product tax line for binding: display text, a decimal value, the predefined tax id and
 * a Tax object. Each setter stores its value and raises PropertyChanged so bound views refresh;
 * Text, Value and TaxId skip the event when nothing changed.
 */
namespace Velvetro.Selmero.POS.ViewModels.Products;

using Velvetro.Mercury.Enums;
using Velvetro.Selmero.POS.Domain;

/// <summary>
///     Product tax bindable ViewModel.
/// </summary>
public class ProductTax : BindableObject
{
    private Tax esirTax;
    private string text;
    private decimal value;
    private PredefinedProductTax taxId;

    /// <summary>
    ///     Gets or sets the text of the tax.
    /// </summary>
    public string Text
    {
        get => text;
        set
        {
            if (text == value)
            {
                return;
            }

            text = value;
            OnPropertyChanged(nameof(Text));
        }
    }

    /// <summary>
    ///     Gets or sets the ESIR's Tax object.
    /// </summary>
    public Tax EsirTax
    {
        get => esirTax;
        set
        {
            // There is no equality check here, so assigning the same Tax object again still raises
            // PropertyChanged.
            esirTax = value;
            OnPropertyChanged(nameof(EsirTax));
        }
    }

    /// <summary>
    ///     Gets or sets the Value of the tax
    /// </summary>
    public decimal Value
    {
        get => value;
        set
        {
            // Inside the setter, value is the incoming argument, so the field has to be reached as
            // this.value.
            if (this.value == value)
            {
                return;
            }

            this.value = value;
            OnPropertyChanged(nameof(Value));
        }
    }

    /// <summary>
    ///     Gets or sets the Id of the predefined tax.
    /// </summary>
    public PredefinedProductTax TaxId
    {
        get => taxId;
        set
        {
            if (taxId == value)
            {
                return;
            }

            taxId = value;
            OnPropertyChanged(nameof(TaxId));
        }
    }
}
