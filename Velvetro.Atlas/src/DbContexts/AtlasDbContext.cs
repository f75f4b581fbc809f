/*
 * Maps the application's SQLite database with EF Core: each DbSet becomes a table, OnConfiguring
 * turns the multiple-collection-include warning into an error, and OnModelCreating adds indexes,
 * owned types and enum conversions. Many enum columns are stored as member names rather than
 * numbers, so the stored text depends on the enum declarations. Options arrive through the
 * constructor, from the design-time factory or another caller.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.Extensions.Logging;
using Velvetro.Atlas.Accounting;
using Velvetro.Atlas.Companies;
using Velvetro.Atlas.Documents;
using Velvetro.Atlas.External;
using Velvetro.Atlas.Locations;
using Velvetro.Atlas.MeasurementUnits;
using Velvetro.Atlas.People;
using Velvetro.Atlas.Settings;
using Velvetro.Atlas.TaxExemptionReasons;

namespace Velvetro.Atlas.DbContexts;

public class AtlasDbContext : DbContext
{
    /// <summary>
    /// The provider and connection come only from these options, since OnConfiguring adds neither.
    /// </summary>
    public AtlasDbContext(DbContextOptions<AtlasDbContext> options)
        : base(options)
    {
    }

    // External
    public virtual DbSet<SefData> SefData { get; set; }
    public virtual DbSet<KjbData> KjbData { get; set; }

    // Core
    public virtual DbSet<Person> People { get; set; }
    public virtual DbSet<Company> Companies { get; set; }
    public virtual DbSet<DocumentType> DocumentTypes { get; set; }
    public virtual DbSet<Location> Locations { get; set; }
    public virtual DbSet<UserSetting> UserSettings { get; set; }


    // Accounting
    public virtual DbSet<GeneralLedgerAccountMaster> GeneralLedgerAccountMasters { get; set; }
    public virtual DbSet<GeneralLedgerAccountSchema> GeneralLedgerAccountSchemas { get; set; }

   
    public virtual DbSet<TaxExemptionReason> TaxExemptionReasons { get; set; }
    public virtual DbSet<MeasurementUnit> MeasurementUnits { get; set; }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        base.OnConfiguring(optionsBuilder);

        // Any query that includes two or more collection navigations in single-query mode now
        // throws instead of logging, so such queries must be split or rewritten before they run.
        optionsBuilder.ConfigureWarnings(w =>
            w.Throw(RelationalEventId.MultipleCollectionIncludeWarning));
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);

        modelBuilder.Entity<KjbData>(b =>
        {
            // Only JbbkIdentifier is unique; the tax and national identifier indexes speed lookups
            // but allow repeats.
            b.HasIndex(p => p.JbbkIdentifier).IsUnique();
            b.HasIndex(p => p.TaxIdentifier);
            b.HasIndex(p => p.NationalIdentifier);
        });

        modelBuilder.Entity<SefData>(b =>
        {
            b.HasIndex(p => p.BugetCompanyNumber);
            b.HasIndex(p => p.VatRegistrationCode);
            b.HasIndex(p => p.RegistrationCode);
        });

        modelBuilder.Entity<TaxExemptionReason>(b =>
        {
            b.HasIndex(p => p.ReasonId).IsUnique();
            // Category is saved as its enum member name, so renaming a member leaves older rows
            // unreadable.
            b.Property(p => p.Category)
                .HasConversion(new EnumToStringConverter<Framework.Enums.PredefinedTaxCategory>());
        });


        // Person
        modelBuilder.Entity<Person>(e =>
        {
            // The same identification number may appear once per identity type, e.g. under two
            // different types but not twice under one.
            e.HasIndex(p => new { p.IdentityTypeId, p.IdentificationNumber }).IsUnique();

            e.Property(p => p.IdentityTypeId)
                .HasConversion(new EnumToStringConverter<Framework.Enums.PredefinedIdentityType>());
        });

      

        // Company
        modelBuilder.Entity<Company>(e =>
        {
            // NationalIdentifier is also unique on its own at the index below, so two companies
            // never share it even when the other two fields differ.
            e.HasIndex(p => new { p.TaxIdentifier, p.NationalIdentifier, p.BudgetCompanyNumber })
                .IsUnique();


            // Contact is owned: it has no DbSet or key of its own and is saved and loaded with its
            // Company row.
            e.OwnsOne(p => p.Contact);
            e.OwnsOne(p => p.Address); // This means that the address properties map into this table

            e.Property(p => p.Type)
                .HasConversion(new EnumToStringConverter<Framework.Enums.PredefinedCompanyType>());

            e.Property(p => p.Status)
                .HasConversion(new EnumToStringConverter<PredefinedCompanyStatus>());

            e.HasIndex(p => p.NationalIdentifier)
               .IsUnique();
        });

        modelBuilder.Entity<Location>().Property(p => p.Type).HasConversion(new EnumToStringConverter<PredefinedLocationType>());

        modelBuilder.Entity<GeneralLedgerAccountMaster>().Property(p => p.TypeId).HasConversion(new EnumToStringConverter<Enums.PredefinedGeneralLedgerType>());
        modelBuilder.Entity<DocumentType>().Property(p => p.TypeId).HasConversion(new EnumToStringConverter<Framework.Enums.PredefinedDocumentType>());

        modelBuilder.Entity<GeneralLedgerAccountSchema>(e =>
        {
            e.Property(p => p.Schema).HasConversion(new EnumToStringConverter<Enums.PredefinedGeneralLedgerAccountSchema>());
        });



        modelBuilder.Entity<MeasurementUnit>(e =>
        {
            // The unique index sits on the converted text, so each predefined unit code can be
            // stored only once.
            e.HasIndex(p => p.Code).IsUnique();
            e.Property(p => p.Code).HasConversion(new EnumToStringConverter<Framework.Enums.PredefinedMeasurementUnit>());
        });
    }
}
