/*
 * Product data access within one tenant: one product by id or by code, all products of the
 * tenant or of some business units, their count, and a text search within one business unit.
 */
using Velvetro.Framework.Domain.Partitions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Mercury.Products
{
    public interface IProductRepository : IPartitionedRepository<Product>
    {
        Task<Product> GetAsync(string code, Guid tenantId, CancellationToken cancellationToken);

        Task<IList<Product>> GetAllAsync(Guid tenantId, CancellationToken cancellationToken);

        Task<IList<Product>> GetAllAsync(IList<Guid> businessUnitIds, Guid tenantId, CancellationToken cancellationToken);

        Task<int> CountAsync(Guid tenantId, CancellationToken cancellationToken);

        Task<IList<Product>> SearchAsync(string criteria, Guid businessUnitId, Guid tenantId, CancellationToken cancellationToken);
    }
}
