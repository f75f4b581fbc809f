/*
 * Tests product import from CSV and XLSX, export followed by re-import, loading a till's stored
 * state through ISyncService.InitLocalAsync, and resolution of every service that Bootstraper
 * registers. All tests share PosFixture's databases and its single static AppContext, so they run
 * in the "Pos" collection. Each test gets its context from NewTillAsync or NewContext, and product
 * codes get a random suffix to keep them apart from other tests' rows.
 */
using Xunit;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using ClosedXML.Excel;
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Esir;
using Velvetro.Esir.DbContexts;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Sync;
using Velvetro.Framework.Enums;
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using Velvetro.Mercury.Enums;
using Velvetro.Mercury.Products;
using Velvetro.Selmero.POS;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;
using AppContext = Velvetro.Selmero.POS.AppContext;

namespace Velvetro.Tests.Pos;

[Collection("Pos")]
public class PosDataTests(PosFixture fixture) : IClassFixture<PosFixture>
{
    private T Get<T>() => fixture.Services.GetRequiredService<T>();

    /// <summary>
    /// Puts the product in the context's selected store and tenant. Both must be set, as
    /// NewTillAsync does, or these null-forgiving reads throw.
    /// </summary>
    private Product NewProduct(AppContext context, string code, PredefinedProductTax tax) => new()
    {
        Name = "P " + code, Code = code, Price = 4.99m, Tags = "Food", TaxId = tax, MeasurementUnitId = PredefinedMeasurementUnit.KGM,
        BusinessUnitId = context.SelectedStore!.Id, PartitionKey = context.TenantId!.Value
    };

    [Fact]
    public async Task CsvImportCountsAddedIgnoredAndErrorLines()
    {
        var context = await fixture.NewTillAsync();
        var known = NewProduct(context, "K" + Guid.NewGuid().ToString("N")[..8], PredefinedProductTax._TEST_VAT_9_A);
        await Get<IProductRepository>().AddAsync(known, context.CancellationToken);
        var code = "N" + Guid.NewGuid().ToString("N")[..8];
        // Five lines: a new product (quoted name, tax 20, unit kg), the same code again, a code
        // already stored, a line with tax 7, and a line with only two fields. The last two lines
        // are the expected error lines.
        var csv = $"\"Milk\";2;Food;10;20;{code};;kg\r\nMilk again;3;Food;1;20;{code};;kg\r\nOld;3;Food;1;10;{known.Code};;kom\r\nBad;3;Food;1;7;X1;;kom\r\nShort;1\r\n";

        var result = await Get<IProductImportingService>().ImportAsync(new MemoryStream(Encoding.UTF8.GetBytes(csv)), context.CancellationToken);

        var added = Assert.Single(result.Added);
        // Ignored holds the product that the first line added, then the product already stored, in
        // line order.
        Assert.Equal([added.Id, known.Id], result.Ignored.Select(p => p.Id));
        Assert.Equal(2, result.ErrorLines.Count);
        var stored = await Get<IProductRepository>().GetAsync(code, context.TenantId!.Value, context.CancellationToken);
        // The stored row has the quotes removed, the price from the second field, tax 20 mapped to
        // the till's test rate Ж, kg mapped to KGM, and the store from the context.
        Assert.Equal(("Milk", 2m, PredefinedProductTax._TEST_VAT_19_Ж, PredefinedMeasurementUnit.KGM, context.SelectedStore!.Id),
            (stored.Name, stored.Price, stored.TaxId, stored.MeasurementUnitId, stored.BusinessUnitId));
    }

    [Fact]
    public async Task XlsxImportStopsAtTheFirstRowWithoutName()
    {
        var context = await fixture.NewTillAsync();
        using var workbook = new XLWorkbook();
        var sheet = workbook.AddWorksheet("Podaci");
        // The rows are a good one, one without a code, one without a name, and one after that.
        // Reading stops at the nameless row, so "After" is neither added nor counted as an error.
        object[][] rows =
        [
            ["Tea", 3.5, "Drinks", 1, "10", "T" + Guid.NewGuid().ToString("N")[..8], "", "kom"],
            ["Bad", 1, "Drinks", 1, "10", "", "", "kom"],
            ["", 1, "", 1, "10", "Z1", "", "kom"],
            ["After", 1, "", 1, "10", "Z2", "", "kom"],
        ];
        // Worksheet cells are 1-based, so array element [r][c] goes to cell (r + 1, c + 1).
        for (var r = 0; r < rows.Length; r++)
            for (var c = 0; c < rows[r].Length; c++)
                sheet.Cell(r + 1, c + 1).Value = XLCellValue.FromObject(rows[r][c]);
        var stream = new MemoryStream();
        workbook.SaveAs(stream);
        // Rewinding lets the import read the saved workbook from its first byte.
        stream.Position = 0;

        var result = await Get<IProductImportingService>().ImportAsync(stream, context.CancellationToken);

        Assert.Equal("Tea", Assert.Single(result.Added).Name);
        // The tax written as the text "10" maps to the test rate _TEST_VAT_9_A.
        Assert.Equal(PredefinedProductTax._TEST_VAT_9_A, result.Added[0].TaxId);
        Assert.Empty(result.Ignored);
        Assert.Single(result.ErrorLines);
    }

