/*
 * One tax line of a signed invoice, with its category, rate, label and computed amount, stored as
 * an entity and listed in InvoiceResponse.TaxItems. Clone copies the five values, and Equals
 * compares them along with the base entity fields.
 */
using Newtonsoft.Json;

using Velvetro.Framework.Domain;
using Velvetro.Framework.Validation;

namespace Velvetro.Esir.Invoices;

public class InvoiceTaxItem : Entity<InvoiceTaxItem>
{
    private string categoryName = null;
    /// <summary>
    ///     Tax category name
    /// </summary>
    public string CategoryName
    {
        get => categoryName;
        set => SetProperty(ref categoryName, value);
    }

    /// <summary>
    /// This file imports no Enums namespace, so the type is the category enum of the parent
    /// namespace, where 0 is UNDEFINED, 1 is TAX_ON_NET and 3 is TAX_ON_TOTAL.
    /// </summary>
    private PredefinedCategoryType categoryType;
    /// <summary>
    ///     Tax category type. Supported two tax types VAT and Sales tax
    ///     (1 and 2 respectively). Other category types represent custom
    ///     implementation of tax.
    /// </summary>
    [IsPositive]
    public PredefinedCategoryType CategoryType
    {
        get => categoryType;
        set => SetProperty(ref categoryType, value);
    }

    /// <summary>
    /// Held as a plain decimal with no range check, and this class never computes Amount from it.
    /// </summary>
    private decimal rate;
    /// <summary>
    ///     Tax rate for tax category. NUMERIC
    /// </summary>
    public decimal Rate
    {
        get => rate;
        set => SetProperty(ref rate, value);
    }

    private string label = null;
    /// <summary>
    ///     Tax label for tax category
    /// </summary>
    public string Label
    {
        get => label;
        set => SetProperty(ref label, value);
    }

    private decimal amount;
    /// <summary>
    ///     Calculated tax amount for the given tax category.
    /// </summary>
    public decimal Amount
    {
        get => amount;
        set => SetProperty(ref amount, value);
    }

    public override object Clone()
    {
        return new InvoiceTaxItem
               {
                   Amount = Amount, CategoryName = CategoryName, CategoryType = CategoryType, Label = Label, Rate = Rate
               }.Apply(this);
    }

    /// <summary>
    /// Decimal fields compare by value, so a Rate of 20 equals 20.00. Strings compare ordinally, so
    /// labels "A" and "a" differ.
    /// </summary>
    public override bool Equals(InvoiceTaxItem other)
    {
        return other != null && BaseEqual(other) &&
               Amount == other.Amount && CategoryName == other.CategoryName && CategoryType == other.CategoryType && Label == other.Label &&
               Rate == other.Rate;
    }
}
