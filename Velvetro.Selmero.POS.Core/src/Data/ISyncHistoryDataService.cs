/*
 * Declares listing sync history entries for one business unit and tenant, and adding one entry,
 * which returns a SyncHistory.
 */
using Velvetro.Esir.Sync;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Data;

public interface ISyncHistoryDataService
{
    Task<IList<SyncHistory>> GetAllAsync(Guid businessUnitId, Guid tenantId, CancellationToken cancellationToken);
    Task<SyncHistory> AddAsync(SyncHistory syncHistory, CancellationToken cancellationToken);
}
