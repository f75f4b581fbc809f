/*
 * Reads one user's settings inside one tenant's partition, either all of them or a single entry by
 * key.
 */
using Microsoft.EntityFrameworkCore;
using Velvetro.Atlas.DbContexts;
using Velvetro.Atlas.Settings;
using Velvetro.Framework;
using Velvetro.Framework.Domain.Partitions;
using System;
using System.Collections.Generic;

namespace Velvetro.Atlas.Settings;

internal class UserSettingsRepository: PartitionedRepository<UserSetting, AtlasDbContext>, IUserSettingsRepository
{
  public UserSettingsRepository(IServiceProvider serviceProvider): base(serviceProvider)
  {
     
  }

  public async Task<IList<UserSetting>> GetAllAsync(Guid userId, Guid tenantId, CancellationToken cancellationToken)
  {
    // Returns an empty list, not null, when the user has nothing in that tenant, and no shared
    // default rows are merged in.
    return await Data.Where(p => p.UserId == userId && p.PartitionKey == tenantId)
      .ToListAsync(cancellationToken);
  }
  public async Task<UserSetting> GetAsync(string key, Guid userId, Guid tenantId, CancellationToken cancellationToken)
  {
    // Key, user and tenant together must pick at most one row. A second match makes
    // SingleOrDefaultAsync throw, and no match gives null.
    return await Data.SingleOrDefaultAsync(p => p.Key == key && p.UserId == userId && p.PartitionKey == tenantId, cancellationToken);
  }      
}
