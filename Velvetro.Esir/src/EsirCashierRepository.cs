/*
 * Loads the cashiers of one tenant that may work in a given business unit, by querying the
 * repository's partitioned data with the tenant id as the partition key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Velvetro.Esir.DbContexts;
using Velvetro.Framework.Domain.Partitions;

namespace Velvetro.Esir;

public class EsirCashierRepository : PartitionedRepository<Cashier, EsirDbContext>, IEsirCashierRepository
{
    public EsirCashierRepository(IServiceProvider serviceProvider) : base(serviceProvider)
    {
    }

    public async Task<IList<Cashier>> GetAllAsync(Guid businessUnitId, Guid tenantId, CancellationToken cancellationToken)
    {
        // Cashiers with no business unit count for every unit, so for unit A the result holds
        // those unassigned and those assigned to A, but never those assigned to unit B.
        return await Data.Where(p => p.PartitionKey == tenantId &&
                                     (p.BusinessUnitId == null ||
                                      p.BusinessUnitId != null && p.BusinessUnitId.Value == businessUnitId))
            .ToListAsync(cancellationToken);
    }
}
