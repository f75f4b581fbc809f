/*
 * Maps the register's entities onto SQLite tables through the DbSets. OnModelCreating adds
 * per-entity rules: enums stored as text, decimal column types, unique indexes and an owned
 * advance-payment value. Options, including the connection, come from the caller or from the
 * design-time factory.
 */
using Microsoft.EntityFrameworkCore;
using Velvetro.Esir.Invoices;
using Velvetro.Esir.Sync;

namespace Velvetro.Esir.DbContexts;

public class EsirDbContext : DbContext
{
    public DbSet<Invoice> Invoices { get; set; }
    public DbSet<InvoiceItem> InvoiceItems { get; set; }
    public DbSet<InvoiceResponse> InvoiceResponses { get; set; }
    public DbSet<Registration> Registrations { get; set; }
    public DbSet<Cashier> Cashiers { get; set; }
    public DbSet<Settings> Settings { get; set; }
    public DbSet<SyncHistory> SyncHistory { get; set; }

    public EsirDbContext(DbContextOptions<EsirDbContext> options)
        : base(options)
    {
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);
        #region Settings

        // HasConversion<string> stores enum member names rather than numbers, so renaming a member
        // leaves existing rows that hold the old name unreadable.
        modelBuilder.Entity<Settings>().Property(p => p.Theme).HasConversion<string>();
        modelBuilder.Entity<Settings>().Property(p => p.PaperWidth).HasConversion<string>();
        modelBuilder.Entity<Settings>().Property(p => p.Locale).HasConversion<string>();
        // Only one Settings row may exist per PartitionKey.
        modelBuilder.Entity<Settings>().HasIndex(p => p.PartitionKey).IsUnique();

        #endregion

        #region Cashier

        modelBuilder.Entity<Cashier>().Property(p => p.Role).HasConversion<string>();

        #endregion

        #region Invoice

        var invoiceBuilder = modelBuilder.Entity<Invoice>();
        // A DocumentId may repeat across different EsirInvoiceType values but not within one, and
        // saving a duplicate pair fails.
        invoiceBuilder.HasIndex(p => new { p.DocumentId, InvoiceType = p.EsirInvoiceType }).IsUnique();
        invoiceBuilder.Property(p => p.EsirInvoiceType).HasConversion<string>();
        invoiceBuilder.Property(p => p.TransactionType).HasConversion<string>();
        // decimal(18, 4) here and below declares four fractional digits for money and quantity
        // columns.
        invoiceBuilder.Property(p => p.ChangeAmount).HasColumnType("decimal(18, 4)");
        // AdvancePaymentInfo has no key of its own; as an owned type, its amounts are mapped into
        // the owning invoice's table by default.
        invoiceBuilder.OwnsOne(p => p.AdvancePaymentInfo, cfg =>
        {
            cfg.Property(p => p.RegularVatAmount).HasColumnType("decimal(18, 4)");
            cfg.Property(p => p.ReducedVatAmount).HasColumnType("decimal(18, 4)");
            cfg.Property(p => p.ZeroVatAmount).HasColumnType("decimal(18, 4)");
            cfg.Property(p => p.NoVatAmount).HasColumnType("decimal(18, 4)");
        });

        #endregion

        #region InvoiceItem

        var invoiceItemBuilder = modelBuilder.Entity<InvoiceItem>();
        invoiceItemBuilder.Property(p => p.PercentageDiscount).HasColumnType("decimal(18, 4)");
        invoiceItemBuilder.Property(p => p.TotalAmount).HasColumnType("decimal(18, 4)");
        invoiceItemBuilder.Property(p => p.UnitDiscount).HasColumnType("decimal(18, 4)");
        invoiceItemBuilder.Property(p => p.UnitPrice).HasColumnType("decimal(18, 4)");
        invoiceItemBuilder.Property(p => p.Quantity).HasColumnType("decimal(18, 4)");

        #endregion

        #region InvoiceResponse

        var invoiceResponseBuilder = modelBuilder.Entity<InvoiceResponse>();
        // Each invoice can have at most one response row.
        invoiceResponseBuilder.HasIndex(p => p.InvoiceId).IsUnique();
        invoiceResponseBuilder.Property(p => p.TotalAmount).HasColumnType("decimal(18, 4)");

        #endregion

        #region SyncHistory

        modelBuilder.Entity<SyncHistory>().Property(p => p.Type).HasConversion<string>();

        #endregion
    }
}
