/*
 * Supplies EF Core design-time tools with a MercuryDbContext that uses SQLite at a fixed path; the
 * args array is never read.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using System;
using System.IO;

namespace Velvetro.Mercury.DBContexts;

public class MercuryDbContextFactory : IDesignTimeDbContextFactory<MercuryDbContext>
{
    public MercuryDbContext CreateDbContext(string[] args)
    {
        string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        string dbPath = Path.Combine(folder, "selmero-mercury-v1.db");

        var optionsBuilder = new DbContextOptionsBuilder<MercuryDbContext>();
        optionsBuilder.UseSqlite($"Data Source={dbPath}");

        return new MercuryDbContext(optionsBuilder.Options);
    }
}
