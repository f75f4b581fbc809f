/*
 * Repository of entities kept in tenant partitions: it stores like Repository and reads an entity
 * by its id within the given tenant only.
 */
using Microsoft.EntityFrameworkCore;

namespace Velvetro.Framework.Domain.Partitions;

public class PartitionedRepository<TEntity, TContext> : Repository<TEntity, TContext>, IPartitionedRepository<TEntity>
    where TEntity : class, IPartitionedEntity<TEntity>
    where TContext : DbContext
{
    public PartitionedRepository(IServiceProvider serviceProvider) : base(serviceProvider)
    {
    }

    public virtual async Task<TEntity> GetAsync(Guid id, Guid tenantId, CancellationToken cancellationToken)
    {
        return await Data.SingleOrDefaultAsync(p => p.Id == id && p.PartitionKey == tenantId, cancellationToken);
    }
}
