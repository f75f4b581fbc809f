/*
 * A partitioned store of sync history, read for one business unit and tenant relative to a
 * timestamp.
 */
using Velvetro.Framework.Domain.Partitions;

namespace Velvetro.Esir.Sync;

public interface ISyncHistoryRepository : IPartitionedRepository<SyncHistory>
{
    Task<IList<SyncHistory>> GetAllAsync(Guid businessUnitId, DateTime timestamp, Guid tenantId, CancellationToken cancellationToken);
}
