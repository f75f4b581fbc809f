/*
 * Starts the stand-in server (stubs/SelmeroApi) in-process on a free loopback port, points the
 * till's selmero-api-base at it, and registers a till there as the registration and verification
 * pages do: the data service calls, then the entities those pages store, then the API token.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using SelmeroApi;
using Velvetro.Esir;
using Velvetro.Esir.Invoices;
using Velvetro.Mercury.Auxiliary.BusinessUnits;
using Velvetro.Selmero.POS.Data;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;
using Velvetro.Tests.Pos;
using AppContext = Velvetro.Selmero.POS.AppContext;

namespace Velvetro.Tests.Cloud;

public static class StubTill
{
    public static async Task<WebApplication> StartAsync(PosFixture fixture)
    {
        var stub = StubServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
        await stub.StartAsync();
        fixture.Configuration["selmero-api-base"] = stub.Urls.First();
        return stub;
    }

    public static async Task<(AppContext Context, EsirConfirmationResponse Confirmation)> RegisterAsync(PosFixture fixture, WebApplication stub)
    {
        T Get<T>() => fixture.Services.GetRequiredService<T>();
        var context = fixture.NewContext();
        var cancellationToken = context.CancellationToken;
        var registrations = Get<IEsirRegistrationDataService>();
        var registered = await registrations.RegisterAsync(new EsirRegistrationRequest
        {
            FirstName = "Ana", LastName = "Kovač", Email = "ana@lipa.example", CompanyIdentifier = "900000011", VatCompany = true,
            SessionId = context.SessionId, CorrelationId = "c1"
        }, cancellationToken);
        var registration = registered.RegistrationInfo;
        await Get<IEsirRegistrationRepository>().AddAsync(registration, cancellationToken);

        // The tenant's context refreshes its token once; with no settings stored yet it only marks
        // the API as not connected, and that must be over before the stores below.
        PosFixture.SignIn(context, registration.TenantId);
        while (context.ApiStatus.State == PredefinedConnectionState.CONNECTING) await Task.Delay(10);

        // The code that the stand-in printed in place of the e-mail.
        var code = stub.Services.GetRequiredService<CloudData>().Registrations[registration.Id].Code;
        var confirmation = await registrations.ConfirmAsync(new EsirConfirmationRequest
        {
            RegistrationId = registration.Id, SessionId = registered.SessionId, CorrelationId = "c2", Code = code
        }, cancellationToken);

        registration.ConfirmationCode = code;
        registration.DateConfirmed = DateTime.UtcNow;
        await Get<IEsirRegistrationRepository>().AddOrUpdateAsync(registration, cancellationToken);
        var cashiers = Get<IEsirCashierRepository>();
        var settings = Get<IEsirSettingsRepository>();
        var stores = Get<IBusinessUnitRepository>();
        cashiers.PreserveTimestamps = settings.PreserveTimestamps = stores.PreserveTimestamps = true;
        await cashiers.AddAsync(confirmation.EsirCashier, cancellationToken);
        await settings.AddAsync(confirmation.EsirSettings, cancellationToken);
        await stores.AddAsync(confirmation.StoreInfo, cancellationToken);

        context.IsRegistered = true;
        context.IsVatCompany = registration.VatCompany;
        context.Stores = new(new[] { confirmation.StoreInfo });
        context.SelectedStore = confirmation.StoreInfo;
        context.SelectedCashier = confirmation.EsirCashier;
        fixture.Network.ApiOnline = true;
        await Get<IApiTokenService>().InitAsync(confirmation.TenantId, cancellationToken);
        return (context, confirmation);
    }

    /// <summary>
    /// A receipt of the selected store with one line and the fiscal response it got.
    /// </summary>
    public static EsirInvoiceResponseInfo SignedReceipt(AppContext context)
    {
        var invoice = new Invoice
        {
            Id = Guid.NewGuid(), PartitionKey = context.TenantId!.Value, BusinessUnitId = context.SelectedStore!.Id, Cashier = "Ana",
            DateAndTimeOfIssue = DateTime.UtcNow, DateLastUpdated = DateTime.UtcNow, PfrNumber = "VLVTSTND-VLVTSTND-" + Random.Shared.Next(1000)
        };
        var item = new InvoiceItem { PartitionKey = invoice.PartitionKey, InvoiceId = invoice.Id, Name = "Hleb", Quantity = 2, UnitPrice = 60m, TotalAmount = 120m };
        item.Labels.Add("Ђ");
        var response = new InvoiceResponse
        {
            InvoiceId = invoice.Id, PartitionKey = invoice.PartitionKey, BusinessUnitId = invoice.BusinessUnitId, InvoiceNumber = invoice.PfrNumber,
            SdcDateTime = DateTime.UtcNow, TotalAmount = 120m, RequestedBy = "VLVTSTND", SignedBy = "VLVTSTND", InvoiceCounter = "1/1ПП", InvoiceCounterExtension = "ПП"
        };
        return new EsirInvoiceResponseInfo { Invoice = InvoiceInfo.Create(invoice, new[] { item }), Response = response };
    }
}
