/*
 * Fetches the single settings row kept for a tenant.
 */
using Velvetro.Esir.DbContexts;
using Microsoft.EntityFrameworkCore;
using Velvetro.Framework.Domain.Partitions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Esir;

public class EsirSettingsRepository : PartitionedRepository<Settings, EsirDbContext>, IEsirSettingsRepository
{
    public EsirSettingsRepository(IServiceProvider serviceProvider) 
        : base(serviceProvider) { }

    public async Task<Settings> GetDefaultAsync(Guid tenantId, CancellationToken cancellationToken)
    {
        // The tenant's whole partition counts as its default settings: null if empty, an exception
        // if it holds more than one row.
        return await Data.Where(p => p.PartitionKey == tenantId).SingleOrDefaultAsync(cancellationToken);
    }
}
