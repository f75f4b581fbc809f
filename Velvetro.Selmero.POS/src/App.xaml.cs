/*
 * Boots the till application. The constructor builds a generic host from appsettings.json, Sentry
 * logging and the registrations in ServiceMappings, and stores the host's provider on
 * ServicesProvider.Current. OnStartup resolves core services to initialise the shared AppContext,
 * starts the host so its hosted background checkers run, wires theme syncing and shows the main
 * window. On exit the host is stopped before the Exit event disposes the app context. Exceptions
 * on the UI dispatcher go to Sentry and are swallowed. ServiceMappings also defines named
 * HttpClients, some with a fixed retry schedule.
 */
using ControlzEx.Theming;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Velvetro.Framework;
using Velvetro.Selmero.POS.Config;
using Velvetro.Selmero.POS.Services;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Telemetry;
using Polly;
using Polly.Retry;
using Velvetro.Selmero.POS.ViewModels;
using Velvetro.Selmero.POS.ViewModels.Documents;
using Velvetro.Selmero.POS.ViewModels.Login;
using Velvetro.Selmero.POS.Services.Printer;
using Velvetro.Selmero.POS.ViewModels.Products;
using Velvetro.Selmero.POS.ViewModels.Sales;
using Velvetro.Selmero.POS.ViewModels.Settings;
using Sentry.Extensions.Logging;
using Velvetro.Tx;
using Microsoft.Extensions.DependencyInjection;

