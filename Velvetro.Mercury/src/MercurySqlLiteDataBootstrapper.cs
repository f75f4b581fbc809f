/*
 * Registers the Mercury data layer with dependency injection: a scoped seeder, transient
 * repositories, the ledger entry factory, the document numbering service and a SQLite database
 * context. The connection string is read from configuration only when EF Core builds the context
 * options, so a missing value throws when the context is first resolved, not during registration.
 */
using Velvetro.Framework;
using Velvetro.Mercury.Accounting;
using Velvetro.Mercury.Auxiliary;
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using Velvetro.Mercury.Documents;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Mercury.Partners;
using Velvetro.Mercury.Products;

namespace Velvetro.Mercury;

public class MercurySqlLiteDataBootstrapper : Bootstrapper
{
    public MercurySqlLiteDataBootstrapper(
        IServiceCollection services,
        IConfiguration configuration)
        : base(services, configuration)
    {
    }

    public override void RegisterMappings()
    {
        // Scoped, so one seeder instance is shared within a single request or scope.
        Services.AddScoped<Velvetro.Mercury.DBContexts.MercurySeeder>();

        // Transient registrations give every consumer its own repository instance.
        Services.AddTransient<IPartnerRepository, PartnerRepository>();
        Services.AddTransient<IBusinessUnitRepository, BusinessUnitRepository>();
        Services.AddTransient<IGeneralLedgerAccountRepository, GeneralLedgerAccountRepository>();
        Services.AddTransient<IGeneralLedgerEntryRepository, GeneralLedgerEntryRepository>();
        Services.AddTransient<IGeneralLedgerEntryFactory, GeneralLedgerEntryFactory>();
        Services.AddTransient<IProductRepository, ProductRepository>();
        Services.AddTransient<IProductShortcutRepository, ProductShortcutRepository>();
        Services.AddTransient<IDocumentRepository, DocumentRepository>();
        Services.AddTransient<IDocumentIntegrationEventRepository, DocumentIntegrationEventRepository>();
        Services.AddTransient<Velvetro.Atlas.Documents.IDocumentNumberingService, DocumentNumberingService>();

        Services.AddDbContext<Velvetro.Mercury.DBContexts.MercuryDbContext>(options =>
        {
            var connectionString = Configuration.GetValue<string>(MercurySettingsKeys.SQL_CONNECTION_KEY);

            // Whitespace-only values are rejected as well as missing ones.
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new InvalidOperationException($"No connection string found for key:{MercurySettingsKeys.SQL_CONNECTION_KEY}");
            }

            options.UseSqlite(connectionString, sqlOptions =>
            {
                // Each included collection is loaded by its own SQL statement instead of one
                // joined query, which avoids rows repeating across several collection includes.
                sqlOptions.UseQuerySplittingBehavior(QuerySplittingBehavior.SplitQuery);

                // Keeps this context's applied-migration records in their own table, apart from EF
                // Core's default history table.
                sqlOptions.MigrationsHistoryTable("__mercury_lite_migrations");
            });

            // Every EF Core warning becomes an exception, so problems it would only log stop the
            // operation.
            options.ConfigureWarnings(cfg => cfg.Throw());
            options.EnableSensitiveDataLogging(false);
        });
    }
}
