/*
 * Adds a tenant-wide query to the partitioned repository for business units.
 */
using Microsoft.EntityFrameworkCore;
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Mercury.Auxiliary
{
    public class BusinessUnitRepository(IServiceProvider serviceProvider) : PartitionedRepository<BusinessUnit, DBContexts.MercuryDbContext>(serviceProvider), IBusinessUnitRepository
    {
        public async Task<IList<BusinessUnit>> GetAllAsync(Guid tenantId, CancellationToken cancellationToken)
        {
            // Returns every business unit whose PartitionKey equals the tenant id, without
            // ordering or paging. An unknown tenant yields an empty list, not null.
            return await Data.Where(p => p.PartitionKey==tenantId).ToListAsync(cancellationToken);
        }
    }
}
