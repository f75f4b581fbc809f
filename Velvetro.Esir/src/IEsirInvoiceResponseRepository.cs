/*
 * A partitioned store of device responses, read per business unit, per list of invoice ids, for a
 * single invoice, or by a number string.
 */
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Esir.Invoices;

namespace Velvetro.Esir;

public interface IEsirInvoiceResponseRepository : IPartitionedRepository<InvoiceResponse>
{
    Task<IList<InvoiceResponse>> GetAllAsync(Guid businessUnitId, Guid tenantId, CancellationToken cancellationToken);
    Task<IList<InvoiceResponse>> GetAllAsync(IList<Guid> invoiceIds, Guid tenantId, CancellationToken cancellationToken);
    Task<InvoiceResponse> GetInvoiceResponseAsync(Guid invoiceId, Guid tenantId, CancellationToken cancellationToken);
    Task<InvoiceResponse> GetAsync(string number, Guid tenantId, CancellationToken cancellationToken);
}
