/*
 * One line of a receipt, tied to its invoice by InvoiceId and to the sold product by ProductId.
 * Labels are the tax labels of the line; the database keeps them as a JSON text column.
 */
using System.Collections.ObjectModel;

using Velvetro.Esir.Enums;
using Velvetro.Framework.Domain.Partitions;

namespace Velvetro.Esir.Invoices;

/// <summary>
/// Clone and Equals list every property by hand, so a new property must be added to both. Labels is
/// copied into a new collection and compared in order.
/// </summary>
public class InvoiceItem : PartitionedEntity<InvoiceItem>
{
    private Guid invoiceId;
    public Guid InvoiceId { get => invoiceId; set => SetProperty(ref invoiceId, value); }

    private Guid productId;
    public Guid ProductId { get => productId; set => SetProperty(ref productId, value); }

    private string name;
    public string Name { get => name; set => SetProperty(ref name, value); }

    private string gtin;
    public string Gtin { get => gtin; set => SetProperty(ref gtin, value); }

    /// <summary>
    /// Order matters: Equals compares Labels with SequenceEqual, so the same labels in a different
    /// order make two items unequal.
    /// </summary>
    private ObservableCollection<string> labels = new ObservableCollection<string>();
    public ObservableCollection<string> Labels { get => labels; set => SetProperty(ref labels, value); }

    private PredefinedTaxType taxType;
    public PredefinedTaxType TaxType { get => taxType; set => SetProperty(ref taxType, value); }

    /// <summary>
    /// Quantity and the amounts below are decimal(18, 4) columns in the InvoiceItems table of the
    /// Init migration.
    /// </summary>
    private decimal quantity;
    public decimal Quantity { get => quantity; set => SetProperty(ref quantity, value); }

    private decimal unitPrice;
    public decimal UnitPrice { get => unitPrice; set => SetProperty(ref unitPrice, value); }

    private decimal unitDiscount;
    public decimal UnitDiscount { get => unitDiscount; set => SetProperty(ref unitDiscount, value); }

    private decimal percentageDiscount;
    public decimal PercentageDiscount { get => percentageDiscount; set => SetProperty(ref percentageDiscount, value); }

    /// <summary>
    /// The value is stored as given; nothing here derives it from Quantity, UnitPrice or the
    /// discounts.
    /// </summary>
    private decimal totalAmount;
    public decimal TotalAmount { get => totalAmount; set => SetProperty(ref totalAmount, value); }

    public override object Clone()
    {
        // The clone's Labels is a new collection holding the same strings, so editing it leaves
        // this item's labels alone. Apply runs last on the new item.
        return new InvoiceItem
               {
                   Gtin = Gtin, InvoiceId = InvoiceId, Labels = new ObservableCollection<string>(Labels), Name = Name,
                   PercentageDiscount = PercentageDiscount, ProductId = ProductId, Quantity = Quantity, TaxType = TaxType,
                   TotalAmount = TotalAmount, UnitDiscount = UnitDiscount, UnitPrice = UnitPrice
               }.Apply(this);
    }

    public override bool Equals(InvoiceItem other)
    {
        // Decimals compare by value, so a Quantity of 2.0 equals 2.000, while Name and Gtin must
        // match exactly, case included.
        return other != null && BaseEqual(other) && Gtin == other.Gtin && InvoiceId == other.InvoiceId && Name == other.Name &&
               PercentageDiscount == other.PercentageDiscount && ProductId == other.ProductId && Quantity == other.Quantity &&
               TaxType == other.TaxType && TotalAmount == other.TotalAmount && UnitDiscount == other.UnitDiscount &&
               UnitPrice == other.UnitPrice && Labels.SequenceEqual(other.Labels);
    }
}
