/*
 * Contract for connectivity checks: one asks whether any connection exists at all, the other
 * probes a given host. Both are async and take a cancellation token, which the IsAliveAsync doc
 * treats as the timeout, so callers limit the wait by cancelling.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Framework.Net;

public interface IOnlineAwarenessService
{
    /// <summary>
    /// Check's if application is connected to the internet, or at least if there is any connection available.
    /// </summary>
    /// <returns>
    /// True if there is a connection available.
    /// False if there is no connection whatsoever.
    /// </returns>
    Task<bool> HasActiveInternetConnectionAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Execute calls on given host.
    /// </summary>
    /// <param name="uri">Ping node server</param>
    /// <param name="cancellationToken">timeout token</param>
    /// <returns>Node server status</returns>
    Task<bool> IsAliveAsync(Uri uri, CancellationToken cancellationToken);
}
