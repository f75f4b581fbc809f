/*
 * Composes the till's services as App's ServiceMappings does: FrameworkCoreBootstrapper + Bootstraper
 * on an in-memory configuration whose three SQLite databases live in a temporary folder, the named
 * HTTP clients, and small doubles for the services that only the WPF project provides. It then runs
 * AppInitializer.InitAsync as the program does at start in development (a fresh install:
 * migrations, no tenant).
 * All classes that use AppContext (one static instance) belong to the "Pos" collection.
 */
using Xunit;
using System.Globalization;
using System.Net.Http.Headers;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Framework;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Telemetry;
using Velvetro.Esir;
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using Velvetro.Mercury.Enums;
using Velvetro.Selmero.POS.Data.Pfr;
using Velvetro.Selmero.POS;
using Velvetro.Selmero.POS.Data;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;
using Velvetro.Selmero.POS.Services.Printer;
using AppContext = Velvetro.Selmero.POS.AppContext;

namespace Velvetro.Tests.Pos;

[CollectionDefinition("Pos", DisableParallelization = true)]
public class PosCollection { }

public class PosFixture : IDisposable
{
    public string Folder { get; } = Directory.CreateTempSubdirectory("velvetro-pos-").FullName;
    public IConfigurationRoot Configuration { get; }
    public IServiceProvider Services { get; }
    public TestNotificationService Notifications { get; } = new();
    public TestNetworkService Network { get; } = new();

    private readonly string environment = Environment.GetEnvironmentVariable(FrameworkAppSettingKeys.APP_ENVIRONMENT);

    public PosFixture()
    {
        // A development run: no installer download from the vendor's CDN at start.
        Environment.SetEnvironmentVariable(FrameworkAppSettingKeys.APP_ENVIRONMENT, nameof(PredefinedEnvironment.DEVELOPMENT));
        Configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["sql-atlas-db"] = $"Data Source={Path.Combine(Folder, "atlas.db")}",
            ["sql-mercury-db"] = $"Data Source={Path.Combine(Folder, "mercury.db")}",
            ["azure-sql-esir"] = $"Data Source={Path.Combine(Folder, "esir.db")}",
            ["selmero-api-base"] = "http://127.0.0.1:5080",
        }).Build();

        var services = new ServiceCollection();
        services.AddSingleton<IConfiguration>(Configuration);
        services.AddLogging();
        services.AddTransient<AppInitializer>();
        services.AddSingleton<INavigationService, TestNavigationService>();
        services.AddSingleton<INotificationService>(Notifications);
        services.AddSingleton<ILocalizationService, TestLocalizationService>();
        services.AddTransient<IEventsSubscriber, TestEventsSubscriber>();
        services.AddSingleton<INetworkService>(Network);
        services.AddTransient<IPrintingService, PrintingService>();
        new FrameworkCoreBootstrapper(services, Configuration).RegisterMappings();
        new Bootstraper(services, Configuration).RegisterMappings();
        services.AddTransient<ITelemetryService, TestTelemetryService>();
        // The cloud clients read the base address each time one is created, as App's do.
        services.AddHttpClient(PredefinedHttpClientConfig.DEFAULT.ToString(), ApiClient);
        services.AddHttpClient(PredefinedHttpClientConfig.GENERAL.ToString(), ApiClient);
        services.AddHttpClient(PredefinedHttpClientConfig.SENTRY.ToString());
        services.AddHttpClient(EsirClientConstants.ESIR_ENDPOINT_KEY);
        services.AddTransient<IPfrHealthService, PfrHealthService>();
        Services = services.BuildServiceProvider();

        NewContext();
        Services.GetRequiredService<AppInitializer>().InitAsync().GetAwaiter().GetResult();
    }

    private void ApiClient(HttpClient client)
    {
        client.BaseAddress = new Uri(Configuration["selmero-api-base"]!);
        client.DefaultRequestHeaders.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
        if (!string.IsNullOrWhiteSpace(AppContext.Current.ApiToken))
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", AppContext.Current.ApiToken);
    }

    /// <summary>
    /// A fresh AppContext (AppContext.Init, as App.OnStartup does) for one test. The start-up
    /// context is never disposed: cancelling its fiscal-processor health loop ends in an exception
    /// out of an async void, which only WPF's dispatcher swallows. Contexts made here have no such
    /// loop and are disposed when the next one is made.
    /// </summary>
    public AppContext NewContext()
    {
        var previous = contexts.LastOrDefault();
        AppContext.Init(Configuration, Services.GetRequiredService<IApiTokenService>(), Notifications,
            Services.GetRequiredService<INavigationService>(), Services.GetRequiredService<ILocalizationService>());
        if (contexts.Count > 1) previous!.Dispose();
        contexts.Add(AppContext.Current);
        // The context's token timer ticks once at construction, on a pool thread; a tenant signed
        // in during that tick would have both refresh the token on the one EsirDbContext at once.
        Thread.Sleep(200);
        return AppContext.Current;
    }

    private readonly List<AppContext> contexts = new();

    /// <summary>
    /// Signs a tenant in with a token that does not expire during the test, so the context's
    /// refresh timer leaves the token service alone.
    /// </summary>
    public static void SignIn(AppContext context, Guid tenantId)
    {
        context.SetToken(new TokenResponseInfo
        {
            TenantId = tenantId,
            access_token = "test",
            expires_at = DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeMilliseconds()
        });
    }

    /// <summary>
    /// A fresh context of a signed-in till in test mode, with the fiscal processor's test tax rates
    /// (Ж 19, A 9 and the VAT-EXCL label C), a store (stored in Mercury, which products point at)
    /// and a cashier.
    /// </summary>
    public async Task<AppContext> NewTillAsync()
    {
        var context = NewContext();
        SignIn(context, Guid.NewGuid());
        var store = new BusinessUnit { Id = Guid.NewGuid(), Code = "S1", Name = "Store", PartitionKey = context.TenantId!.Value, LocationId = Guid.NewGuid(), TypeId = PredefinedBusinessUnitType.RETAIL };
        await Services.GetRequiredService<IBusinessUnitRepository>().AddAsync(store, context.CancellationToken);
        context.SelectedStore = store;
        context.SelectedCashier = new Cashier { Id = Guid.NewGuid(), Name = "Ana", PartitionKey = context.TenantId.Value, BusinessUnitId = store.Id };
        context.PfrTestMode = true;
        context.LpfrConfig = new PfrConfigInfo
        {
            Config = new PfrConfiguration(),
            Status = new PfrStatus
            {
                CurrentTaxRates = new PfrTaxRateDefinition
                {
                    TaxCategories = new List<PfrTaxCategory>
                    {
                        new() { Name = "VAT", OrderId = 1, CategoryType = "TaxOnNet", TaxRates = new List<PfrTaxRate> { new() { Label = "Ж", Rate = 19 }, new() { Label = "A", Rate = 9 } } },
                        new() { Name = "VAT-EXCL", OrderId = 2, CategoryType = "TaxOnNet", TaxRates = new List<PfrTaxRate> { new() { Label = "C", Rate = 0 } } },
                    }
                }
            }
        };
        return context;
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable(FrameworkAppSettingKeys.APP_ENVIRONMENT, environment);
        if (contexts.Count > 1) contexts[^1].Dispose();
        SqliteConnection.ClearAllPools();
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}

