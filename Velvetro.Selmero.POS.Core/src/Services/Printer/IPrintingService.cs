/*
 * Declares printing an InvoiceResponse, such as one from IPfrDataService.CreateInvoiceAsync, and
 * getting its receipt URL as text.
 */
using Velvetro.Esir.Invoices;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Services.Printer;

public interface IPrintingService
{
    Task PrintAsync(InvoiceResponse response, CancellationToken cancellationToken);
    Task<string> GetReceiptUrlAsync(InvoiceResponse response, CancellationToken cancellationToken);
}
