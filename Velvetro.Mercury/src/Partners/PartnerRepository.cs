/*
 * Looks up partners within one tenant by code, name, company or person, and keeps a fallback
 * partner with code "999999" that is created the first time it is asked for. Most lookups run in
 * SQL. The name search loads all of the tenant's partners and filters them in memory.
 */
using Velvetro.Framework.Domain.Partitions;
using Microsoft.EntityFrameworkCore;
using System;

namespace Velvetro.Mercury.Partners;

public class PartnerRepository : PartitionedRepository<Partner, Velvetro.Mercury.DBContexts.MercuryDbContext>, IPartnerRepository
{
    public PartnerRepository(IServiceProvider serviceProvider) : base(serviceProvider)
    {
    }

    /// <summary>
    /// Returns the tenant's fallback partner. When it does not exist yet, this builds it, stores it
    /// through the base repository and then returns it.
    /// </summary>
    public async Task<Partner> GetOrCreateDefaultAsync(Guid locationId, Guid companyId, Guid tenantId, CancellationToken cancellationToken)
    {
        var partner = await GetByCodeAsync(MercuryConstants.OTHERS_PARTNER_CODE, tenantId, cancellationToken);

        if (partner != null)
        {
            return partner;
        }

        // The new partner is linked to the given company only, and its customer-from date is the
        // current UTC time.
        partner = new Partner
        {
            PartitionKey = tenantId,
            Code = MercuryConstants.OTHERS_PARTNER_CODE,
            Name = "Ostali",
            CompanyId = companyId,
            CustomerFrom = DateTime.UtcNow,
            Note = "Automatski kreiran partner"
        };

        await AddOrUpdateAsync(partner, cancellationToken);
        return partner;
    }

    public async Task<IList<Partner>> GetAllAsync(Guid tenantId, CancellationToken cancellationToken)
    {
        return await Data
            .Where(p => p.PartitionKey == tenantId)
            .ToListAsync(cancellationToken);
    }

    public async Task<Partner> GetByCodeAsync(string code, Guid tenantId, CancellationToken cancellationToken)
    {
        return await Data.SingleOrDefaultAsync(p => p.Code == code && p.PartitionKey == tenantId, cancellationToken);
    }

    public async Task<IList<Partner>> GetByNameAsync(string name, Guid tenantId, CancellationToken cancellationToken)
    {
        // Loads every partner of the tenant so the case-insensitive substring match can run in
        // memory, leaving out partners without a name.
        var partners = await Data
            .Where(p => p.PartitionKey == tenantId)
            .ToListAsync(cancellationToken);

        return partners
            .Where(p => p.Name != null && p.Name.Contains(name, StringComparison.InvariantCultureIgnoreCase))
            .ToList();
    }

    public async Task<Partner> GetByCompanyIdAsync(Guid companyId, Guid tenantId, CancellationToken cancellationToken)
    {
        // Returns null when no partner has this company and throws when more than one does. Person
        // lookups follow the same rule.
        return await Data.SingleOrDefaultAsync(p => p.CompanyId == companyId && p.PartitionKey == tenantId, cancellationToken);
    }

    public async Task<Partner> GetByPersonIdAsync(Guid personId, Guid tenantId, CancellationToken cancellationToken)
    {
        return await Data.SingleOrDefaultAsync(p => p.PersonId == personId && p.PartitionKey == tenantId, cancellationToken);
    }
}
