/*
 * Registers the data-layer services for dependency injection and configures the database context
 * that the repositories resolve. Repositories are transient, so each resolution gets a new
 * instance, while the seeder lives once per scope.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Esir.DbContexts;
using Velvetro.Esir.Sync;
using Velvetro.Framework;

namespace Velvetro.Esir;

public class EsirClientDataBootstrapper : Bootstrapper
{
    public EsirClientDataBootstrapper(IServiceCollection services, IConfiguration configuration) : base(services,configuration)
    {
    }

    public override void RegisterMappings()
    {
        Services.AddTransient<IEsirSettingsRepository, EsirSettingsRepository>();
        Services.AddTransient<IEsirCashierRepository, EsirCashierRepository>();
        Services.AddTransient<IEsirRegistrationRepository, EsirRegistrationRepository>();
        Services.AddTransient<IEsirInvoiceRepository, EsirInvoiceRepository>();
        Services.AddTransient<IEsirInvoiceItemRepository, EsirInvoiceItemRepository>();
        Services.AddTransient<IEsirInvoiceResponseRepository, EsirInvoiceResponseRepository>();
        Services.AddTransient<ISyncHistoryRepository, SyncHistoryRepository>();

        Services.AddScoped<EsirClientSeeder>();
        // The options lambda runs when a context is first built, not at registration, so a missing
        // or blank connection string fails at first use of the context.
        Services.AddDbContext<EsirDbContext>(options =>
        {
            var connectionString = Configuration.GetValue<string?>(EsirSettingsKeys.SQL_CONNECTION_KEY);
            if (string.IsNullOrWhiteSpace(connectionString))
                throw new InvalidOperationException("No connection string found for key:azure-sql-esir");
        
            options.UseSqlite(connectionString, sqlOptions => 
            {
                // Queries that include collections run as separate SQL statements rather than one
                // joined query.
                sqlOptions.UseQuerySplittingBehavior(QuerySplittingBehavior.SplitQuery);
                // Applied migrations are tracked under this table name, so migrations run against
                // an existing database must keep it.
                sqlOptions.MigrationsHistoryTable("__esir_lite_migrations");
            });
        
            options.ConfigureWarnings(cfg => cfg.Throw()); 
            options.EnableSensitiveDataLogging(false);
        });
    }
}
