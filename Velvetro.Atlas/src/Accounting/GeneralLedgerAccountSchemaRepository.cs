/*
 * Resolves general ledger account schemas for a tenant. A row with a null PartitionKey is the
 * shared default, and a row with the tenant's id overrides it. Each method reads defaults and
 * tenant rows with separate queries and prefers the tenant row.
 */
using Microsoft.EntityFrameworkCore;
using Velvetro.Atlas.Accounting;
using Velvetro.Atlas.DbContexts;
using Velvetro.Atlas.Enums;
using Velvetro.Framework;
using Velvetro.Framework.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Atlas.Accounting;

public class GeneralLedgerAccountSchemaRepository : Repository<GeneralLedgerAccountSchema, AtlasDbContext>, IGeneralLedgerAccountSchemaRepository
{
    public GeneralLedgerAccountSchemaRepository(IServiceProvider serviceProvider)
        : base(serviceProvider)
    {

    }

    public async Task<GeneralLedgerAccountSchema> GetAsync(PredefinedGeneralLedgerAccountSchema schema, Guid tenantId, CancellationToken cancellationToken)
    {
        // Both queries always run. With a default and a tenant row for one schema, the tenant row
        // is returned. Without a tenant row the default comes back, and with neither, null. Two
        // rows on either side make SingleOrDefaultAsync throw.
        var defaultValue = await Data.SingleOrDefaultAsync(p => (p.PartitionKey == null) && (p.Schema == schema), cancellationToken);
        var tenantValue = await Data.SingleOrDefaultAsync(p => (p.PartitionKey != null && p.PartitionKey == tenantId) && (p.Schema == schema), cancellationToken);

        return tenantValue ?? defaultValue;
    }
    public async Task<GeneralLedgerAccountSchema> GetAsync(Guid id, Guid tenantId, CancellationToken cancellationToken)
    {
        // Whichever of the two queries finds the id is returned, and the tenant row wins if both
        // do.
        var defaultValue = await Data.SingleOrDefaultAsync(p => (p.PartitionKey == null) && (p.Id == id), cancellationToken);
        var tenantValue = await Data.SingleOrDefaultAsync(p => (p.PartitionKey != null && p.PartitionKey == tenantId) && (p.Id == id), cancellationToken);

        return tenantValue ?? defaultValue;
    }

    public async Task<IList<GeneralLedgerAccountSchema>> GetAllAsync(Guid tenantId, CancellationToken cancellationToken)
    {
        var defaultSchemas = await Data.Where(p => (p.PartitionKey == null)).ToListAsync(cancellationToken);
        var tenantSchemas = await Data.Where(p => (p.PartitionKey != null && p.PartitionKey == tenantId)).ToListAsync(cancellationToken);

        var result = new List<GeneralLedgerAccountSchema>();
        // There is one output entry per default schema. Tenant rows for a schema without a default
        // are dropped, and two tenant rows for one schema make SingleOrDefault throw.
        foreach (var defaultSchema in defaultSchemas)
        {
            var tenantSchema = tenantSchemas.SingleOrDefault(p => p.Schema == defaultSchema.Schema);
            result.Add(tenantSchema ?? defaultSchema);
        }

        return result;
    }


}
