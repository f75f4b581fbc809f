/*
 * Connectivity checks: whether any network interface is up, and whether a host answers an HTTP
 * GET at all (any status counts as alive; no answer before the token is cancelled does not).
 */
using System.Net.NetworkInformation;

namespace Velvetro.Framework.Net;

public class OnlineAwarenessService : IOnlineAwarenessService
{
    private static readonly HttpClient httpClient = new();

    public Task<bool> HasActiveInternetConnectionAsync(CancellationToken cancellationToken)
    {
        return Task.FromResult(NetworkInterface.GetIsNetworkAvailable());
    }

    public async Task<bool> IsAliveAsync(Uri uri, CancellationToken cancellationToken)
    {
        try
        {
            using var response = await httpClient.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
            return true;
        }
        catch (Exception ex) when (ex is HttpRequestException or OperationCanceledException)
        {
            return false;
        }
    }
}
