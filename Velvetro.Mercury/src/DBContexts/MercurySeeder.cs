/*
 * Brings the database schema up to date by applying pending EF Core migrations. Failures go to the
 * exception handling service and are rethrown only in Production, so other environments keep
 * starting with an unmigrated database.
 */
using Microsoft.EntityFrameworkCore;
using Velvetro.Framework;
using Velvetro.Framework.Data;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Mercury.DBContexts;

public class MercurySeeder(MercuryDbContext dbContext, IExceptionHandlingService exceptionHandlingService) : IDbContextSeeder
{
    public async Task SeedAsync(CancellationToken cancellationToken)
    {
        try
        {
            await dbContext.Database.MigrateAsync(cancellationToken);
        }
        catch (Exception e)
        {
            exceptionHandlingService.HandleException(e);
            if (ApplicationContext.Environment == PredefinedEnvironment.PRODUCTION) throw;
        }
    }
}
