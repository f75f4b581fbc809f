/*
 * Lists the general ledger account masters of one ledger type.
 */
using Microsoft.EntityFrameworkCore;
using Velvetro.Atlas.Accounting;
using Velvetro.Atlas.DbContexts;
using Velvetro.Atlas.Enums;
using Velvetro.Framework.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Atlas.Accounting;

public class GeneralLedgerAccountMasterRepository : Repository<GeneralLedgerAccountMaster, AtlasDbContext>, IGeneralLedgerAccountMasterRepository
{
  public GeneralLedgerAccountMasterRepository(IServiceProvider serviceProvider): base(serviceProvider)
  {

  }

  public async Task<IList<GeneralLedgerAccountMaster>> GetAllAsync(PredefinedGeneralLedgerType type, CancellationToken cancellationToken)
  {
    // Filters on TypeId alone, with no tenant partition involved. The list is unordered and empty
    // when no master has that type.
    return await Data.Where(p => p.TypeId == type)
        .ToListAsync(cancellationToken);
  }
}
