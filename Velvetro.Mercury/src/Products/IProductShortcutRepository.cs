/*
 * Product shortcut data access with one added query: all shortcuts of a tenant.
 */
using Velvetro.Framework.Domain.Partitions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Mercury.Products
{
    public interface IProductShortcutRepository : IPartitionedRepository<ProductShortcut>
    {
        Task<IList<ProductShortcut>> GetAllAsync(Guid tenantId, CancellationToken cancellationToken);
    }
}