    [Theory]
    [InlineData(PredefinedExportFileType.CSV)]
    [InlineData(PredefinedExportFileType.XLSX)]
    public async Task ExportedProductsImportBack(PredefinedExportFileType fileType)
    {
        var context = await fixture.NewTillAsync();
        var suffix = Guid.NewGuid().ToString("N")[..8];
        // ExportAsync is given no products; the expected ones are those placed in
        // context.AllProducts, one per test tax rate. Their fresh codes make the import add both.
        context.AllProducts = new ObservableCollection<Product> { NewProduct(context, "C" + suffix, PredefinedProductTax._TEST_VAT_19_Ж), NewProduct(context, "4006381" + suffix[..6], PredefinedProductTax._TEST_VAT_9_A) };
        var file = Path.Combine(fixture.Folder, $"export-{suffix}.{fileType}");
        // Serbian regional settings write a decimal comma; the file reads back the same.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("sr-Latn-RS");

        ProductImportingResult result;
        // The culture is restored in finally, so a failed export or import does not leave
        // sr-Latn-RS set for later tests on this thread.
        try
        {
            await Get<IProductExportingService>().ExportAsync(fileType, file);
            await using var stream = File.OpenRead(file);
            result = await Get<IProductImportingService>().ImportAsync(stream, context.CancellationToken);
        }
        finally { CultureInfo.CurrentCulture = culture; }

        Assert.Empty(result.ErrorLines);
        // Export and re-import must keep each product's fields as well as the product order.
        Assert.Equal(context.AllProducts.Select(p => (p.Name, p.Code, p.Price, p.TaxId, p.MeasurementUnitId, p.Tags)),
            result.Added.Select(p => (p.Name, p.Code, p.Price, p.TaxId, p.MeasurementUnitId, p.Tags)));
    }

    [Fact]
    public async Task InitLocalLoadsTheStoredTill()
    {
        // NewContext and SignIn set no store or cashier, so InitLocalAsync has to find them in the
        // stored rows.
        var context = fixture.NewContext();
        var tenant = Guid.NewGuid();
        PosFixture.SignIn(context, tenant);
        var store = new BusinessUnit { Id = Guid.NewGuid(), Code = "S9", Name = "Main", PartitionKey = tenant, LocationId = Guid.NewGuid(), TypeId = PredefinedBusinessUnitType.RETAIL };
        await Get<IBusinessUnitRepository>().AddAsync(store, context.CancellationToken);
        var esir = Get<EsirDbContext>();
        // The settings row is written directly through EsirDbContext.
        esir.Settings.Add(new Settings { PartitionKey = tenant, BusinessUnitId = store.Id, PrinterPOS = "pos", PrinterA4 = "a4", PfrHost = "http://lpfr", PublicKey = "key" });
        await esir.SaveChangesAsync();
        await Get<IEsirRegistrationRepository>().AddAsync(new Registration { TenantId = tenant, CompanyId = Guid.NewGuid(), CompanyIdentifier = "100200300", VatCompany = true, Email = "a@b.rs", FirstName = "Ana", LastName = "Ilić" }, context.CancellationToken);
        await Get<IEsirCashierRepository>().AddAsync(new Cashier { Name = "Ana", BusinessUnitId = store.Id, PartitionKey = tenant, Role = PredefinedCashierRole.ADMIN }, context.CancellationToken);
        var products = Get<IProductRepository>();
        await products.AddAsync(new Product { Name = "Milk", Code = "L1", Price = 1, TaxId = PredefinedProductTax.VAT_20_Ђ, MeasurementUnitId = PredefinedMeasurementUnit.H87, BusinessUnitId = store.Id, PartitionKey = tenant }, context.CancellationToken);
        // Deleted products are expected in DeletedProducts, not in AllProducts.
        await products.AddAsync(new Product { Name = "Gone", Code = "L2", Price = 1, TaxId = PredefinedProductTax.VAT_20_Ђ, MeasurementUnitId = PredefinedMeasurementUnit.H87, BusinessUnitId = store.Id, PartitionKey = tenant, DateDeleted = DateTime.UtcNow }, context.CancellationToken);
        var synced = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc);
        var history = Get<ISyncHistoryRepository>();
        // Keeps the Timestamp given below, so LastSyncedTimestamp can be compared with it exactly.
        history.PreserveTimestamps = true;
        await history.AddAsync(new SyncHistory { PartitionKey = tenant, BusinessUnitId = store.Id, Timestamp = synced, Anchor = synced, Type = PredefinedSyncType.MANUAL }, context.CancellationToken);

        Assert.True(await Get<ISyncService>().InitLocalAsync(context));

        Assert.Equal(("pos", "a4", "http://lpfr"), (context.PrinterPos, context.PrinterA4, context.PfrHost));
        Assert.Equal(store.Id, context.SelectedStore!.Id);
        Assert.True(context.IsVatCompany);
        Assert.False(context.IsRegistered);
        Assert.Equal("Milk", Assert.Single(context.AllProducts).Name);
        Assert.Equal("Gone", Assert.Single(context.DeletedProducts).Name);
        Assert.Equal("Ana", context.SelectedCashier!.Name);
        Assert.Equal(synced, context.LastSyncedTimestamp);
        // A second call on a context that is already loaded returns false.
        Assert.False(await Get<ISyncService>().InitLocalAsync(context));
    }

    [Fact]
    public void EveryServiceThatBootstraperRegistersResolves()
    {
        fixture.NewContext();
        var registered = new Microsoft.Extensions.DependencyInjection.ServiceCollection();
        // The registrations go into a separate collection only to list their service types. Each
        // type is then looked up in the fixture's provider, which also holds the test doubles and
        // HTTP clients; GetService returns null for any that is missing.
        new Bootstraper(registered, fixture.Configuration).RegisterMappings();

        foreach (var descriptor in registered.Where(p => !p.ServiceType.IsGenericTypeDefinition))
            Assert.NotNull(fixture.Services.GetService(descriptor.ServiceType));
    }
}
