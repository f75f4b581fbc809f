/*
 * A partitioned settings store with a call for a tenant's default settings.
 */
using Velvetro.Framework.Domain.Partitions;

namespace Velvetro.Esir;

public interface IEsirSettingsRepository : IPartitionedRepository<Settings>
{
    Task<Settings> GetDefaultAsync(Guid tenantId, CancellationToken cancellationToken);
}
