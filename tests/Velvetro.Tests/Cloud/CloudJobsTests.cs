using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Esir;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Sync;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Events;
using Velvetro.Mercury.Enums;
using Velvetro.Mercury.Products;
using Velvetro.Selmero.POS.Data;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;
using Velvetro.Tests.Pos;
using Xunit;

namespace Velvetro.Tests.Cloud;

/// <summary>
/// The Pos collection turns off parallel runs, so these tests never share the single static
/// AppContext with other test classes at the same time.
/// </summary>
[Collection("Pos")]
public class CloudJobsTests(PosFixture fixture) : IClassFixture<PosFixture>, IAsyncLifetime
{
    private WebApplication stub;

    /// <summary>
    /// Resolves from the fixture's root provider, not from a scope.
    /// </summary>
    private T Get<T>() => fixture.Services.GetRequiredService<T>();

    public async Task InitializeAsync() => stub = await StubTill.StartAsync(fixture);

    public async Task DisposeAsync() => await stub.DisposeAsync();

    [Fact]
    public async Task RegisteredTillIsOneTenantWithItsStoreCashierAndSettings()
    {
        // Every test starts with its own registration, so each one works in a tenant of its own.
        var (context, confirmation) = await StubTill.RegisterAsync(fixture, stub);
        var tenantId = confirmation.TenantId;

        var registration = await Get<IEsirRegistrationRepository>().GetTenantRegistrationAsync(tenantId, context.CancellationToken);
        Assert.NotNull(registration.DateConfirmed);
        var settings = await Get<IEsirSettingsRepository>().GetDefaultAsync(tenantId, context.CancellationToken);
        Assert.Equal(confirmation.StoreInfo.Id, settings.BusinessUnitId);
        // The three values are concatenated, so this only requires at least one of them to be
        // non-empty.
        Assert.False(string.IsNullOrEmpty(settings.ApiKey + settings.ApiSecret + settings.PublicKey));
        Assert.NotEqual(PredefinedTheme.UNDEFINED, settings.Theme);
        // The settings, the store and the cashier must all carry the confirmed tenant as their
        // PartitionKey.
        Assert.All(new[] { settings.PartitionKey, confirmation.StoreInfo.PartitionKey, confirmation.EsirCashier.PartitionKey }, p => Assert.Equal(tenantId, p));
        Assert.Equal("Ana Kovač", (await Get<IEsirCashierRepository>().GetAsync(confirmation.EsirCashier.Id, tenantId, context.CancellationToken)).Name);

        // Confirming again with this code is expected to fail with the message below.
        var wrong = await Get<IEsirRegistrationDataService>().ConfirmAsync(new EsirConfirmationRequest { RegistrationId = registration.Id, Code = "000000" }, context.CancellationToken);
        Assert.Equal("The confirmation code is not valid.", wrong.Error);
    }

    [Fact]
    public async Task TokenComesOnlyForTheIssuedSecret()
    {
        var (context, confirmation) = await StubTill.RegisterAsync(fixture, stub);
        Assert.Equal(PredefinedConnectionState.CONNECTED_OK, context.ApiStatus.State);
        Assert.Equal(confirmation.TenantId, context.TenantId);
        Assert.False(string.IsNullOrEmpty(context.ApiToken));

        // Ten minutes before it expires, the token is renewed.
        context.SetToken(new TokenResponseInfo { TenantId = confirmation.TenantId, access_token = "old", expires_at = DateTimeOffset.UtcNow.AddMinutes(5).ToUnixTimeMilliseconds() });
        await context.RefreshTokenAsync();
        Assert.NotEqual("old", context.ApiToken);

        var settings = Get<IEsirSettingsRepository>();
        // The changed secret is stored for this test's tenant only, and InitAsync then requests a
        // token with it.
        confirmation.EsirSettings.ApiSecret = "wrong";
        await settings.AddOrUpdateAsync(confirmation.EsirSettings, context.CancellationToken);
        await Get<IApiTokenService>().InitAsync(confirmation.TenantId, context.CancellationToken);
        // The server's rejection is reported as CONNECTED_ERR, and its 401 status appears in the
        // message.
        Assert.Equal(PredefinedConnectionState.CONNECTED_ERR, context.ApiStatus.State);
        Assert.Contains("401", context.ApiStatus.Message);
    }

