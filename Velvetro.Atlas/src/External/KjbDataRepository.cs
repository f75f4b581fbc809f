/*
 * Reads external KjbData records, either one by JbbkIdentifier or all whose identifiers match a
 * value.
 */
using Velvetro.Atlas.DbContexts;
using Velvetro.Atlas.External;
using Velvetro.Framework.Domain;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;

namespace Velvetro.Atlas.External;

public class KjbDataRepository : Repository<KjbData, AtlasDbContext>, IKjbDataRepository
{
  public KjbDataRepository(IServiceProvider serviceProvider): base(serviceProvider)
  {
           
  }

  public async Task<KjbData> GetAsync(string jbbkIdentifier, CancellationToken cancellationToken)
  {
    // At most one row may carry the identifier. Two make SingleOrDefaultAsync throw.
    return await Data.SingleOrDefaultAsync(p => p.JbbkIdentifier == jbbkIdentifier, cancellationToken);
  }

  public async Task<IList<KjbData>> SearchAsync(string criteria, CancellationToken cancellationToken)
  {
    // One value is tried exactly against three identifier columns, so it can return several
    // records or none.
    return await Data.Where(p => p.JbbkIdentifier == criteria || p.TaxIdentifier == criteria || p.NationalIdentifier == criteria).ToListAsync(cancellationToken);
  }
}
