/*
 * Supplies EF Core design-time tools with an AtlasDbContext that uses SQLite at a fixed path; the
 * args array is never read.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using System;
using System.IO;

namespace Velvetro.Atlas.DbContexts;

public class AtlasDbContextFactory : IDesignTimeDbContextFactory<AtlasDbContext>
{
    public AtlasDbContext CreateDbContext(string[] args)
    {
        string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        // Changing this file name makes the tools open or create a different database file.
        string dbPath = Path.Combine(folder, "selmero-atlas-v1.db");

        // Require EntityFrameworkCore.Design package

        var optionsBuilder = new DbContextOptionsBuilder<AtlasDbContext>();

        optionsBuilder.UseSqlite($"Data Source={dbPath}");


        return new AtlasDbContext(optionsBuilder.Options);
    }
}
