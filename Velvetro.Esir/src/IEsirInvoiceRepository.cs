/*
 * A partitioned invoice store with lookups by business unit, by search filters, by document, by
 * Pfr number and by response id. It also has queries for the latest invoice and for invoices that
 * do or do not reference others.
 */
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Invoices;

namespace Velvetro.Esir;

public interface IEsirInvoiceRepository : IPartitionedRepository<Invoice>
{
    Task<IList<Invoice>> GetAllAsync(Guid businessUnitId, Guid tenantId, CancellationToken cancellationToken);
    Task<IList<Invoice>> GetAllAsync(InvoiceSearchParams searchParams, Guid tenantId, CancellationToken cancellationToken);
    /// <summary>
    /// Both GetLastAsync overloads take a draft flag and a business unit; this one also narrows by
    /// invoice type and transaction type.
    /// </summary>
    Task<Invoice> GetLastAsync(bool draft, Guid businessUnitId, PredefinedEsirInvoiceType esirInvoiceType, PredefinedTransactionType transactionType, Guid tenantId, CancellationToken cancellationToken);
    Task<Invoice> GetLastAsync(bool draft, Guid businessUnitId, Guid tenantId, CancellationToken cancellationToken);
    
    Task<IList<Invoice>> GetDocumentInvoicesAsync(Guid documentId, Guid tenantId, CancellationToken cancellationToken);
   
    /// <summary>
    /// Returns a list for a reference number, while GetByPfrNumberAsync returns a single invoice.
    /// </summary>
    Task<IList<Invoice>> GetAllByPfrNumberAsync(string referenceNumber, Guid tenantId, CancellationToken cancellationToken);
    
    Task<Invoice> GetByResponseIdAsync(Guid invoiceResponseId, Guid tenantId, CancellationToken cancellationToken);
    
    Task<Invoice> GetByPfrNumberAsync(string pfrNumber, Guid tenantId, CancellationToken cancellationToken);

    Task<IList<Invoice>> GetUnreferencedInvoicesAsync(PredefinedEsirInvoiceType esirInvoiceType, Guid businessUnitId, Guid tenantId, bool includeRefundedInvoices, CancellationToken cancellationToken);
    Task<IList<Invoice>> GetReferencedInvoicesAsync(Guid invoiceId, Guid tenantId, bool includeRefundedInvoices, CancellationToken cancellationToken);
}
