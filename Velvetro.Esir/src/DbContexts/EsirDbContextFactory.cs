/*
 * Builds an EsirDbContext for design-time tools such as migrations. It points SQLite at a fixed
 * database file in the user's local application data folder and ignores args.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;

namespace Velvetro.Esir.DbContexts;

public class EsirDbContextFactory : IDesignTimeDbContextFactory<EsirDbContext>
{
    public EsirDbContext CreateDbContext(string[] args)
    {
        var fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "selmero-esir-v1.db");
        var optionsBuilder = new DbContextOptionsBuilder<EsirDbContext>();
        optionsBuilder.UseSqlite($"Data Source={fileName}");
        return new EsirDbContext(optionsBuilder.Options);
    }
}
