/*
 * A partitioned store of invoice items, read by one invoice, by several invoices at once, or as
 * invoice ids matched by a criteria string.
 */
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Esir.Invoices;

namespace Velvetro.Esir;

public interface IEsirInvoiceItemRepository : IPartitionedRepository<InvoiceItem>
{
    Task<IList<InvoiceItem>> GetAllAsync(Guid invoiceId, Guid tenantId, CancellationToken cancellationToken);
    Task<IList<InvoiceItem>> GetAllAsync(IList<Guid> invoiceIds, Guid tenantId, CancellationToken cancellationToken);
    Task<IList<Guid>> GetInvoiceIdsAsync(string criteria, Guid tenantId, CancellationToken cancellationToken);
}
