/*
 * Finds the single SefData record whose budget company number, VAT registration code or
 * registration code equals a given value.
 */
using Velvetro.Atlas.DbContexts;
using Velvetro.Atlas.External;
using Velvetro.Framework.Domain;
using Microsoft.EntityFrameworkCore;
using System;

namespace Velvetro.Atlas.External;

public class SefDataRepository : Repository<SefData, AtlasDbContext>, ISefDataRepository
{
  public SefDataRepository(IServiceProvider serviceProvider): base(serviceProvider)
  {
           
  }

  public async Task<SefData> SearchAsync(string criteria, CancellationToken cancellationToken)
  {
    // If the value matches different records through different columns, SingleOrDefaultAsync
    // throws. No match returns null.
    return await Data.SingleOrDefaultAsync(p => p.BugetCompanyNumber == criteria || p.VatRegistrationCode == criteria || p.RegistrationCode == criteria, cancellationToken);
  }
}
