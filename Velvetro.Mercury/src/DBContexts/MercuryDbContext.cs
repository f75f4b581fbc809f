/*
 * Defines the Entity Framework Core model for the Mercury tables. The DbSet properties expose the
 * root entities, OnConfiguring turns one query warning into an exception, and OnModelCreating maps
 * enums to text, amounts to decimal(18, 4) columns and nested value objects to owned types. It
 * also enforces per-tenant uniqueness through composite indexes that start with PartitionKey.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Velvetro.Framework;
using Velvetro.Framework.Enums;
using Velvetro.Mercury.Accounting;
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using Velvetro.Mercury.Documents;
using Velvetro.Mercury.Enums;
using Velvetro.Mercury.Partners;
using Velvetro.Mercury.Payments;
using Velvetro.Mercury.Products;

namespace Velvetro.Mercury.DBContexts;

public class MercuryDbContext(DbContextOptions<MercuryDbContext> options) : DbContext(options)
{
    #region Adding DbSets    
    /// <summary>
    /// The null! initializers only silence nullable warnings, because the DbContext base
    /// constructor assigns these set properties at runtime.
    /// </summary>
    public virtual DbSet<BusinessUnit> BusinessUnits { get; set; } = null!;
    public virtual DbSet<Partner> Partners { get; set; } = null!;
    public virtual DbSet<PaymentOrder> PaymentOrders { get; set; } = null!;
    public virtual DbSet<Product> Products { get; set; } = null!;
    public virtual DbSet<ProductShortcut> ProductShortcuts { get; set; } = null!;
    public virtual DbSet<GeneralLedgerEntry> GeneralLedgerEntries { get; set; } = null!;
    public virtual DbSet<GeneralLedgerAccount> GeneralLedgerAccount { get; set; } = null!;
    public virtual DbSet<Document> Documents { get; set; } = null!;
    public virtual DbSet<DocumentIntegrationEvent> DocumentIntegrationEvents { get; set; } = null!;
    #endregion

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        base.OnConfiguring(optionsBuilder);
        // Loading two or more collection navigations in one query without split queries normally
        // only logs a warning. Throw makes such row-multiplying queries fail when they execute.
        optionsBuilder
            .ConfigureWarnings(w => w.Throw(RelationalEventId.MultipleCollectionIncludeWarning));
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);

        #region Configuring properties

        // Stores the enum member name as text. Renaming or removing a member breaks reading rows
        // saved under the old name, while reordering members is harmless.
        modelBuilder.Entity<PaymentOrder>()
            .Property(p => p.DocumentTypeId).HasConversion<string>(new EnumToStringConverter<PredefinedDocumentType>());
       
        // PaymentTransaction, like the other types configured here without a DbSet, is added to
        // the model by this Entity call itself.
        var paymentTransactionBuilder = modelBuilder.Entity<PaymentTransaction>();
        // Payer and Payee have no key or table of their own. By EF Core convention their
        // properties become columns of the PaymentTransaction table, prefixed with the navigation
        // name.
        paymentTransactionBuilder.OwnsOne(p => p.Payer);
        paymentTransactionBuilder.OwnsOne(p => p.Payee);

        paymentTransactionBuilder.Property(p => p.Currency).HasConversion(new EnumToStringConverter<PredefinedCurrencyType>());
        paymentTransactionBuilder.Property(p => p.Code).HasConversion(new EnumToStringConverter<PredefinedPaymentCode>());
        // Declares the column as decimal(18, 4), meaning up to 18 digits with 4 after the point,
        // for example 12345.6789. The same declaration repeats for every amount and quantity
        // column below.
        paymentTransactionBuilder.Property(p => p.Amount).HasColumnType("decimal(18, 4)");

        var partnerBuilder = modelBuilder.Entity<Partner>();

        // Codes are unique per tenant, not globally. Two tenants may both use partner code P1, but
        // a second P1 with the same PartitionKey makes SaveChanges fail on the unique index.
        partnerBuilder
            .HasIndex(p => new
            {
                p.PartitionKey, 
                p.Code
            })
            .IsUnique();
        
        // This is a separate rule: each CompanyId may appear at most once per tenant.
        partnerBuilder
            .HasIndex(p => new
            {
                p.PartitionKey,
                p.CompanyId
            })
            .IsUnique();       
        
        var partnerContactBuilder = modelBuilder.Entity<PartnerContact>();
        partnerContactBuilder.Property(p => p.ContactType).HasConversion(new EnumToStringConverter<PredefinedContactType>());
        
        var businessUnitBuilder = modelBuilder.Entity<BusinessUnit>();
        // Because TypeId is part of the key, one tenant can reuse a code across business unit
        // types but not within the same type.
        businessUnitBuilder
            .HasIndex(p => new
            {
                p.PartitionKey,
                p.TypeId,
                p.Code
            })
            .IsUnique();
        businessUnitBuilder.Property(p => p.TypeId).HasConversion(new EnumToStringConverter<PredefinedBusinessUnitType>());         
        
        var generalLedgerEntryBuilder = modelBuilder.Entity<GeneralLedgerEntry>();
        generalLedgerEntryBuilder.Property(p => p.Status).HasConversion(new EnumToStringConverter<PredefinedDocumentStatus>());
        generalLedgerEntryBuilder.Property(p => p.DocumentType).HasConversion(new EnumToStringConverter<PredefinedDocumentType>());
        
        var generalLedgerTransactionBuilder = modelBuilder.Entity<GeneralLedgerTransaction>();
        generalLedgerTransactionBuilder.Property(p => p.Credit).HasColumnType("decimal(18, 4)");
        generalLedgerTransactionBuilder.Property(p => p.Debit).HasColumnType("decimal(18, 4)");
        
        var productBuilder = modelBuilder.Entity<Product>();

        productBuilder.Property(p => p.MeasurementUnitId).HasConversion(new EnumToStringConverter<PredefinedMeasurementUnit>());
        productBuilder.Property(p => p.TaxId).HasConversion(new EnumToStringConverter<PredefinedProductTax>());
        productBuilder.Property(p => p.QuantityCritical).HasColumnType("decimal(18, 4)");
        productBuilder.Property(p => p.QuantityMinimal).HasColumnType("decimal(18, 4)");
        productBuilder.Property(p => p.Price).HasColumnType("decimal(18, 4)");
        
        var documentBuilder = modelBuilder.Entity<Document>();
        // The same number may be used by different document types of one tenant, but not twice
        // within one type.
        documentBuilder
            .HasIndex(p => new
            {
                p.PartitionKey,
                p.DocumentTypeId,
                p.Number
            })
            .IsUnique();

        documentBuilder.OwnsOne(p => p.IntegrationInfo);
        documentBuilder.Property(p => p.DocumentTypeId).HasConversion(new EnumToStringConverter<PredefinedDocumentType>());
        documentBuilder.Property(p => p.Status).HasConversion(new EnumToStringConverter<PredefinedDocumentStatus>());

        var documentItemBuilder = modelBuilder.Entity<DocumentItem>();
        documentItemBuilder.Property(p => p.TaxPercentage).HasColumnType("decimal(18, 4)");
        documentItemBuilder.Property(p => p.InputDiscount).HasColumnType("decimal(18, 4)");
        documentItemBuilder.Property(p => p.InputPrice).HasColumnType("decimal(18, 4)");
        documentItemBuilder.Property(p => p.InputQuantity).HasColumnType("decimal(18, 4)");
        documentItemBuilder.Property(p => p.InputTax).HasColumnType("decimal(18, 4)");
        documentItemBuilder.Property(p => p.OutputDiscount).HasColumnType("decimal(18, 4)");
        documentItemBuilder.Property(p => p.OutputPrice).HasColumnType("decimal(18, 4)");
        documentItemBuilder.Property(p => p.OutputQuantity).HasColumnType("decimal(18, 4)");
        documentItemBuilder.Property(p => p.OutputTax).HasColumnType("decimal(18, 4)");
        documentItemBuilder.Property(p => p.OutputProfit).HasColumnType("decimal(18, 4)");

        #endregion
    }
}