namespace Velvetro.Selmero.POS
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public static IHost Host { get; private set; }
        private MainWindow mainWindow = null;
        /// <summary>
        /// Latest theme reported by ThemeChanged; it stays null until that event fires and is used
        /// to style the main window once it exists.
        /// </summary>
        private Theme? currentTheme = null;

        public App()
        {
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            DispatcherUnhandledException += App_DispatcherUnhandledException;


            // The host builder runs app-configuration callbacks before service callbacks whatever
            // their order here, so context.Configuration already holds appsettings.json when the
            // mappings read it.
            Host = Microsoft.Extensions.Hosting.Host
                .CreateDefaultBuilder()
                .ConfigureServices((context, services) =>
                {
                    ServiceMappings.ConfigureMappings(services, context.Configuration);
                })
                .ConfigureAppConfiguration((context, configurationBuilder) =>
                {
                    configurationBuilder.AddConfiguration();
                    configurationBuilder.SetBasePath(context.HostingEnvironment.ContentRootPath);
                    // Sources added later override earlier ones for the same key, so the JSON file
                    // wins over AddConfiguration; optional false makes Build throw in this
                    // constructor when the file is missing.
                    configurationBuilder.AddJsonFile("appsettings.json", optional: false);
                })
                .ConfigureLogging((context, loggingBuilder) =>
                {
                    loggingBuilder.AddSentry(opt =>
                    {
                        opt.Dsn = "https://examplePublicKey@sentry.example/0";
                        opt.Debug = false;
                        // A rate of 1.0 samples every transaction.
                        opt.TracesSampleRate = 1.0;
                        // The environment name is lowercased, so DEVELOPMENT is reported as "development".
                        opt.Environment = ApplicationContext.Environment.ToString().ToLowerInvariant();
                        opt.Release = ApplicationContext.GetAppVersion();
                        opt.ServerName = ApplicationContext.MachineName;
                        opt.AttachStacktrace = true;
                    });
                }).Build();
            ServicesProvider.Current = Host.Services;
        }

        protected override async void OnStartup(StartupEventArgs e)
        {
            var configuration = ServicesProvider.GetService<IConfiguration>();
            var apiTokenService = ServicesProvider.GetService<IApiTokenService>();
            var notificationService = ServicesProvider.GetService<INotificationService>();
            var navigationService = ServicesProvider.GetService<INavigationService>();
            var localizationService = ServicesProvider.GetService<ILocalizationService>();

            // Must run before any named HttpClient is created, because their configure delegates
            // read ApiToken and TenantId from AppContext.Current.
            AppContext.Init(configuration, apiTokenService, notificationService, navigationService, localizationService);

            // Starting the host calls StartAsync on the hosted services registered in
            // ServiceMappings. The rest of this method resumes after the await on the UI
            // synchronization context.
            await Host.StartAsync();

            // Subscribed before SyncTheme so the change that the sync triggers is caught.
            // ChangeTheme may bring a different colour scheme, so Blue is applied again after it.
            ThemeManager.Current.ThemeChanged += (_, args) =>
            {
                currentTheme = args.NewTheme;
                ThemeManager.Current.ChangeTheme(this, args.NewTheme);
                ThemeManager.Current.ChangeThemeColorScheme(Application.Current, "Blue");
                mainWindow?.SetTheme(currentTheme);
            };
            // SyncTheme can raise ThemeChanged while mainWindow is still null, which is why the
            // handler uses a null-conditional call and the check further down reapplies the theme.
            ThemeManager.Current.ThemeSyncMode = ThemeSyncMode.SyncWithAppMode;
            ThemeManager.Current.SyncTheme();
            ThemeManager.Current.ChangeThemeColorScheme(Application.Current, "Blue");
            // MainWindow is transient, so this builds a new window together with its dependencies.
            mainWindow = ServicesProvider.GetService<MainWindow>();
            mainWindow.Show();

            if (currentTheme != null)
            {
                mainWindow.SetTheme(currentTheme);
            }

            // Runs only after the await above, so subscribers to the Startup event are raised
            // after the main window is already shown.
            base.OnStartup(e);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // base.OnExit raises the Exit event that the XAML wires to Application_Exit, so the
            // app context is disposed only after the host has stopped.
            Task.Run(() => Host.StopAsync()).GetAwaiter().GetResult();

            base.OnExit(e);
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            AppContext.Current.Dispose();
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Sentry.SentrySdk.CaptureException(e.Exception);
            // Marking the exception handled keeps the application running instead of letting WPF
            // terminate it.
            e.Handled = true;
        }
    }

    /// <summary>
    /// Registers every service, view model and named HttpClient. Navigation, notification and
    /// localization are singletons shared app-wide, while view models and helpers are transient and
    /// new on each resolve.
    /// </summary>
    public static class ServiceMappings
    {
        public static IServiceCollection ConfigureMappings(this IServiceCollection services, IConfiguration configuration)
        {
            // Hosted services start and stop with the host.
            services.AddHostedService<VersionCheckingService>();
            services.AddHostedService<CloudSyncCheckingService>();
            services.AddTransient<AppInitializer>();

            services.AddSingleton<INavigationService, NavigationService>();
            services.AddSingleton<INotificationService, NotificationService>();
            services.AddSingleton<ILocalizationService, LocalizationService>();
            services.AddSingleton<PfrErrorViewModel>();
            services.AddTransient<IEventsSubscriber, EventsSubscriber>();
            services.AddTransient<INetworkService, NetworkService>();
            services.AddTransient<ISecureStorage, SecureStorage>();
            services.AddTransient<IPrintingService, PrintingService>();

            // Both bootstrappers add to the same collection. When a service type is registered
            // more than once, resolving a single instance returns the last registration.
            new FrameworkCoreBootstrapper(services, configuration).RegisterMappings();
            new Bootstraper(services, configuration).RegisterMappings();
            new TxBootstrapper(services, configuration).RegisterMappings();

            services.AddTransient<MainWindow>();
            services.AddTransient<MainPageModel>();
            services.AddTransient<PointOfSaleViewModel>();
            services.AddTransient<PinEntryViewModel>();
            services.AddTransient<RegistrationPageModel>();
            services.AddTransient<FooterViewModel>();
            services.AddTransient<VerificationPageModel>();
            services.AddTransient<TaxesViewModel>();
            services.AddTransient<CurrentInvoiceHeaderViewModel>();
            services.AddTransient<CurrentInvoiceViewModel>();
            services.AddTransient<CurrentInvoiceItemViewModel>();
            services.AddTransient<ProductSelectorViewModel>();
            services.AddTransient<QuickShortcutsViewModel>();
            services.AddTransient<AdvancedPaymentViewModel>();
            services.AddTransient<AdvancedInvoiceViewModel>();
            services.AddTransient<CashierLoginPageModel>();
            services.AddTransient<StoreDetailsViewModel>();
            services.AddTransient<LpfrSettingsViewModel>();
            services.AddTransient<SettingsPageModel>();
            services.AddTransient<CashiersViewModel>();
            services.AddTransient<CompanyInfoViewModel>();
            services.AddTransient<SelmeroSettingsViewModel>();
            services.AddTransient<PrintSettingsViewModel>();
            services.AddTransient<PfrInfoViewModel>();
            services.AddTransient<GeneralSettingsViewModel>();
            services.AddTransient<AboutViewModel>();
            services.AddTransient<ProfileViewModel>();
            services.AddTransient<ProductShortcutViewModel>();
            services.AddTransient<ProductsViewModel>();
            services.AddTransient<PaymentPageModel>();
            services.AddTransient<DocumentsPageModel>();
            services.AddTransient<ITelemetryService, EsirTelemetryService>();

            // DEFAULT client: 5-second timeout, no retry policy and no nt-* headers. The configure
            // delegate runs each time a client is created, so the bearer token is the one present
            // at that moment and is left out while the token is blank.
            services.AddHttpClient(PredefinedHttpClientConfig.DEFAULT.ToString(), client =>
            {
                client.BaseAddress = new Uri(configuration.GetValue<string>(AppSettingsKeys.SELMERO_HOST_BASE_KEY));
                client.DefaultRequestVersion = System.Net.HttpVersion.Version20;
                client.Timeout = new TimeSpan(0, 0, 5);
                client.DefaultRequestHeaders.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                client.DefaultRequestHeaders.AcceptLanguage.Add(GetAcceptedLanguage());

                if (!string.IsNullOrWhiteSpace(AppContext.Current.ApiToken))
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", AppContext.Current.ApiToken);
                }
            });

            // GENERAL client: same base address, but with the environment-dependent timeout,
            // common headers and retries on transient failures. Those are network exceptions, 5xx
            // responses and 408.
            services.AddHttpClient(PredefinedHttpClientConfig.GENERAL.ToString(), client =>
            {
                client.BaseAddress = new Uri(configuration.GetValue<string>(AppSettingsKeys.SELMERO_HOST_BASE_KEY));
                client.DefaultRequestVersion = System.Net.HttpVersion.Version20;
                client.Timeout = GetDefaultTimeout();
                client.DefaultRequestHeaders.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                client.DefaultRequestHeaders.AcceptLanguage.Add(GetAcceptedLanguage());
                AddCommonHeaders(client.DefaultRequestHeaders);

                if (!string.IsNullOrWhiteSpace(AppContext.Current.ApiToken))
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", AppContext.Current.ApiToken);
                }
            })
            .AddTransientHttpErrorPolicy(DefaultRetryPolicy);

            // No base address is set, so callers must pass absolute URIs.
            services.AddHttpClient(PredefinedHttpClientConfig.SENTRY.ToString(), client =>
            {
                client.DefaultRequestVersion = System.Net.HttpVersion.Version20;
                client.Timeout = GetDefaultTimeout();
                client.DefaultRequestHeaders.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                client.DefaultRequestHeaders.AcceptLanguage.Add(GetAcceptedLanguage());
                AddCommonHeaders(client.DefaultRequestHeaders);
            })
            .AddTransientHttpErrorPolicy(DefaultRetryPolicy);

            // The ESIR client has no base address and no retry policy; it uses the quick timeout.
            services.AddHttpClient(EsirClientConstants.ESIR_ENDPOINT_KEY, client =>
            {
                client.DefaultRequestVersion = System.Net.HttpVersion.Version20;
                client.Timeout = GetQuickTimeout();
                client.DefaultRequestHeaders.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                client.DefaultRequestHeaders.AcceptLanguage.Add(GetAcceptedLanguage());
                AddCommonHeaders(client.DefaultRequestHeaders);
            });


            // The telemetry client that HttpTelemetryServiceProvider posts to when tx-debug is on.
            services.AddHttpClient(PredefinedHttpClientConfig.TxApi.ToString(), client =>
                client.BaseAddress = new Uri(configuration.SafeGetValue(FrameworkAppSettingKeys.HOST_TX_CONFIG_KEY)));

            services.AddTransient<IPfrHealthService, PfrHealthService>();

            return services;
        }

        private static StringWithQualityHeaderValue GetAcceptedLanguage() => StringWithQualityHeaderValue.Parse("sr-Cyrl-RS");

        /// <summary>
        /// Retries up to three times after the first attempt, waiting 1, 3 and then 5 seconds.
        /// HttpClient.Timeout covers the whole call including these retries: with the 30-second
        /// timeout, the 9 seconds of waiting leave about 21 seconds for all four attempts together.
        /// </summary>
        private static AsyncRetryPolicy<HttpResponseMessage> DefaultRetryPolicy(PolicyBuilder<HttpResponseMessage> policy)
        {
            return policy.WaitAndRetryAsync(new[]
            {
                TimeSpan.FromSeconds(1),
                TimeSpan.FromSeconds(3),
                TimeSpan.FromSeconds(5)
            });
        }

        private static void AddCommonHeaders(HttpRequestHeaders headers)
        {
            headers.Add("nt-version", ApplicationContext.GetAppVersion());
            headers.Add("nt-machine", ApplicationContext.MachineName);
            headers.Add("nt-env", ApplicationContext.Environment.ToString());
            // A null TenantId is sent as the default value of its type, converted to string.
            headers.Add("nt-tenant-id", AppContext.Current.TenantId.GetValueOrDefault().ToString());

            //security code quality improvements
            headers.Add("Referrer-Policy", "strict-origin-when-cross-origin");
            headers.Add("X-Content-Type-Options", "nosniff");
            headers.Add("X-XSS-Protection", "1; mode=block");
        }

        /// <summary>
        /// The DEVELOPMENT environment gets 5 minutes; every other environment gets 30 seconds.
        /// </summary>
        private static TimeSpan GetQuickTimeout()
        {
            return ApplicationContext.Environment == PredefinedEnvironment.DEVELOPMENT
                ? new TimeSpan(0, 5, 0)
                : new TimeSpan(0, 0, 30);
        }

        private static TimeSpan GetDefaultTimeout()
        {
            return ApplicationContext.Environment == PredefinedEnvironment.DEVELOPMENT
                ? new TimeSpan(0, 5, 0)
                : new TimeSpan(0, 0, 30);
        }
    }
}
