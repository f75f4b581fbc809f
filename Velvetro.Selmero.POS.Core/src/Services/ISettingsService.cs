/*
 * Declares saving API credentials with business unit and tenant ids, and clearing the stored
 * settings.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Services;

public interface ISettingsService
{
    Task UpdateAsync(string apiKey, string apiSecret, Guid businessUnitId, Guid tenantId, CancellationToken cancellationToken);
    Task ClearAsync(CancellationToken cancellationToken);
}
