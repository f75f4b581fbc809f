/*
 * An invoice together with its lines, as it is sent to the fiscal processor and to the cloud.
 * Create copies the invoice (its Id and partition included) and its items, so that what the fiscal
 * request changes on them (the unit appended to each name) never reaches the stored items.
 */
using System.Collections.ObjectModel;

namespace Velvetro.Esir.Invoices;

public class InvoiceInfo : Invoice
{
    private ObservableCollection<InvoiceItem> items = new ObservableCollection<InvoiceItem>();
    public ObservableCollection<InvoiceItem> Items { get => items; set => SetProperty(ref items, value); }

    public static InvoiceInfo Create(Invoice invoice, IEnumerable<InvoiceItem> items)
    {
        var result = (InvoiceInfo)invoice.CopyTo(new InvoiceInfo());
        result.Items = new ObservableCollection<InvoiceItem>(items.Clone());
        return result;
    }
}
