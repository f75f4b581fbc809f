/*
 * Finds people by identity number and type, by exact first and family name, or by a name fragment,
 * lowering both sides for every name comparison.
 */
using Microsoft.EntityFrameworkCore;
using Velvetro.Atlas.DbContexts;
using Velvetro.Atlas.People;
using Velvetro.Framework;
using Velvetro.Framework.Domain;
using Velvetro.Framework.Enums;
using System;
using System.Collections.Generic;

namespace Velvetro.Atlas.People;

public class PeopleRepository : Repository<Person, AtlasDbContext>, IPeopleRepository
{
  public PeopleRepository(IServiceProvider serviceProvider): base(serviceProvider)
  {
     
  }
  public async Task<Person> GetAsync(string identificationNumber, PredefinedIdentityType identityType, CancellationToken cancellationToken)
  {
    // Number and identity type together must match at most one person. Duplicates make
    // SingleOrDefaultAsync throw, and no match gives null.
    return await Data.SingleOrDefaultAsync(p => p.IdentificationNumber == identificationNumber && p.IdentityTypeId == identityType, cancellationToken);
  }

  public async Task<IList<Person>> GetAsync(string firstName, string familyName, CancellationToken cancellationToken)
  {
    // Both the arguments and the columns are lowered, so "ana" and "ANA" look for the same rows.
    firstName = firstName?.ToLower();
    familyName = familyName?.ToLower();

    return await Data.Where(p => p.FirstName.ToLower() == firstName && p.FamilyName.ToLower() == familyName).ToListAsync(cancellationToken);
  }

  public async Task<IList<Person>> Search(string name, CancellationToken cancellationToken)
  {
    name = name?.ToLower();

    // A row matches when either name contains the fragment, so "an" finds a first name "Ana" or a
    // family name containing "an". Results come back unordered.
    return await Data.Where(p => p.FirstName.ToLower().Contains(name) || p.FamilyName.ToLower().Contains(name)).ToListAsync(cancellationToken);
  }
}
