/*
 * Looks up ledger accounts for one tenant. Lookups by id and the full list return
 * GeneralLedgerAccountState for a from/to date window, while the lookup by code returns the plain
 * GeneralLedgerAccount with no date bounds.
 */
using Velvetro.Framework.Domain.Partitions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Mercury.Accounting
{
    public interface IGeneralLedgerAccountRepository : IPartitionedRepository<GeneralLedgerAccount>
    {
        Task<IList<GeneralLedgerAccountState>> GetAllAsync(Guid tenantId, DateTime from, DateTime to, bool includeState, CancellationToken cancellationToken);
        Task<GeneralLedgerAccountState> GetAsync(Guid id, Guid tenantId, DateTime from, DateTime to, CancellationToken cancellationToken);
        Task<GeneralLedgerAccount> GetAsync(string code, Guid tenantId, CancellationToken cancellationToken);
    }
}
