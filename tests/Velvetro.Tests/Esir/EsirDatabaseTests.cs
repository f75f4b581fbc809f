/*
 * Each test builds its own service provider over a SQLite file in a new temporary folder and runs
 * the seeder so the schema exists. It then works the invoice repositories against that file.
 * Errors reported to the exception-handling service are rethrown, so the test fails instead of
 * going on. Dispose releases the provider, clears pooled SQLite connections and deletes the
 * folder; xUnit creates one instance per test, so no two tests share a database file.
 */
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Esir;
using Velvetro.Esir.DbContexts;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Invoices;
using Velvetro.Framework.Logging;
using Xunit;

namespace Velvetro.Tests.Esir;

public class EsirDatabaseTests : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory("esir-").FullName;
    private readonly ServiceProvider provider;
    private readonly Guid tenantId = Guid.NewGuid();
    private readonly Guid storeId = Guid.NewGuid();

    public EsirDatabaseTests()
    {
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { ["azure-sql-esir"] = $"Data Source={Path.Combine(folder, "esir.db")}" })
            .Build();
        var services = new ServiceCollection();
        // Any exception the data layer hands to this service is rethrown wrapped in an
        // InvalidOperationException, so it cannot be swallowed into a returned message.
        services.AddSingleton<IExceptionHandlingService, FailingExceptionHandler>();
        new EsirClientDataBootstrapper(services, configuration).RegisterMappings();
        provider = services.BuildServiceProvider();
        using var scope = provider.CreateScope();
        // A constructor cannot await, so the seeding is waited on synchronously; the scope that
        // resolved the seeder is disposed when the constructor ends.
        scope.ServiceProvider.GetRequiredService<EsirClientSeeder>().SeedAsync(CancellationToken.None).GetAwaiter().GetResult();
    }

    [Fact]
    public void SeederCreatesTheSchemaOnAnEmptyFile()
    {
        using var connection = new SqliteConnection($"Data Source={Path.Combine(folder, "esir.db")}");
        connection.Open();
        using var command = new SqliteCommand("SELECT name FROM sqlite_master WHERE type = 'table'", connection);
        var tables = new List<string>();
        using (var reader = command.ExecuteReader())
            while (reader.Read()) tables.Add(reader.GetString(0));

        // The first argument is the superset: every required table must exist, and extra tables
        // are allowed.
        Assert.Subset(tables.ToHashSet(), new HashSet<string>
        {
            "__esir_lite_migrations", "Invoices", "InvoiceItems", "InvoiceResponses", "Registrations", "Cashiers", "Settings", "SyncHistory"
        });
    }

    [Fact]
    public async Task DraftAndFiscalNumberLookupsFindTheirInvoices()
    {
        var invoices = provider.GetRequiredService<IEsirInvoiceRepository>();
        Invoice draft = null;
        // Five drafts are written in order, so the last one kept in draft is the fifth; the signed
        // invoice added afterwards must not be what GetLastAsync(true, …) returns.
        for (var i = 0; i < 5; i++)
        {
            draft = NewInvoice();
            await invoices.AddOrUpdateAsync(draft, CancellationToken.None);
        }

        var signed = NewInvoice();
        signed.InvoiceResponseId = Guid.NewGuid();
        signed.PfrNumber = "AB12CD34-AB12CD34-7";
        signed.DateAndTimeOfIssue = new DateTime(2024, 3, 5, 8, 0, 0, DateTimeKind.Utc);
        signed.RefundingDocumentNumber = "AB12CD34-AB12CD34-8";
        await invoices.AddOrUpdateAsync(signed, CancellationToken.None);

        Assert.Equal(draft.Id, (await invoices.GetLastAsync(true, storeId, tenantId, CancellationToken.None)).Id);
        Assert.Equal(signed.Id, (await invoices.GetByPfrNumberAsync("AB12CD34-AB12CD34-7", tenantId, CancellationToken.None)).Id);
        // The same fiscal number under another tenant id finds nothing, because lookups are
        // filtered by tenant.
        Assert.Null(await invoices.GetByPfrNumberAsync("AB12CD34-AB12CD34-7", Guid.NewGuid(), CancellationToken.None));
        // A time of day on the search bound still takes in the whole day.
        var sameDay = new InvoiceSearchParams { BusinessUnitId = storeId, From = new DateTime(2024, 3, 5, 10, 0, 0, DateTimeKind.Utc) };
        // The five drafts keep the default issue date, so only the signed invoice, issued 08:00 on
        // 5 March, passes a From bound of 10:00 that day.
        Assert.Equal(signed.Id, Assert.Single(await invoices.GetAllAsync(sameDay, tenantId, CancellationToken.None)).Id);
        // The refunded sale is listed only when refunded invoices are asked for.
        Assert.Contains(signed.Id, (await invoices.GetUnreferencedInvoicesAsync(PredefinedEsirInvoiceType.NORMAL, storeId, tenantId, true, CancellationToken.None)).Select(p => p.Id));
        Assert.DoesNotContain(signed.Id, (await invoices.GetUnreferencedInvoicesAsync(PredefinedEsirInvoiceType.NORMAL, storeId, tenantId, false, CancellationToken.None)).Select(p => p.Id));
    }

    [Fact]
    public async Task PaymentsAndLabelsSurviveASaveAndReload()
    {
        // Stored as the sync stores an invoice that came from the cloud: an InvoiceInfo and its items.
        var invoice = NewInvoice();
        // NewInvoice leaves Id empty, and the item's InvoiceId has to point at a real id.
        invoice.Id = Guid.NewGuid();
        invoice.Payments.Add(new InvoicePayment { Amount = 100m, PaymentType = PredefinedEsirPaymentType.CASH });
        invoice.Payments.Add(new InvoicePayment { Amount = 20.5m, PaymentType = PredefinedEsirPaymentType.CARD });
        var item = new InvoiceItem { PartitionKey = tenantId, InvoiceId = invoice.Id, Name = "Hleb", Quantity = 1, UnitPrice = 120.5m, TotalAmount = 120.5m };
        item.Labels.Add("Ђ");
        item.Labels.Add("Е");
        var info = InvoiceInfo.Create(invoice, new[] { item });
        // Writing and reading in separate scopes makes the reload go through fresh scoped services
        // rather than objects the writing scope still holds.
        using (var scope = provider.CreateScope())
        {
            await scope.ServiceProvider.GetRequiredService<IEsirInvoiceRepository>().AddAsync(info, CancellationToken.None);
            await scope.ServiceProvider.GetRequiredService<IEsirInvoiceItemRepository>().AddAsync(info.Items[0], CancellationToken.None);
        }

        using (var scope = provider.CreateScope())
        {
            var stored = await scope.ServiceProvider.GetRequiredService<IEsirInvoiceRepository>().GetAsync(invoice.Id, tenantId, CancellationToken.None);
            var items = await scope.ServiceProvider.GetRequiredService<IEsirInvoiceItemRepository>().GetAllAsync(invoice.Id, tenantId, CancellationToken.None);

            // Comparing the lists checks that both payments come back with the same order, amounts
            // and types.
            Assert.Equal(invoice.Payments, stored.Payments);
            Assert.Equal(new[] { "Ђ", "Е" }, Assert.Single(items).Labels);
        }
    }

    /// <summary>
    /// The id is left unset; callers that need one assign it.
    /// </summary>
    private Invoice NewInvoice() => new Invoice
    {
        PartitionKey = tenantId,
        BusinessUnitId = storeId,
        CashierId = Guid.NewGuid(),
        Cashier = "Ana",
        EsirInvoiceType = PredefinedEsirInvoiceType.NORMAL,
        TransactionType = PredefinedTransactionType.SALE
    };

    public void Dispose()
    {
        provider.Dispose();
        // Pooled connections keep the database file open, and the folder delete would fail while
        // they do.
        SqliteConnection.ClearAllPools();
        Directory.Delete(folder, true);
    }

    private class FailingExceptionHandler : IExceptionHandlingService
    {
        public string HandleException(Exception ex) => throw new InvalidOperationException("Unexpected exception", ex);
    }
}
