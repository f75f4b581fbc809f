/*
 * Reads invoice items of one tenant, either for one invoice, for a set of invoices, or to find
 * which invoices contain an item matching a search text. Every query filters on the tenant id as
 * the partition key, so items of other tenants never appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Velvetro.Esir.DbContexts;
using Velvetro.Esir.Invoices;
using Velvetro.Framework.Domain.Partitions;

namespace Velvetro.Esir;

public class EsirInvoiceItemRepository : PartitionedRepository<InvoiceItem, EsirDbContext>, IEsirInvoiceItemRepository
{
    public EsirInvoiceItemRepository(IServiceProvider serviceProvider) : base(serviceProvider)
    {
    }

    public async Task<IList<InvoiceItem>> GetAllAsync(Guid invoiceId, Guid tenantId,
        CancellationToken cancellationToken)
    {
        return await Data.Where(p => p.PartitionKey == tenantId && p.InvoiceId == invoiceId).ToListAsync(cancellationToken);
    }

    public async Task<IList<InvoiceItem>> GetAllAsync(IList<Guid> invoiceIds, Guid tenantId, CancellationToken cancellationToken)
    {
        // An empty id list matches nothing and yields an empty result.
        return await Data.Where(p => p.PartitionKey == tenantId && invoiceIds.Contains(p.InvoiceId)).ToListAsync(cancellationToken);
    }

    public async Task<IList<Guid>> GetInvoiceIdsAsync(string criteria, Guid tenantId, CancellationToken cancellationToken)
    {
        // An item matches when its name or its barcode contains the text; SQLite's lower() folds
        // the case of ASCII letters only. Items with no barcode can still match by name. Distinct ensures an invoice with two matching
        // items is returned only once.
        return await Data.Where(p => p.PartitionKey == tenantId && 
            (p.Name.ToLower().Contains(criteria.ToLower()) || 
             p.Gtin != null && p.Gtin.ToLower().Contains(criteria.ToLower()))).Select(p => p.InvoiceId).Distinct().ToListAsync(cancellationToken);
    }
}
