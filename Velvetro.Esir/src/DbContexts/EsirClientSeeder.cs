/*
 * Brings the register's database schema up to date by applying pending EF Core migrations.
 * Failures go to the exception handling service and are rethrown only in Production.
 */
using Microsoft.EntityFrameworkCore;
using Velvetro.Framework;
using Velvetro.Framework.Data;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Logging;

namespace Velvetro.Esir.DbContexts;

public class EsirClientSeeder(EsirDbContext dbContext, IExceptionHandlingService exceptionHandlingService) : IDbContextSeeder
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
