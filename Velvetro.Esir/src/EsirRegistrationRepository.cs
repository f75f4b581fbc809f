/*
 * Finds one registration by company id or by tenant id, with no partition-key filter.
 */
using Velvetro.Esir.DbContexts;
using Microsoft.EntityFrameworkCore;
using Velvetro.Framework.Domain;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Esir;

public class EsirRegistrationRepository : Repository<Registration, EsirDbContext>, IEsirRegistrationRepository
{
    public EsirRegistrationRepository(IServiceProvider serviceProvider)
        : base(serviceProvider) { }

    public async Task<Registration> GetCompanyRegistrationAsync(Guid companyId, CancellationToken cancellationToken)
    {
        // Returns null for an unregistered company and throws if two rows carry the same company
        // id.
        return await Data.SingleOrDefaultAsync(p => p.CompanyId == companyId, cancellationToken);
    }

    public async Task<Registration> GetTenantRegistrationAsync(Guid tenantId, CancellationToken cancellationToken)
    {
        return await Data.SingleOrDefaultAsync(p => p.TenantId == tenantId, cancellationToken);
    }
}
