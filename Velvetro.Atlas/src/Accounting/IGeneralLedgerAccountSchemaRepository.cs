/*
 * Reads ledger account schemas per tenant: a single schema by its predefined value or by id, or
 * the whole list; every lookup takes the tenant id along with its key.
 */
using Velvetro.Atlas.Enums;
using Velvetro.Framework.Domain;

namespace Velvetro.Atlas.Accounting;

public interface IGeneralLedgerAccountSchemaRepository : IRepository<GeneralLedgerAccountSchema>
{
    Task<GeneralLedgerAccountSchema> GetAsync(PredefinedGeneralLedgerAccountSchema schema, Guid tenantId, CancellationToken cancellationToken);
    Task<GeneralLedgerAccountSchema> GetAsync(Guid id, Guid tenantId, CancellationToken cancellationToken);
    Task<IList<GeneralLedgerAccountSchema>> GetAllAsync(Guid tenantId, CancellationToken cancellationToken);
}
