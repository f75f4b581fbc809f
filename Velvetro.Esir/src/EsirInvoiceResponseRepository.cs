/*
 * Reads stored invoice responses for one tenant, always filtering on the tenant's partition key,
 * and looks them up by business unit, by a set of invoice ids, by one invoice id or by invoice
 * number.
 */
using Velvetro.Esir.DbContexts;
using Microsoft.EntityFrameworkCore;
using Velvetro.Esir.Invoices;
using Velvetro.Framework.Domain.Partitions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Esir;

public class EsirInvoiceResponseRepository : PartitionedRepository<InvoiceResponse, EsirDbContext>, IEsirInvoiceResponseRepository
{
    public EsirInvoiceResponseRepository(IServiceProvider serviceProvider) 
        : base(serviceProvider) { }

    public async Task<IList<InvoiceResponse>> GetAllAsync(Guid businessUnitId, Guid tenantId, CancellationToken cancellationToken)
    {
        return await Data.Where(p => p.PartitionKey == tenantId && p.BusinessUnitId == businessUnitId).ToListAsync(cancellationToken);
    }

    public async Task<IList<InvoiceResponse>> GetAllAsync(IList<Guid> invoiceIds, Guid tenantId, CancellationToken cancellationToken)
    {
        // Ids with no stored response are simply absent from the result, and an empty id list
        // yields an empty list.
        return await Data.Where(p => p.PartitionKey == tenantId 
        && invoiceIds.Any(id => p.InvoiceId == id)).ToListAsync(cancellationToken);
    }

    public async Task<InvoiceResponse> GetInvoiceResponseAsync(Guid invoiceId, Guid tenantId, CancellationToken cancellationToken)
    {
        // Returns null when nothing matches, and SingleOrDefaultAsync throws if two responses in
        // the tenant share this invoice id.
        return await Data.SingleOrDefaultAsync(p => p.PartitionKey == tenantId && p.InvoiceId == invoiceId, cancellationToken);
    }

    public async Task<InvoiceResponse> GetAsync(string number, Guid tenantId, CancellationToken cancellationToken)
    {
        return await Data.SingleOrDefaultAsync(p => p.PartitionKey == tenantId && p.InvoiceNumber == number, cancellationToken);
    }
}
