/*
 * Declares the partner data access contract on top of the partitioned repository base. Every added
 * lookup takes a tenant id, so each call is scoped to a single tenant. The lookups by code,
 * company or person yield one Partner, while the all and name lookups yield lists, which lets a
 * name match several partners. Every method is asynchronous and accepts a cancellation token.
 */
using Velvetro.Framework.Domain.Partitions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Mercury.Partners
{
    public interface IPartnerRepository : IPartitionedRepository<Partner>
    {
        Task<Partner> GetOrCreateDefaultAsync(Guid locationId, Guid companyId, Guid tenantId,
            CancellationToken cancellationToken);

        Task<IList<Partner>> GetAllAsync(Guid tenantId, CancellationToken cancellationToken);

        Task<Partner> GetByCodeAsync(string code, Guid tenantId, CancellationToken cancellationToken);

        Task<IList<Partner>> GetByNameAsync(string name, Guid tenantId, CancellationToken cancellationToken);

        Task<Partner> GetByCompanyIdAsync(Guid companyId, Guid tenantId, CancellationToken cancellationToken);

        Task<Partner> GetByPersonIdAsync(Guid companyId, Guid tenantId, CancellationToken cancellationToken);
    }
}
