/*
 * One fiscal invoice with its items and the fiscal processor's response, the unit in which
 * invoices are uploaded to and listed from the cloud.
 */
using Velvetro.Esir.Invoices;

namespace Velvetro.Selmero.POS.Data;

public class EsirInvoiceResponseInfo
{
    public InvoiceInfo Invoice { get; set; } = default!;

    public InvoiceResponse Response { get; set; } = default!;
}