    [Fact]
    public async Task SyncExchangesCashiersProductsInvoicesAndHistory()
    {
        var (context, confirmation) = await StubTill.RegisterAsync(fixture, stub);
        var (tenantId, storeId, cancellationToken) = (confirmation.TenantId, confirmation.StoreInfo.Id, context.CancellationToken);
        // Resetting the timestamp makes the sync treat every local row as not yet synced.
        context.LastSyncedTimestamp = DateTime.MinValue;
        var cashier = new Cashier { Name = "Marko", Role = PredefinedCashierRole.CASHIER, PartitionKey = tenantId, BusinessUnitId = storeId };
        await Get<IEsirCashierRepository>().AddAsync(cashier, cancellationToken);
        var product = new Product { Name = "Hleb", Code = "H1", Price = 60m, TaxId = PredefinedProductTax.VAT_20_Ђ, MeasurementUnitId = PredefinedMeasurementUnit.H87, BusinessUnitId = storeId, PartitionKey = tenantId };
        await Get<IProductRepository>().AddAsync(product, cancellationToken);
        // The response is stored first because the invoice keeps its Id in InvoiceResponseId; the
        // items are stored after the invoice.
        var receipt = StubTill.SignedReceipt(context);
        await Get<IEsirInvoiceResponseRepository>().AddAsync(receipt.Response, cancellationToken);
        receipt.Invoice.InvoiceResponseId = receipt.Response.Id;
        await Get<IEsirInvoiceRepository>().AddAsync(receipt.Invoice, cancellationToken);
        foreach (var item in receipt.Invoice.Items) await Get<IEsirInvoiceItemRepository>().AddAsync(item, cancellationToken);

        // One manual sync is expected to upload the cashier, product and invoice and to write one
        // history row.
        await Get<ISyncService>().SyncAsync(context, PredefinedSyncType.MANUAL);

        Assert.Null(context.SyncStatus);
        Assert.Contains(await Get<ICashiersDataService>().GetAllAsync(tenantId, true, cancellationToken), p => p.Id == cashier.Id);
        var remote = Assert.Single(await Get<IProductsDataService>().GetAllAsync(storeId, true, cancellationToken));
        var uploaded = Assert.Single(await Get<IEsirInvoicesDataService>().GetAllAsync(storeId, cancellationToken));
        Assert.Equal((receipt.Invoice.Id, receipt.Response.InvoiceNumber, 1), (uploaded.Invoice.Id, uploaded.Response.InvoiceNumber, uploaded.Invoice.Items.Count));
        var history = Assert.Single(await Get<ISyncHistoryDataService>().GetAllAsync(storeId, tenantId, cancellationToken));
        // The context's LastSyncedTimestamp is set to the timestamp of the history row that this
        // sync wrote.
        Assert.Equal(history.Timestamp, context.LastSyncedTimestamp);

        remote.Price = 75m;
        // The remote copy is marked as updated a minute ahead, so it is newer than the local
        // product and the next sync downloads it.
        remote.DateLastUpdated = DateTime.UtcNow.AddMinutes(1);
        await Get<IProductsDataService>().UpdateAsync(remote, cancellationToken);
        await Get<ISyncService>().SyncAsync(context, PredefinedSyncType.MANUAL);

        Assert.Null(context.SyncStatus);
        Assert.Equal(75m, (await Get<IProductRepository>().GetAsync(product.Id, tenantId, cancellationToken)).Price);
        // Both syncs are counted, one history row for each.
        Assert.Equal(2, (await Get<ISyncHistoryRepository>().GetAllAsync(storeId, DateTime.MinValue, tenantId, cancellationToken)).Count);
    }

    [Fact]
    public async Task RefusedRenewalGivesADeadLicence()
    {
        var (context, confirmation) = await StubTill.RegisterAsync(fixture, stub);

        var ticket = await Get<ILicensingService>().GetSubscriptionTicketAsync(confirmation.TenantId, context.CancellationToken);

        Assert.True(ticket.IsDead());
    }

