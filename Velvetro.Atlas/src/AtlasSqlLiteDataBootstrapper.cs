/*
 * Wires the data layer into dependency injection. Each repository interface maps to its
 * SQLite-backed class, alongside the seeder, a memory cache and the EF Core context.
 * RegisterMappings overrides the Bootstrapper hook and works on the Services and Configuration
 * passed to the constructor. The context reads its connection string from configuration under
 * AtlasSettingsKeys.SQL_CONNECTION_KEY whenever its options are built.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Atlas.Accounting;
using Velvetro.Atlas.Banks;
using Velvetro.Atlas.Companies;
using Velvetro.Atlas.DbContexts;
using Velvetro.Atlas.Documents;
using Velvetro.Atlas.External;
using Velvetro.Atlas.Locations;
using Velvetro.Atlas.MeasurementUnits;
using Velvetro.Atlas.People;
using Velvetro.Atlas.Settings;
using Velvetro.Atlas.TaxExemptionReasons;
using Velvetro.Framework;


namespace Velvetro.Atlas;

public class AtlasSqlLiteDataBootstrapper: Bootstrapper
{
  public AtlasSqlLiteDataBootstrapper(IServiceCollection services, IConfiguration configuration) : base(services, configuration)
  {

  }

  public override void RegisterMappings()
  {

    // Core

    Services.AddTransient<ILocationRepository, LocationRepository>();

    Services.AddTransient<IBankRepository, BankRepository>();

    Services.AddTransient<ICompanyRepository, CompanyRepository>();
    Services.AddTransient<IPeopleRepository, PeopleRepository>();
    Services.AddTransient<ISefDataRepository, SefDataRepository>();
    Services.AddTransient<IKjbDataRepository, KjbDataRepository>();
    Services.AddTransient<IUserSettingsRepository, UserSettingsRepository>();
    Services.AddTransient<IGeneralLedgerAccountMasterRepository, GeneralLedgerAccountMasterRepository>();
    Services.AddTransient<IGeneralLedgerAccountSchemaRepository, GeneralLedgerAccountSchemaRepository>();

    Services.AddTransient<IDocumentTypeRepository, DocumentTypeRepository>();
    Services.AddTransient<ITaxExemptionReasonRepository, TaxExemptionReasonRepository>();

    Services.AddTransient<IMeasurementUnitRepository, MeasurementUnitRepository>();

    Services.AddTransient<AtlasSeeder>();


    Services.AddMemoryCache();

    // Both the context and its options are scoped, so this lambda runs when a scope first needs
    // them. A missing or blank connection string therefore throws InvalidOperationException at
    // that moment, not during registration.
    Services.AddDbContext<AtlasDbContext>(options =>    {
      var connectionString = Configuration.GetValue<string>(AtlasSettingsKeys.SQL_CONNECTION_KEY);
      if(string.IsNullOrWhiteSpace(connectionString)) {
        throw new InvalidOperationException("No connection string found for key:" + AtlasSettingsKeys.SQL_CONNECTION_KEY);
      }
      options.UseSqlite(connectionString,  sqlOptions => {
       // Split queries load each Include through its own SQL statement instead of one joined
       // query, as with a company's Contact.
       sqlOptions.UseQuerySplittingBehavior(QuerySplittingBehavior.SplitQuery);
       // EF Core records applied migrations in this table, so renaming it makes an existing
       // database look unmigrated.
       sqlOptions.MigrationsHistoryTable("__atlas_lite_migrations");
     });       
      
     options.ConfigureWarnings(cfg => cfg.Throw());      
     options.EnableSensitiveDataLogging(false);
   },  ServiceLifetime.Scoped,  ServiceLifetime.Scoped);
  }
}
