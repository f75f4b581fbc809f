/*
 * Starts the application and reacts to shared state changes afterwards. The constructor takes the
 * global AppContext and subscribes to its PropertyChanged. When local data is flagged as not
 * synced, the data is reloaded. When connectivity changes while the API is connected, an AD_HOC sync
 * runs. InitAsync runs startup in a fixed order: it starts the network watcher, seeds three local
 * databases, starts the events subscriber and loads data. It then checks for updates and pings the
 * fiscal processor. InitDataAsync is the shared reload step used both at startup and by the
 * handler.
 */
using Microsoft.Extensions.Logging;
using Velvetro.Atlas.DbContexts;
using Velvetro.Esir.DbContexts;
using Velvetro.Esir.Enums;
using Velvetro.Mercury.DBContexts;
using Velvetro.Selmero.POS.Data;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;
using System.ComponentModel;
using System.Net.NetworkInformation;

namespace Velvetro.Selmero.POS
{
    public class AppInitializer
    {
        private readonly EsirClientSeeder esirSeeder;
        private readonly MercurySeeder mercurySeeder;
        private readonly AtlasSeeder atlasSeeder;
        private readonly ILogger<AppInitializer> logger;
        private readonly ISyncService syncService;
        private readonly ILicensingService licensingService;
        private readonly IApiTokenService apiTokenService;
        private readonly IPfrHealthService pfrHealthService;
        private readonly IAppUpdatingService appUpdatingService;
        private readonly IEventsSubscriber eventsSubscriber;
        /// <summary>
        /// Read from AppContext.Current rather than injected, so this class and every other user of
        /// that static share one state object.
        /// </summary>
        private readonly AppContext appContext;
        private readonly INetworkService networkService;

        public AppInitializer(
            EsirClientSeeder esirSeeder,
            MercurySeeder mercurySeeder,
            AtlasSeeder atlasSeeder,
            ILogger<AppInitializer> logger,
            ISyncService syncService,
            ILicensingService licensingService,
            IApiTokenService apiTokenService,
            IPfrHealthService pfrHealthService,
            IAppUpdatingService appUpdatingService,
            IEventsSubscriber eventsSubscriber,
            INetworkService networkService)
        {
            this.esirSeeder = esirSeeder;
            this.mercurySeeder = mercurySeeder;
            this.atlasSeeder = atlasSeeder;
            this.logger = logger;
            this.syncService = syncService;
            this.licensingService = licensingService;
            this.apiTokenService = apiTokenService;
            this.pfrHealthService = pfrHealthService;
            this.appUpdatingService = appUpdatingService;
            this.eventsSubscriber = eventsSubscriber;
            appContext = AppContext.Current;
            this.networkService = networkService;

            // PropertyChanged does not await this async handler, so the sync or reload runs after
            // the property setter has already returned.
            appContext.PropertyChanged += async (object? sender, PropertyChangedEventArgs ea) =>
                    {
                        switch (ea.PropertyName)
                        {
                            // Only a change to false triggers a reload; setting the flag to true
                            // does nothing.
                            case nameof(AppContext.IsLocalSynced):
                                if (appContext.IsLocalSynced)
                                    return;
                                await InitDataAsync();
                                break;

                            // The new InternetOnline value itself is not checked. The sync runs
                            // only when ApiStatus is CONNECTED_OK at the moment of the change.
                            case nameof(AppContext.InternetOnline):
                                if (appContext.ApiStatus.State == PredefinedConnectionState.CONNECTED_OK)
                                {
                                    logger.LogDebug($"{DateTime.UtcNow} [AppInitializer][InitAsync] -> (appContext.PropertyChanged) :: {ea.PropertyName}", new EventId(9999, nameof(AppInitializer)));
                                    await syncService.SyncAsync(appContext, PredefinedSyncType.AD_HOC);
                                }
                                break;

                            // Runs the same AD_HOC sync as the InternetOnline case, so a change to
                            // either property can start one.
                            case nameof(AppContext.ApiStatus):
                                if (appContext.ApiStatus.State == PredefinedConnectionState.CONNECTED_OK)
                                {
                                    logger.LogDebug($"{DateTime.UtcNow} [AppInitializer][InitAsync] -> (appContext.PropertyChanged) :: {ea.PropertyName}", new EventId(9999, nameof(AppInitializer)));
                                    await syncService.SyncAsync(appContext, PredefinedSyncType.AD_HOC);
                                }
                                break;
                        }
                    };
        }

        public async Task InitAsync()
        {
            logger.LogInformation($"{DateTime.UtcNow} [AppInitializer][InitAsync] -> START", new EventId(9999, nameof(AppInitializer)));

            // Every network address change re-runs networkService.InitAsync. The returned task is
            // not awaited here, and neither is the call below.
            NetworkChange.NetworkAddressChanged += (sender, ea) =>
            {
                networkService.InitAsync(appContext.CancellationToken);
            };
            networkService.InitAsync(appContext.CancellationToken);
            // The three seeders run one after another, each awaited, and all finish before
            // InitDataAsync loads any data.
            await esirSeeder.SeedAsync(appContext.CancellationToken);
            await mercurySeeder.SeedAsync(appContext.CancellationToken);
            await atlasSeeder.SeedAsync(appContext.CancellationToken);
            // Not awaited, so startup continues while the subscriber initialises.
            eventsSubscriber.InitAsync(appContext.CancellationToken);

            await InitDataAsync();

            await appUpdatingService.GetNewVersionAsync(appContext.CancellationToken);
            logger.LogInformation($"{DateTime.UtcNow} [AppInitializer][InitAsync] -> pfrHealthService.PingAsync()", new EventId(9999, nameof(AppInitializer)));
            await pfrHealthService.PingAsync();
            // In test mode the processor is connected right after the ping, using the fixed
            // argument shown.
            if (appContext.PfrTestMode)
            {
                logger.LogInformation($"{DateTime.UtcNow} [AppInitializer][InitAsync] -> pfrHealthService.ConnectAsync('0000')", new EventId(9999, nameof(AppInitializer)));
                await pfrHealthService.ConnectAsync("0000");
            }

            logger.LogInformation($"{DateTime.UtcNow} [AppInitializer][InitAsync] -> END", new EventId(9999, nameof(AppInitializer)));
        }

        /// <summary>
        /// Stops the fiscal processor health check while data is reloaded and restarts it
        /// afterwards. The restart happens in every case, including when no tenant is known.
        /// </summary>
        private async Task InitDataAsync()
        {
            await pfrHealthService.StopAsync();
            await syncService.InitLocalAsync(appContext);
            // With no TenantId, the token and licence steps are skipped and License keeps whatever
            // value it already had.
            if (appContext.TenantId != null)
            {
                await apiTokenService.InitAsync(appContext.TenantId.Value, appContext.CancellationToken);
                appContext.License = await licensingService.GetSubscriptionTicketAsync(appContext.TenantId.Value, appContext.CancellationToken);
            }

            // Not awaited, so InitDataAsync completes once the health check has been started, not
            // once it has run.
            pfrHealthService.StartAsync();
        }

        /// <summary>
        /// Stores any object as the current theme on the shared context without checking its type.
        /// </summary>
        public void SetTheme(object theme)
        {
            appContext.CurrentTheme = theme;
        }
    }
}
