/*
 * Integration tests for the Atlas and Mercury data layers. Each test builds its own
 * AtlasMercuryHost, seeds it, and resolves repositories and services from a new DI scope. The
 * tests check that seeding twice adds nothing twice, then use the seeded data for document
 * numbering, general-ledger posting of a service invoice, product search with soft deletion, and
 * company lookup by tax identifier. Tests that write rows use a new Guid as the tenant
 * PartitionKey, so their rows are told apart by tenant.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Atlas.Companies;
using Velvetro.Atlas.DbContexts;
using Velvetro.Atlas.Documents;
using Velvetro.Framework.Enums;
using Velvetro.Mercury.Accounting;
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using Velvetro.Mercury.DBContexts;
using Velvetro.Mercury.Documents;
using Velvetro.Mercury.Enums;
using Velvetro.Mercury.Partners;
using Velvetro.Mercury.Products;
using Xunit;

namespace Velvetro.Tests.AtlasMercury;

public class AtlasMercuryTests
{
    /// <summary>
    /// Short name for CancellationToken.None, passed to the repository and service calls below to
    /// keep their argument lists short.
    /// </summary>
    private static readonly CancellationToken None = CancellationToken.None;

    [Fact]
    public async Task Seeding_an_empty_and_a_seeded_database_creates_the_tables_and_rows_once()
    {
        using var host = new AtlasMercuryHost();
        await host.SeedAsync();
        // The second SeedAsync runs on a database that is already seeded; the exact counts below
        // hold only if it adds no row again.
        await host.SeedAsync();

        using var scope = host.Provider.CreateScope();
        var atlas = scope.ServiceProvider.GetRequiredService<AtlasDbContext>();
        Assert.Equal(2, await atlas.Companies.CountAsync());
        Assert.Equal(8, await atlas.DocumentTypes.CountAsync());
        Assert.Equal(517, await atlas.GeneralLedgerAccountMasters.CountAsync());
        Assert.Equal(14, await atlas.GeneralLedgerAccountSchemas.CountAsync());
        Assert.Equal(15, await atlas.MeasurementUnits.CountAsync());
        Assert.Equal(5, await atlas.TaxExemptionReasons.CountAsync());

        var mercury = scope.ServiceProvider.GetRequiredService<MercuryDbContext>();
        // Exactly one migration may be recorded as applied, so the repeated seeding must not have
        // applied any migration again.
        Assert.Equal(new[] { "20221129131203_Init" }, await mercury.Database.GetAppliedMigrationsAsync());
        // SqlQueryRaw<string> maps a scalar result from a column named Value, hence the alias;
        // sqlite_master lists the tables the SQLite file holds.
        var tables = await mercury.Database.SqlQueryRaw<string>("SELECT name AS Value FROM sqlite_master WHERE type = 'table'").ToListAsync();
        Assert.Contains("Products", tables);
        Assert.Contains("GeneralLedgerTransaction", tables);
        Assert.Contains("DocumentItems", tables);
        // Neither seeding run may have recorded a handled error on the host.
        Assert.Empty(host.Errors.Handled);
    }

    [Fact]
    public async Task Two_documents_of_one_month_get_consecutive_numbers_in_the_schema_format()
    {
        using var host = new AtlasMercuryHost();
        await host.SeedAsync();
        using var scope = host.Provider.CreateScope();
        var numbering = scope.ServiceProvider.GetRequiredService<IDocumentNumberingService>();
        var documents = scope.ServiceProvider.GetRequiredService<IDocumentRepository>();
        var tenantId = Guid.NewGuid();

        // The expected numbers show the year and month of DateIssued in the number, followed by a
        // counter that starts at 1 for this tenant's first SALARIES document of the month.
        var first = await numbering.GetNumberAsync(tenantId, PredefinedDocumentType.SALARIES, new DateTime(2024, 3, 5), null, null, null, None);
        // The first document must be stored before the second number is requested, because the
        // second number is expected to continue from it.
        await documents.AddAsync(new Document { Id = Guid.Parse("ffffffff-ffff-ffff-ffff-ffffffffffff"), PartitionKey = tenantId, DocumentTypeId = PredefinedDocumentType.SALARIES, DateIssued = new DateTime(2024, 3, 5), Number = first }, None);
        var second = await numbering.GetNumberAsync(tenantId, PredefinedDocumentType.SALARIES, new DateTime(2024, 3, 20), null, null, null, None);
        // The Ids give the second document the smaller Id, so a lookup that took the highest Id
        // would return the first document; GetLastAsync must still return the second.
        await documents.AddAsync(new Document { Id = Guid.Parse("00000000-0000-0000-0000-000000000001"), PartitionKey = tenantId, DocumentTypeId = PredefinedDocumentType.SALARIES, DateIssued = new DateTime(2024, 3, 20), Number = second }, None);

        Assert.Equal("PLATA-2024-03-1", first);
        Assert.Equal("PLATA-2024-03-2", second);
        Assert.Equal(second, (await documents.GetLastAsync(PredefinedDocumentType.SALARIES, PredefinedDocumentStatus.UNDEFINED, tenantId, None)).Number);
    }

    [Fact]
    public async Task A_service_invoice_posts_a_balanced_entry_on_the_seeded_accounts()
    {
        using var host = new AtlasMercuryHost();
        await host.SeedAsync();
        using var scope = host.Provider.CreateScope();
        var services = scope.ServiceProvider;
        var tenantId = Guid.NewGuid();

        // No Id is set here, and store.Id is read only after AddAsync; both the product and the
        // invoice refer to it.
        var store = new BusinessUnit { PartitionKey = tenantId, Code = "01", Name = "Radnja", TypeId = PredefinedBusinessUnitType.RETAIL, LocationId = Guid.NewGuid() };
        await services.GetRequiredService<IBusinessUnitRepository>().AddAsync(store, None);
        var partner = await services.GetRequiredService<IPartnerRepository>().GetOrCreateDefaultAsync(Guid.NewGuid(), Guid.NewGuid(), tenantId, None);
        var product = new Product { PartitionKey = tenantId, BusinessUnitId = store.Id, Code = "P1", Name = "Usluga", MeasurementUnitId = PredefinedMeasurementUnit.HUR, TaxId = PredefinedProductTax.VAT_20_Ђ };
        await services.GetRequiredService<IProductRepository>().AddAsync(product, None);
        var invoice = new Document { PartitionKey = tenantId, DocumentTypeId = PredefinedDocumentType.SERVICE_CUSTOMER_INVOICE, DateIssued = new DateTime(2024, 3, 5), Number = "UFAK-1", BusinessUnitId = store.Id, PartnerId = partner.Id };
        // The expected entry matches these figures: 2 × (100 − 10) = 180 and 2 × 20 = 40, and the
        // debit of 220 is their sum, so the entry balances.
        invoice.Items.Add(new DocumentItem { PartitionKey = tenantId, ProductId = product.Id, OutputPrice = 100m, OutputDiscount = 10m, OutputTax = 20m, OutputQuantity = 2m });
        await services.GetRequiredService<IDocumentRepository>().AddAsync(invoice, None);

        // The factory receives only the invoice's Id and tenant, so the invoice and its item must
        // already be stored.
        var entry = await services.GetRequiredService<IGeneralLedgerEntryFactory>().CreateDocumentEntryAsync(invoice.Id, tenantId, None);

        Assert.Equal("20010503", entry.Number);
        // Assert.Equal compares the sequences element by element, so the order of the transactions
        // is checked too.
        Assert.Equal(new[] { ("2040", 220m, 0m), ("6140", 0m, 180m), ("47001", 0m, 40m) }, entry.Transactions.Select(p => (p.Account.Code, p.Debit, p.Credit)));
        // The entry must also be saved and readable through the repository, not only returned.
        Assert.NotNull(await services.GetRequiredService<IGeneralLedgerEntryRepository>().GetAsync(entry.Id, tenantId, None));
    }

    [Fact]
    public async Task Products_are_searched_counted_and_soft_deleted()
    {
        using var host = new AtlasMercuryHost();
        await host.SeedAsync();
        using var scope = host.Provider.CreateScope();
        var products = scope.ServiceProvider.GetRequiredService<IProductRepository>();
        var tenantId = Guid.NewGuid();
        var storeId = Guid.NewGuid();
        var coffee = new Product { PartitionKey = tenantId, BusinessUnitId = storeId, Code = "K1", Name = "Kafa", Tags = "topli napici", MeasurementUnitId = PredefinedMeasurementUnit.H87, TaxId = PredefinedProductTax.VAT_20_Ђ };
        // The two Tags differ only in their first letter's case, which the search for TOPLI below
        // relies on.
        var tea = new Product { PartitionKey = tenantId, BusinessUnitId = storeId, Code = "C1", Name = "Čaj", Tags = "Topli napici", MeasurementUnitId = PredefinedMeasurementUnit.H87, TaxId = PredefinedProductTax.VAT_10_Е };
        await products.AddAsync(coffee, None);
        await products.AddAsync(tea, None);

        // An upper-case fragment finds the lower-case name, so the search ignores case, and it
        // does not return the tea.
        Assert.Equal(new[] { "Kafa" }, (await products.SearchAsync("KAF", storeId, tenantId, None)).Select(p => p.Name));
        // Both products match on Tags even though the capitalization differs between them.
        Assert.Equal(2, (await products.SearchAsync("TOPLI", storeId, tenantId, None)).Count);
        Assert.Equal(2, await products.CountAsync(tenantId, None));

        // RemoveAsync marks the product as deleted: the count drops and a plain lookup returns
        // null, yet the row is still there.
        await products.RemoveAsync(coffee, None);

        Assert.Equal(1, await products.CountAsync(tenantId, None));
        Assert.Null(await products.GetAsync("K1", tenantId, None));
        // The flag is set on this repository instance, which belongs to this test's scope.
        products.IncludeDeletedEntities = true;
        // The removed row is still returned when deleted rows are included, and its DateDeleted is
        // set.
        Assert.NotNull((await products.GetAsync("K1", tenantId, None)).DateDeleted);
    }

    [Fact]
    public async Task A_seeded_company_is_found_by_its_tax_identifier()
    {
        using var host = new AtlasMercuryHost();
        await host.SeedAsync();
        using var scope = host.Provider.CreateScope();

        // The company exists only because SeedAsync ran; it is looked up by its tax identifier.
        var company = await scope.ServiceProvider.GetRequiredService<ICompanyRepository>().GetAsync("108191192", None);

        Assert.Equal(PredefinedCompanyId.VELVETRO_COMPANY, company.Id);
        Assert.Equal(PredefinedLocationId.SVILAJNAC, company.Address.LocationId);
        // Assert.Single also fails if the company has more than one bank account.
        Assert.Equal("160-6000000944317-80", Assert.Single(company.BankAccounts).Number);
        Assert.Equal("VELVETRO DOO", company.ToTenantPrincipalInfo().Name);
    }
}
