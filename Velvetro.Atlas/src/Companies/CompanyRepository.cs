/*
 * Loads companies together with their Contact, either by id or by one identifier tried against
 * tax, national and budget company numbers.
 */
using Microsoft.EntityFrameworkCore;
using Velvetro.Atlas.Companies;
using Velvetro.Atlas.DbContexts;
using Velvetro.Framework;
using Velvetro.Framework.Domain;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;
using System;

namespace Velvetro.Atlas.Companies;

public class CompanyRepository : Repository<Company, AtlasDbContext>, ICompanyRepository
{
  public CompanyRepository(IServiceProvider serviceProvider): base(serviceProvider)
  {

  }
  /// <summary>
  /// Overrides the base lookup so that the Contact navigation is loaded along with the company.
  /// </summary>
  public override async Task<Company> GetAsync(Guid id, CancellationToken cancellationToken)
  {
    Guard.Check(id);
    return await Data.Include(p => p.Contact).SingleOrDefaultAsync(p => p.Id == id, cancellationToken);
  }
  public async Task<Company> GetAsync(string identifier, CancellationToken cancellationToken)
  {
    Guard.Check(identifier);

    // One value is compared to three columns. If it matches different companies through different
    // columns, SingleOrDefaultAsync throws, and no match returns null.
    return await Data.Include(p => p.Contact).SingleOrDefaultAsync(p => p.TaxIdentifier == identifier || p.NationalIdentifier == identifier || p.BudgetCompanyNumber == identifier, cancellationToken);
  }          
}
