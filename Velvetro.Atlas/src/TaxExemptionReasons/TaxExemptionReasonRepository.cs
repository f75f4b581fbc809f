/*
 * Looks up a tax exemption reason by its ReasonId through the Data query inherited from
 * Repository.
 */
using Microsoft.EntityFrameworkCore;
using Velvetro.Atlas.DbContexts;
using Velvetro.Framework.Domain;
using System;
using System.Linq;
using System.Threading.Tasks;
using Velvetro.Atlas.TaxExemptionReasons;
using Velvetro.Framework;

namespace Velvetro.Atlas.TaxExemptionReasons;

public class TaxExemptionReasonRepository : Repository<TaxExemptionReason, AtlasDbContext>, ITaxExemptionReasonRepository
{
  public TaxExemptionReasonRepository(IServiceProvider serviceProvider) : base(serviceProvider)
  {
                
  }

  public async Task<TaxExemptionReason> GetAsync(int reasonId, CancellationToken cancellationToken)
  {
    // Returns null when no row has the id. SingleOrDefaultAsync throws if two rows share it.
    return await Data.Where(p => p.ReasonId == reasonId)
      .SingleOrDefaultAsync(cancellationToken);
  }
}
