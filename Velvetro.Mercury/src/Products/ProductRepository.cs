/*
 * Reads products one tenant at a time, using the partition key as the tenant id. Lookups, listings
 * and counts are translated to SQL. Text search loads the whole business unit into memory first.
 */
using Velvetro.Framework.Domain.Partitions;
using Microsoft.EntityFrameworkCore;
using System;

namespace Velvetro.Mercury.Products;

public class ProductRepository : PartitionedRepository<Product, Velvetro.Mercury.DBContexts.MercuryDbContext>, IProductRepository
{
    public ProductRepository(IServiceProvider serviceProvider) : base(serviceProvider)
    {
    }

    public async Task<Product> GetAsync(string code, Guid tenantId, CancellationToken cancellationToken)
    {
        // SingleOrDefaultAsync returns null when no product matches and throws when the tenant has
        // two products with the same code.
        return await Data.SingleOrDefaultAsync(p => p.PartitionKey == tenantId && p.Code == code, cancellationToken);
    }

    public async Task<IList<Product>> GetAllAsync(Guid tenantId, CancellationToken cancellationToken)
    {
        return await Data
            .Where(p => p.PartitionKey == tenantId)
            .ToListAsync(cancellationToken);
    }

    public async Task<IList<Product>> GetAllAsync(IList<Guid> businessUnitIds, Guid tenantId, CancellationToken cancellationToken)
    {
        // The id list becomes an SQL IN clause, so an empty list returns no products.
        return await Data
            .Where(p => p.PartitionKey == tenantId && businessUnitIds.Contains(p.BusinessUnitId))
            .ToListAsync(cancellationToken);
    }

    public async Task<int> CountAsync(Guid tenantId, CancellationToken cancellationToken)
    {
        return await Data.CountAsync(p => p.PartitionKey == tenantId, cancellationToken);
    }

    public async Task<IList<Product>> SearchAsync(string criteria, Guid businessUnitId, Guid tenantId, CancellationToken cancellationToken)
    {
        // Filtered in memory, case-insensitive via StringComparison
        var products = await Data
            .Where(p => p.PartitionKey == tenantId && p.BusinessUnitId == businessUnitId)
            .ToListAsync(cancellationToken);

        // A product matches when the criteria appear in its code, name or tags, ignoring case. For
        // example, criteria "ab" matches code "XAB1".
        return products
            .Where(p => p.Code.Contains(criteria, StringComparison.InvariantCultureIgnoreCase)
                     || p.Name.Contains(criteria, StringComparison.InvariantCultureIgnoreCase)
                     || (p.Tags != null && p.Tags.Contains(criteria, StringComparison.InvariantCultureIgnoreCase)))
            .ToList();
    }
}
