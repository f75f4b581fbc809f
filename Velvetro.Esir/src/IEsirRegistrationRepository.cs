/*
 * A registration store built on the plain repository contract rather than the partitioned one,
 * with lookups by company id or by tenant id.
 */
using Velvetro.Framework.Domain;

namespace Velvetro.Esir;

public interface IEsirRegistrationRepository : IRepository<Registration>
{
    Task<Registration> GetCompanyRegistrationAsync(Guid companyId, CancellationToken cancellationToken);
    Task<Registration> GetTenantRegistrationAsync(Guid tenantId, CancellationToken cancellationToken);
}
