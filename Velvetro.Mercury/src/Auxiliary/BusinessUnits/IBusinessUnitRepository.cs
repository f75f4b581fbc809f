/*
 * Extends the partitioned repository for business units with one query that returns all business
 * units of a tenant as a list.
 */
using Velvetro.Framework.Domain.Partitions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Mercury.Auxiliary.BusinessUnits
{
    public interface IBusinessUnitRepository : IPartitionedRepository<BusinessUnit>
    {
        Task<IList<BusinessUnit>> GetAllAsync(Guid tenantId, CancellationToken cancellationToken);
    }
}
