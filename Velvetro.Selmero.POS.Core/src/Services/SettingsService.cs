/*
 * Keeps the fiscal service API key and secret in the Esir settings table, where rows are keyed by
 * tenant through PartitionKey. UpdateAsync inserts or updates a tenant's row, and ClearAsync
 * deletes the table's only row.
 */
using Microsoft.EntityFrameworkCore;
using Velvetro.Esir;
using Velvetro.Esir.DbContexts;
using Velvetro.Framework.Enums;

namespace Velvetro.Selmero.POS.Services;

public class SettingsService : ISettingsService
{
   private readonly EsirDbContext esirDbContext;

   public SettingsService( EsirDbContext esirDbContext )
   {
      this.esirDbContext = esirDbContext;
   }

   public async Task ClearAsync( CancellationToken cancellationToken )
   {
      // Unlike UpdateAsync, this query does not filter by tenant, so SingleOrDefaultAsync throws
      // when the table holds more than one row. When the table is empty, nothing happens.
      var setting = await esirDbContext.Settings.SingleOrDefaultAsync( cancellationToken );
      if ( setting != null )
      {
         esirDbContext.Settings.Remove( setting );   
         await esirDbContext.SaveChangesAsync( cancellationToken );
      }
   }

   public async Task UpdateAsync( string apiKey, string apiSecret, Guid businessUnitId, Guid tenantId, CancellationToken cancellationToken )
   {
      var settings = await esirDbContext.Settings.SingleOrDefaultAsync( p => p.PartitionKey == tenantId, cancellationToken );
      bool newSettings = settings == null;
      // A new row gets the given business unit and the DARK theme. An existing row keeps its
      // business unit and theme, and only its key and secret change.
      settings ??= new Settings
      {
         PartitionKey = tenantId,
         BusinessUnitId = businessUnitId,
         Theme = PredefinedTheme.DARK
      };

      settings.ApiKey = apiKey;
      settings.ApiSecret = apiSecret;
      // Only a new row needs AddAsync. An existing one is tracked from the query, so
      // SaveChangesAsync writes its changed values.
      if ( newSettings )
      {
         await esirDbContext.Settings.AddAsync( settings, cancellationToken );
      }

      await esirDbContext.SaveChangesAsync( cancellationToken );
   }
}
