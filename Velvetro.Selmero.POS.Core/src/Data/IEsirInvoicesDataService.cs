/*
 * Declares listing invoices per business unit, uploading a batch of new invoices, and printing
 * either a single invoice by id or a report. Each print call takes a downloadOnly flag.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Data;

public interface IEsirInvoicesDataService
{
    Task<IList<EsirInvoiceResponseInfo>> GetAllAsync(System.Guid businessUnitId, CancellationToken cancellationToken);
    Task PrintAsync(System.Guid invoiceId, bool downloadOnly, CancellationToken cancellationToken);
    Task UploadNewInvoicesAsync(IList<EsirInvoiceResponseInfo> invoices, CancellationToken cancellationToken);
    Task PrintReportAsync(EsirReportRequest request, bool downloadOnly, CancellationToken cancellationToken);
}
