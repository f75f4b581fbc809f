/*
 * Registers the app's services in the dependency injection container. Exception handling is the
 * only singleton; every other service is transient, so each resolution creates a new instance. The
 * three data libraries' bootstrappers then add their own registrations using the same collection
 * and configuration. RegisterMappings must run before the service provider is built, because later
 * registrations are not seen by an already built provider.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Atlas;
using Velvetro.Esir;
using Velvetro.Framework.Logging;
using Velvetro.Mercury;
using Velvetro.Selmero.POS.Data;
using Velvetro.Selmero.POS.Data.Pfr;
using Velvetro.Selmero.POS.Services;

namespace Velvetro.Selmero.POS
{

    /// <summary>
    /// Keeps the collection and configuration only to pass them to RegisterMappings and the nested
    /// bootstrappers.
    /// </summary>
    public class Bootstraper
    {
        private readonly IServiceCollection services;
        private readonly IConfiguration configuration;

        public Bootstraper(IServiceCollection services, IConfiguration configuration)
        {
            this.services = services;
            this.configuration = configuration;
        }

        public void RegisterMappings()
        {
            // One instance is kept for the provider's lifetime, so every consumer shares the same
            // exception handler.
            services.AddSingleton<IExceptionHandlingService, ExceptionHandlingService>();

            // Transient services hold no state between consumers. Anything that must be shared,
            // such as AppContext, lives outside the container.
            services.AddTransient<IApiTokenService, ApiTokenService>();
            services.AddTransient<IAppUpdatingService, AppUpdatingService>();
            services.AddTransient<ILocationsDataService, LocationsDataService>();
            services.AddTransient<IAuthDataService, AuthDataService>();
            services.AddTransient<IBusinessUnitDataService, BusinessUnitDataService>();
            services.AddTransient<ICashiersDataService, CashiersDataService>();
            services.AddTransient<ICompanyDataService, CompanyDataService>();
            services.AddTransient<IDocumentsDataService, DocumentsDataService>();
            services.AddTransient<IEsirSettingsDataService, EsirSettingsDataService>();
            services.AddTransient<IEsirRegistrationDataService, EsirRegistrationDataService>();
            services.AddTransient<IEsirInvoicesDataService, EsirInvoicesDataService>();
            services.AddTransient<IEsirLicenseDataService, EsirLicenseDataService>();
            services.AddTransient<IMeDataService, MeDataService>();
            services.AddTransient<IProductsDataService, ProductsDataService>();
            services.AddTransient<IPfrDataService, PfrDataService>();
            services.AddTransient<ISyncHistoryDataService, SyncHistoryDataService>();
            // Each consumer, for example AppInitializer, receives its own SyncService instance.
            services.AddTransient<ISyncService, SyncService>();
            services.AddTransient<ISettingsService, SettingsService>();
            services.AddTransient<IInvoiceCreationService, InvoiceCreationService>();
            services.AddTransient<IProductImportingService, ProductImportingService>();
            services.AddTransient<IProductExportingService, ProductExportingService>();
            services.AddTransient<IQuoteFinishingService, QuoteFinishingService>();
            services.AddTransient<ILicensingService, LicensingService>();
            services.AddTransient<IArchiveDataService, ArchiveDataService>();

            // These run after the registrations above. If they register an interface that is
            // already listed here, a plain resolve returns their later registration.
            new MercurySqlLiteDataBootstrapper(services, configuration).RegisterMappings();
            new EsirClientDataBootstrapper(services, configuration).RegisterMappings();
            new AtlasSqlLiteDataBootstrapper(services, configuration).RegisterMappings();
        }
    }
}
