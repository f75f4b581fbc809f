/*
 * Partitioned store of user settings, read per user and tenant: either all settings or one setting
 * by its key.
 */
using Velvetro.Framework.Domain.Partitions;

namespace Velvetro.Atlas.Settings;

public interface IUserSettingsRepository : IPartitionedRepository<UserSetting>
{
    Task<IList<UserSetting>> GetAllAsync(Guid userId, Guid tenantId, CancellationToken cancellationToken);
    Task<UserSetting> GetAsync(string key, Guid userId, Guid tenantId, CancellationToken cancellationToken);
}
