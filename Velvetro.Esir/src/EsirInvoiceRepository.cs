/*
 * Reads fiscal invoices from the EF Core store for one tenant, and every query filters on
 * PartitionKey equal to the tenant id. Simple lookups fetch by business unit, document, PFR number
 * or response id. GetLastAsync tells drafts from fiscalized invoices by whether InvoiceResponseId
 * is set. GetReferencedInvoicesAsync follows ReferentDocumentNumber links through repeated calls
 * to GetByPfrNumberAsync. The search overload builds one query by adding a Where clause for each
 * search parameter that is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Velvetro.Esir.DbContexts;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Invoices;
using Velvetro.Framework.Domain.Partitions;

namespace Velvetro.Esir;

/// <summary>
/// Queries run against the inherited Data set with the tenant id passed in as the partition key, so
/// a wrong tenant id returns nothing rather than another tenant's rows.
/// </summary>
public class EsirInvoiceRepository : PartitionedRepository<Invoice, EsirDbContext>, IEsirInvoiceRepository
{
    public EsirInvoiceRepository(IServiceProvider serviceProvider)
        : base(serviceProvider)
    {
    }

    /// <summary>
    /// An InvoiceInfo is not an entity type of the context, so a plain Invoice copy of it is stored,
    /// and the Id and timestamps that storing gives the copy are handed back to the InvoiceInfo.
    /// </summary>
    public override Task AddAsync(Invoice entity, CancellationToken cancellationToken) =>
        StoreAsync(entity, p => base.AddAsync(p, cancellationToken));

    public override Task AddOrUpdateAsync(Invoice entity, CancellationToken cancellationToken) =>
        StoreAsync(entity, p => base.AddOrUpdateAsync(p, cancellationToken));

    private static async Task StoreAsync(Invoice entity, Func<Invoice, Task> store)
    {
        var stored = entity is InvoiceInfo ? (Invoice)entity.Clone() : entity;
        await store(stored);
        entity.Apply(stored);
    }

    /// <summary>
    /// Retrieves all invoices associated with the specified business unit and tenant, performing the operation asynchronously and respecting cancellation.
    /// </summary>
    /// <param name="businessUnitId">The unique identifier of the business unit.</param>
    /// <param name="tenantId">The unique identifier of the tenant.</param>
    /// <param name="cancellationToken">A token to observe for cancellation requests.</param>
    /// <returns>A task representing the asynchronous operation; the task result is a list of invoices.</returns>
    public async Task<IList<Invoice>> GetAllAsync(Guid businessUnitId, Guid tenantId, CancellationToken cancellationToken)
        => await Data.Where(p => p.PartitionKey == tenantId && p.BusinessUnitId == businessUnitId)
                .ToListAsync(cancellationToken);

    /// <summary>
    /// Retrieves the last invoice based on the business unit, esir invoice type, and transaction type.
    /// </summary>
    /// <param name="draft">True if the invoice is a draft, otherwise false.</param>
    /// <param name="businessUnitId">The unique identifier of the business unit.</param>
    /// <param name="esirInvoiceType">The predefined esir invoice type.</param>
    /// <param name="transactionType">The predefined transaction type.</param>
    /// <param name="tenantId">Tenant id.</param>
    /// <param name="cancellationToken">Can be used to cancel the query.</param>
    public async Task<Invoice> GetLastAsync(
        bool draft,
        Guid businessUnitId,
        PredefinedEsirInvoiceType esirInvoiceType,
        PredefinedTransactionType transactionType,
        Guid tenantId,
        CancellationToken cancellationToken)
    {
        // A draft is an invoice with no InvoiceResponseId, and a fiscalized one has it set. Rows
        // are ordered by DateCreated and the last match is taken, so the result is the newest
        // matching row, or null if none match.
        if (draft)
        {
            return await Data.OrderBy(p => p.DateCreated).LastOrDefaultAsync(p =>
                p.PartitionKey == tenantId && p.BusinessUnitId == businessUnitId
                                           && p.TransactionType == transactionType
                                           && p.EsirInvoiceType == esirInvoiceType
                                           && p.InvoiceResponseId == null,
                cancellationToken);
        }
        return await Data.OrderBy(p => p.DateCreated).LastOrDefaultAsync(p =>
            p.PartitionKey == tenantId && p.BusinessUnitId == businessUnitId
                                       && p.TransactionType == transactionType
                                       && p.EsirInvoiceType == esirInvoiceType
                                       && p.InvoiceResponseId != null,
            cancellationToken);
    }

    /// <summary>
    /// Uses the same draft rule and DateCreated ordering as the overload above, but without the
    /// invoice type and transaction type filters, so it returns the newest match of any type in the
    /// business unit.
    /// </summary>
    public async Task<Invoice> GetLastAsync(bool draft, Guid businessUnitId, Guid tenantId, CancellationToken cancellationToken)
    {
        if (draft)
        {
            return await Data.OrderBy(p => p.DateCreated).LastOrDefaultAsync(p =>
                p.PartitionKey == tenantId && p.BusinessUnitId == businessUnitId && p.InvoiceResponseId == null,
                cancellationToken);
        }
        return await Data.OrderBy(p => p.DateCreated).LastOrDefaultAsync(p =>
            p.PartitionKey == tenantId && p.BusinessUnitId == businessUnitId && p.InvoiceResponseId != null,
            cancellationToken);
    }

    /// <summary>
    /// Retrieves all invoices associated with a specified document.
    /// </summary>
    /// <param name="documentId">The unique identifier of the document.</param>
    /// <param name="tenantId">Tenant id.</param>
    /// <param name="cancellationToken">Can be used to cancel the query.</param>
    public async Task<IList<Invoice>> GetDocumentInvoicesAsync(Guid documentId, Guid tenantId, CancellationToken cancellationToken) => await Data
        .Where(p => p.PartitionKey == tenantId && p.DocumentId == documentId)
        .ToListAsync(cancellationToken);
    /// <summary>
    /// Retrieves all invoices associated with a specified PFR number.
    /// </summary>
    /// <param name="referenceNumber">The PFR number to search for.</param>
    /// <param name="tenantId">Tenant id.</param>
    /// <param name="cancellationToken">Can be used to cancel the query.</param>
    public async Task<IList<Invoice>> GetAllByPfrNumberAsync(string referenceNumber, Guid tenantId, CancellationToken cancellationToken) => await Data
        .Where(p => p.PartitionKey == tenantId && (p.PfrNumber == referenceNumber || p.ReferentDocumentNumber == referenceNumber))
        .ToListAsync(cancellationToken);

    /// <summary>
    /// Retrieves the invoice associated with the specified invoice response id.
    /// </summary>
    /// <param name="invoiceResponseId">The id of the Invoice Response class instance.</param>
    /// <param name="tenantId">Tenant id.</param>
    /// <param name="cancellationToken">Can be used to cancel the query.</param>
    public async Task<Invoice> GetByResponseIdAsync(Guid invoiceResponseId, Guid tenantId, CancellationToken cancellationToken) =>
        await Data.SingleOrDefaultAsync(p => p.PartitionKey == tenantId && p.InvoiceResponseId == invoiceResponseId, cancellationToken);

    /// <summary>
    /// Retrieves the invoice with the specified PFR number.
    /// </summary>
    /// <param name="pfrNumber">The PFR number to retrieve the invoice for.</param>
    /// <param name="tenantId">Tenant id.</param>
    /// <param name="cancellationToken">Can be used to cancel the query.</param>
    public async Task<Invoice> GetByPfrNumberAsync(string pfrNumber, Guid tenantId, CancellationToken cancellationToken) =>
        await Data.SingleOrDefaultAsync(p => p.PartitionKey == tenantId && p.PfrNumber == pfrNumber, cancellationToken);

    /// <summary>
    /// Retrieves unreferenced invoices based on the provided parameters.
    /// </summary>
    /// <param name="esirInvoiceType">The type of the ESIR invoice.</param>
    /// <param name="businessUnitId">The unique identifier of the business unit.</param>
    /// <param name="tenantId">The unique identifier of the tenant.</param>
    /// <param name="includeRefundedInvoices">Flag to include refunded invoices in the result.</param>
    /// <param name="cancellationToken">A cancellation token to cancel the operation if needed.</param>
    /// <returns>A list of unreferenced invoices.</returns>
    public async Task<IList<Invoice>> GetUnreferencedInvoicesAsync(
        PredefinedEsirInvoiceType esirInvoiceType,
        Guid businessUnitId,
        Guid tenantId,
        bool includeRefundedInvoices,
        CancellationToken cancellationToken)
    {
        // Keeps only Sale transactions that have no ReferringInvoiceId and, unless the flag is set,
        // no RefundingDocumentNumber, so already referenced sales are left out in the database
        // query.
        var result = await Data.Where(p => p.PartitionKey == tenantId && p.BusinessUnitId == businessUnitId && p.EsirInvoiceType == esirInvoiceType
                                          && p.TransactionType == PredefinedTransactionType.SALE && (includeRefundedInvoices || string.IsNullOrWhiteSpace(p.RefundingDocumentNumber))
                                          && p.ReferringInvoiceId == null)
            .ToListAsync(cancellationToken);
        // This in-memory pass uses the same refund test as the query above, so it removes no
        // further rows.
        if (!includeRefundedInvoices)
            result = result.Where(p => string.IsNullOrWhiteSpace(p.RefundingDocumentNumber)).ToList();
        return result;
    }

    /// <summary>
    /// Walks backwards along the reference chain. Each invoice's ReferentDocumentNumber is looked
    /// up as a PFR number, and the loop stops at the first invoice that has none. The starting
    /// invoice itself is never added to the result.
    /// </summary>
    public async Task<IList<Invoice>> GetReferencedInvoicesAsync(
        Guid invoiceId, Guid tenantId, bool includeRefundedInvoices, CancellationToken cancellationToken)
    {
        var result = new ObservableCollection<Invoice>();
        // The starting invoice comes from the base class's GetAsync, and a null result is treated
        // as a missing invoice.
        var invoice = await GetAsync(invoiceId, tenantId, cancellationToken);
        if (invoice is null) throw new InvalidOperationException($"Invoice not found for id:{invoiceId}, tenantId:{tenantId}");
        while (!string.IsNullOrWhiteSpace(invoice.ReferentDocumentNumber))
        {
            // GetByPfrNumberAsync uses SingleOrDefaultAsync, so two invoices in the tenant with
            // the same PFR number make this call throw, and no match returns null.
            invoice = await GetByPfrNumberAsync(invoice.ReferentDocumentNumber, tenantId, cancellationToken);
            if (invoice is null)
            {
                // The message names the starting invoice id, not the PFR number that failed to
                // resolve. For a chain A to B to C where C is missing, the message still reports
                // A's id.
                throw new InvalidOperationException($"Invoice not found for id:{invoiceId}, tenantId:{tenantId}");
            }
            // When the flag is false, refunded invoices are left out of the result but the walk
            // still continues through them. For a chain A to B to C where B is refunded, the
            // result is [C].
            if (includeRefundedInvoices || string.IsNullOrWhiteSpace(invoice.RefundingDocumentNumber))
            {
                result.Add(invoice);
            }
        }

        return result;
    }

    /// <summary>
    /// Retrieves all invoices asynchronously based on the provided search parameters. 
    /// </summary>
    /// <param name="searchParams">The search parameters for filtering the invoices.</param>
    /// <param name="tenantId">The ID of the tenant.</param>
    /// <param name="cancellationToken">The cancellation token to cancel the operation if needed.</param>
    /// <returns>A task representing the asynchronous operation. The task result contains the list of invoices.</returns>
    public async Task<IList<Invoice>> GetAllAsync(InvoiceSearchParams searchParams,
        Guid tenantId, CancellationToken cancellationToken)
    {
        // The base filter is tenant plus business unit, and each optional parameter after this
        // narrows the query further.
        var query = Data.Where(p => p.PartitionKey == tenantId &&
            p.BusinessUnitId == searchParams.BusinessUnitId);
        if (searchParams.From.HasValue)
        {
            // The bound is converted to UTC before it is compared with DateAndTimeOfIssue, and
            // rows with no issue date are excluded.
            var from = searchParams.From.ToUniversalTime();
            if (from.HasValue)
            {
                // searchParams.From is overwritten with midnight of the converted date, so the
                // caller's object changes, and the query compares against that midnight.
                searchParams.From = from = new DateTime(from.Value.Year, from.Value.Month, from.Value.Day, 0, 0, 0);
                query = query.Where(p => p.DateAndTimeOfIssue.HasValue && p.DateAndTimeOfIssue.Value >= from);
            }
        }

        if (searchParams.To.HasValue)
        {
            var to = searchParams.To.ToUniversalTime();
            if (to.HasValue)
            {
                // searchParams.To is likewise overwritten with 23:59:59 of the converted date, and
                // the filter compares against that value.
                searchParams.To = to = new DateTime(to.Value.Year, to.Value.Month, to.Value.Day, 23, 59, 59);
                query = query.Where(p => p.DateAndTimeOfIssue.HasValue && p.DateAndTimeOfIssue.Value <= to);
            }
        }

        if (searchParams.CashierId.HasValue)
            query = query.Where(p => p.CashierId == searchParams.CashierId);

        // UNDEFINED is treated the same as null and adds no invoice type filter, and the
        // transaction type check below follows the same rule.
        if (searchParams.InvoiceType.HasValue && searchParams.InvoiceType != PredefinedEsirInvoiceType.UNDEFINED)
            query = query.Where(p => p.EsirInvoiceType == searchParams.InvoiceType);

        if (searchParams.TransactionType.HasValue && searchParams.TransactionType != PredefinedTransactionType.UNDEFINED)
            query = query.Where(p => p.TransactionType == searchParams.TransactionType);

        // The five Where calls are combined with AND, and each one lets a null field pass. A row
        // is kept only when every non-null field contains the text. For the text "12", a row with
        // PfrNumber "AB12" and BuyerId "X9" is excluded because its BuyerId does not contain "12".
        if (!string.IsNullOrWhiteSpace(searchParams.SearchCriteria))
        {
            var criteria = searchParams.SearchCriteria.ToLower();
            query = query.Where(p => p.BuyerCostCenterId == null || p.BuyerCostCenterId.ToLower().Contains(criteria));
            query = query.Where(p => p.BuyerId == null || p.BuyerId.ToLower().Contains(criteria));
            query = query.Where(p => p.Tags == null || p.Tags.ToLower().Contains(criteria));
            query = query.Where(p => p.ReferentDocumentNumber == null || p.ReferentDocumentNumber.ToLower().Contains(criteria));
            query = query.Where(p => p.PfrNumber == null || p.PfrNumber.ToLower().Contains(criteria));
        }

        // The query runs only here, once with all the filters in place, and it returns an empty
        // list when nothing matches.
        return await query.ToListAsync(cancellationToken);
    }
}