public class TestNotificationService : INotificationService
{
    public List<(string Title, string Message, PredefinedNotificationType Type)> Sent { get; } = new();

    public void NotifyAsync(string title, string message, PredefinedNotificationType type,
        Action onClick = null, Action onClose = null, TimeSpan? expiration = null, bool force = false)
    {
        lock (Sent) Sent.Add((title, message, type));
    }
}

public class TestNetworkService : INetworkService
{
    public bool ApiOnline { get; set; }
    public void InitAsync(CancellationToken cancellationToken) { }
    public Task<bool> PingApiAsync(CancellationToken cancellationToken) => Task.FromResult(ApiOnline);
}

public class TestLocalizationService : ILocalizationService
{
    public string GetLocalizedText(string key, CultureInfo cultureInfo = null)
        => Velvetro.Selmero.POS.i18n.Strings.ResourceManager.GetString(key, cultureInfo) ?? key;
}

public class TestNavigationService : INavigationService
{
    public object Frame { get; set; }
    public bool CanGoBack => false;
    public bool CanGoForward => false;
    public PredefinedNavigationDestination CurrentDestination { get; private set; }
    public EventHandler<PredefinedNavigationDestination> Navigated { get; set; }
    public bool Navigate(object view) => false;
    public bool Navigate(PredefinedNavigationDestination destination, bool clearHistory = false)
    {
        CurrentDestination = destination;
        return true;
    }
    public void GoBack() { }
    public void GoForward() { }
}

public class TestEventsSubscriber : IEventsSubscriber
{
    public void InitAsync(CancellationToken cancellationToken) { }
}

public class TestTelemetryService : ITelemetryService
{
    public TelemetryContext GetDefaultTelemetryContext(string correlationId = null) => new();
    public Task SendTelemetryEventAsync<T>(T eventData, CancellationToken cancellationToken) where T : TelemetryEvent => Task.CompletedTask;
}
