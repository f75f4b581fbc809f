/*
 * Tells the shared AppContext whether the machine is online, and whether the cloud API answers at
 * its base address (selmero-api-base). Both checks go through the framework's online awareness
 * service.
 */
using Microsoft.Extensions.Configuration;
using Velvetro.Framework.Net;

namespace Velvetro.Selmero.POS.Services;

public class NetworkService : INetworkService
{
    private readonly IOnlineAwarenessService onlineAwarenessService;
    private readonly IConfiguration configuration;

    public NetworkService(IOnlineAwarenessService onlineAwarenessService, IConfiguration configuration)
    {
        this.onlineAwarenessService = onlineAwarenessService;
        this.configuration = configuration;
    }

    public async void InitAsync(CancellationToken cancellationToken)
    {
        AppContext.Current.InternetOnline = await onlineAwarenessService.HasActiveInternetConnectionAsync(cancellationToken);
    }

    public Task<bool> PingApiAsync(CancellationToken cancellationToken)
    {
        return onlineAwarenessService.IsAliveAsync(new Uri(configuration.SafeGetValue(AppSettingsKeys.SELMERO_HOST_BASE_KEY)), cancellationToken);
    }
}
