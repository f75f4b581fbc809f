/*
 * Adds to the base repository a lookup of all account masters of one ledger type, such as REGULAR
 * or BUDGET.
 */
using Velvetro.Atlas.Enums;
using Velvetro.Framework.Domain;

namespace Velvetro.Atlas.Accounting;

public interface IGeneralLedgerAccountMasterRepository : IRepository<GeneralLedgerAccountMaster>
{
    Task<IList<GeneralLedgerAccountMaster>> GetAllAsync(PredefinedGeneralLedgerType type, CancellationToken cancellationToken);
}
