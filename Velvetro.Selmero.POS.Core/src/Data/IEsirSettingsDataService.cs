/*
 * Declares reading and updating the settings object. UpdateAsync returns a Settings instance once
 * the update completes.
 */
using Velvetro.Esir;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Data;

public interface IEsirSettingsDataService
{
    /// <summary>
    /// Gets eSir settings from API
    /// </summary>
    Task<Settings> GetSettingsAsync(CancellationToken cancellationToken);
    Task<Settings> UpdateAsync(Settings setting, CancellationToken cancellationToken);
}
