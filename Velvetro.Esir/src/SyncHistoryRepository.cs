/*
 * Lists one business unit's synchronisation history within a tenant, from a given moment onward.
 */
using Velvetro.Esir.DbContexts;
using Microsoft.EntityFrameworkCore;
using Velvetro.Esir.Sync;
using Velvetro.Framework.Domain.Partitions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Esir;

public class SyncHistoryRepository : PartitionedRepository<SyncHistory, EsirDbContext>, ISyncHistoryRepository
{
    public SyncHistoryRepository(IServiceProvider serviceProvider) 
        : base(serviceProvider) { }

    public async Task<IList<SyncHistory>> GetAllAsync(Guid businessUnitId, DateTime timestamp, Guid tenantId, CancellationToken cancellationToken)
    {
        // The bound is inclusive, so with timestamp 10:00 an entry stamped exactly 10:00 is
        // returned, and no ordering is applied.
        return await DbSet.Where(p => p.PartitionKey == tenantId && p.BusinessUnitId == businessUnitId
        && p.Timestamp >= timestamp).ToListAsync(cancellationToken);
    }
}
