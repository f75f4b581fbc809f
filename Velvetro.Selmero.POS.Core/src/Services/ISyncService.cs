/*
 * Declares a local initialization that returns a bool, and a sync run over an AppContext for a
 * given PredefinedSyncType.
 */
using Velvetro.Esir.Enums;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Services;

public interface ISyncService
{
    /// <summary>
    /// Initializes synchronization
    /// </summary>
    Task<bool> InitLocalAsync(AppContext appContext);

    /// <summary>
    /// Synchronization procedure
    /// </summary>
    Task SyncAsync(AppContext appContext, PredefinedSyncType syncType);
}