    [Fact]
    public async Task PrintedInvoiceIsAnnouncedOnTheHubAndDownloads()
    {
        var (context, _) = await StubTill.RegisterAsync(fixture, stub);
        var receipt = StubTill.SignedReceipt(context);
        var invoices = Get<IEsirInvoicesDataService>();
        // The receipt is uploaded first, so the server has the invoice it is asked to print.
        await invoices.UploadNewInvoicesAsync(new[] { receipt }, context.CancellationToken);

        var (report, pdf) = await AnnouncedPdfAsync(context, () => invoices.PrintAsync(receipt.Invoice.Id, false, context.CancellationToken));

        Assert.Equal(PredefinedAction.PRINT, report.RequestedAction);
        // The file is read as text, so these checks look for the PDF header and the invoice number
        // within it.
        Assert.StartsWith("%PDF", pdf);
        Assert.Contains(receipt.Response.InvoiceNumber, pdf);
    }

    [Fact]
    public async Task ReportListsTheSyncedReceiptsOfTheStoreAndPeriod()
    {
        var (context, _) = await StubTill.RegisterAsync(fixture, stub);
        var receipt = StubTill.SignedReceipt(context);
        var invoices = Get<IEsirInvoicesDataService>();
        await invoices.UploadNewInvoicesAsync(new[] { receipt }, context.CancellationToken);
        // The page's default filter: the selected store, today, all types and cashiers.
        var today = DateTime.Now.Date;
        // DateFrom starts one second into today, and DateTo is one second before midnight, marked
        // as local time.
        var request = new EsirReportRequest
        {
            BusinessUnitId = context.SelectedStore!.Id, DateFrom = today.AddSeconds(1), DateTo = DateTime.SpecifyKind(today.AddDays(1).AddSeconds(-1), DateTimeKind.Local),
            InvoiceType = PredefinedEsirInvoiceType.UNDEFINED, TransactionType = PredefinedTransactionType.UNDEFINED
        };

        // With true, the report is announced as a download; the receipt's line and total of 120.00
        // (2 × 60) must appear in it.
        var (report, pdf) = await AnnouncedPdfAsync(context, () => invoices.PrintReportAsync(request, true, context.CancellationToken));
        Assert.Equal(PredefinedAction.DOWNLOAD, report.RequestedAction);
        Assert.Contains($"{receipt.Response.InvoiceNumber}  NORMAL  SALE  120.00", pdf);
        Assert.Contains("Receipts: 1  Total: 120.00", pdf);

        // Moving both dates to yesterday leaves the receipt out of the period, so the report shows
        // no receipts and a zero total.
        request.DateFrom = request.DateTo = today.AddDays(-1);
        (_, pdf) = await AnnouncedPdfAsync(context, () => invoices.PrintReportAsync(request, false, context.CancellationToken));
        Assert.DoesNotContain(receipt.Response.InvoiceNumber, pdf);
        Assert.Contains("Receipts: 0  Total: 0.00", pdf);
    }

    // Runs a print call and returns what the hub announced and the downloaded file.
    private async Task<(ReportInfo Report, string Pdf)> AnnouncedPdfAsync(Velvetro.Selmero.POS.AppContext context, Func<Task> print)
    {
        // Completed by the first ReportStateChanged message; TrySetResult ignores any later
        // messages.
        var announced = new TaskCompletionSource<ReportInfo>();
        // The hub authenticates with the context's current API token, which the server uses to
        // know the tenant.
        await using var hub = new HubConnectionBuilder()
            .WithUrl($"{fixture.Configuration["selmero-api-base"]}/hubs/shell", options => options.AccessTokenProvider = () => Task.FromResult(context.ApiToken))
            .Build();
        hub.On<ReportInfo>("ReportStateChanged", info => announced.TrySetResult(info));
        await hub.StartAsync();
        // The server runs OnConnectedAsync, which joins the tenant's group, after the handshake
        // that StartAsync waits for, and answers a call only after it; the hub has no methods, so
        // the answer is an error.
        await Assert.ThrowsAsync<HubException>(() => hub.InvokeAsync("Ping"));

        // The print call runs only after the group join is confirmed, so its announcement is not
        // missed.
        await print();

        // If nothing is announced within ten seconds, WaitAsync throws a TimeoutException and the
        // test fails.
        var report = await announced.Task.WaitAsync(TimeSpan.FromSeconds(10));
        // The announced ArchiveItemId and Name identify the file, and the service returns a local
        // path to it.
        var path = await Get<IArchiveDataService>().GetFileAsync(report.ArchiveItemId, report.Name, context.CancellationToken);
        return (report, await File.ReadAllTextAsync(path));
    }
}
