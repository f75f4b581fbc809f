/*
 * Mirrors the plain repository contract, except that T must be a partitioned entity, GetAsync
 * needs the tenant id as well as the entity id, and there is no GetAllAsync, so every read names a
 * tenant.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Framework.Domain.Partitions;

public interface IPartitionedRepository<T>
    where T : class, IPartitionedEntity<T>
{
    bool? IncludeDeletedEntities { get; set; }

    DateTime? ModifiedFrom { get; set; }

    bool? PreserveTimestamps { get; set; }

    Task AddAsync(
        T entity,
        CancellationToken cancellationToken);

    Task AddOrUpdateAsync(
        T entity,
        CancellationToken cancellationToken);

    Task AddOrUpdateRangeAsync(
        IList<T> entities,
        CancellationToken cancellationToken);

    Task RemoveAsync(
        T entity,
        CancellationToken cancellationToken);

    Task<T> GetAsync(
        Guid id,
        Guid tenantId,
        CancellationToken cancellationToken);

    Task FlushAsync(
        CancellationToken cancellationToken);
}
