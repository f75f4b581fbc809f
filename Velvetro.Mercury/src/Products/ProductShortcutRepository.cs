/*
 * Lists product shortcuts for one tenant, using the partition key as the tenant id.
 */
using Velvetro.Framework.Domain.Partitions;
using Microsoft.EntityFrameworkCore;
using System;

namespace Velvetro.Mercury.Products;

public class ProductShortcutRepository : PartitionedRepository<ProductShortcut, Velvetro.Mercury.DBContexts.MercuryDbContext>, IProductShortcutRepository
{
    public ProductShortcutRepository(IServiceProvider serviceProvider) : base(serviceProvider)
    {
    }

    public async Task<IList<ProductShortcut>> GetAllAsync(Guid tenantId, CancellationToken cancellationToken)
    {
        // Returns every shortcut of the tenant, unpaged and unsorted.
        return await Data
            .Where(p => p.PartitionKey == tenantId)
            .ToListAsync(cancellationToken);
    }
}
