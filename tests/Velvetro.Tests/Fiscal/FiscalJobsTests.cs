/*
 * Drives the till's fiscal flow against a stub server that InitializeAsync starts and DisposeAsync
 * stops for each test. Most tests register a till, unlock the processor with a PIN and build the
 * current receipt from products stored for the store. The receipt is then signed through the data
 * service, and the response is stored the way the UI pages do. Assertions check the fiscal
 * responses, the stored invoices and the context afterwards. All tests share one PosFixture, and
 * the collection keeps them from running in parallel with other tests of the "Pos" collection.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Esir;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Invoices;
using Velvetro.Framework.Enums;
using Velvetro.Mercury.Enums;
using Velvetro.Mercury.Products;
using Velvetro.Selmero.POS.Data.Pfr;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Exceptions;
using Velvetro.Selmero.POS.Services;
using Velvetro.Tests.Cloud;
using Velvetro.Tests.Pos;
using Xunit;
using AppContext = Velvetro.Selmero.POS.AppContext;

namespace Velvetro.Tests.Fiscal;

/// <summary>
/// Tests in one xUnit collection run one after another, which matters because they change shared
/// fixture state such as the configuration and the network flag.
/// </summary>
[Collection("Pos")]
public class FiscalJobsTests(PosFixture fixture) : IClassFixture<PosFixture>, IAsyncLifetime
{
    private const PredefinedProductTax Regular = PredefinedProductTax._TEST_VAT_19_Ж;
    private WebApplication stub;

    private T Get<T>() => fixture.Services.GetRequiredService<T>();

    /// <summary>
    /// Each test gets its own server on a new free port, and the configured API base is overwritten
    /// to point at it.
    /// </summary>
    public async Task InitializeAsync() => stub = await StubTill.StartAsync(fixture);

    public async Task DisposeAsync() => await stub.DisposeAsync();

    /// <summary>
    /// A registered till in test mode (the cloud's test processor), unlocked with the stand-in's
    /// PIN 1234 and with the processor's configuration and taxes loaded.
    /// </summary>
    private async Task<AppContext> ConnectedTillAsync()
    {
        var (context, _) = await StubTill.RegisterAsync(fixture, stub);
        context.PfrTestMode = true;
        var health = Get<IPfrHealthService>();
        // ConnectAsync unlocks the processor, and the PingAsync after it is the step the PIN test
        // relies on to load LpfrConfig and Taxes.
        await health.ConnectAsync("1234");
        await health.PingAsync();
        return context;
    }

    /// <summary>
    /// The current receipt with the given stored products, each added as often as its quantity.
    /// </summary>
    private async Task<(Invoice Invoice, IList<InvoiceItem> Items)> ReceiptAsync(AppContext context, params (string Name, decimal Price, PredefinedProductTax Tax, int Quantity)[] lines)
    {
        var creation = Get<IInvoiceCreationService>();
        await creation.NewCurrentInvoiceAsync(context);
        foreach (var line in lines)
        {
            // Each line gets a new product id, so two lines with the same name remain separate
            // products.
            var product = new Product { Id = Guid.NewGuid(), Name = line.Name, Code = line.Name, Price = line.Price, TaxId = line.Tax, MeasurementUnitId = PredefinedMeasurementUnit.H87,
                                        BusinessUnitId = context.SelectedStore!.Id, PartitionKey = context.TenantId!.Value };
            await Get<IProductRepository>().AddAsync(product, context.CancellationToken);
            // The quantity comes from repeated adds of the same product, not from setting a
            // quantity on an item.
            for (var i = 0; i < line.Quantity; i++) await creation.AddProductAsync(product, context);
        }

        // The items are copied into a list so later changes to the context's current items do not
        // alter what the test holds.
        return (context.CurrentInvoice!, context.CurrentInvoiceItems.ToList());
    }

    /// <summary>
    /// Signs an invoice and stores the response with it, as the payment page does.
    /// </summary>
    private async Task<InvoiceResponse> SignAsync(AppContext context, Invoice invoice, IEnumerable<InvoiceItem> items)
    {
        var invoices = Get<IEsirInvoiceRepository>();
        // The invoice is saved before signing and again afterwards, so if CreateInvoiceAsync
        // throws, the unsigned invoice is still stored.
        await invoices.AddOrUpdateAsync(invoice, context.CancellationToken);
        var info = InvoiceInfo.Create(invoice, items);
        var response = await Get<IPfrDataService>().CreateInvoiceAsync(info, context.GetPfrHost(), context.TenantId!.Value, context.CancellationToken);
        await Get<IEsirInvoiceResponseRepository>().AddOrUpdateAsync(response, context.CancellationToken);
        // Request is read from the info only after the signing call, and the invoice then takes
        // the fiscal number and the response id.
        invoice.Request = info.Request;
        invoice.PfrNumber = response.InvoiceNumber;
        invoice.InvoiceResponseId = response.Id;
        await invoices.AddOrUpdateAsync(invoice, context.CancellationToken);
        return response;
    }

    [Fact]
    public async Task PinUnlocksTheProcessorWhoseStatusGivesTheTaxes()
    {
        var (context, _) = await StubTill.RegisterAsync(fixture, stub);
        context.PfrHost = fixture.Configuration["selmero-api-base"];
        var health = Get<IPfrHealthService>();

        // Before any PIN the status code is 1500, after the wrong PIN 0000 it is 2100, and after
        // 1234 it is 0100 with CONNECTED_OK.
        await health.PingAsync();
        Assert.Equal("1500", context.LpfrStatus.Code);
        await health.ConnectAsync("0000");
        Assert.Equal("2100", context.LpfrStatus.Code);
        await health.ConnectAsync("1234");
        Assert.Equal(("0100", PredefinedConnectionState.CONNECTED_OK), (context.LpfrStatus.Code, context.LpfrStatus.State));
        await health.PingAsync();

        Assert.Equal("Stand-in L-PFR", context.LpfrConfig!.Config.EnvironmentName);
        // The loaded taxes keep the processor's order, and the one named VAT-EXCL carries label A.
        Assert.Equal(new[] { "Ђ", "Е", "Г", "A" }, context.Taxes.Select(p => p.Label));
        Assert.Equal("A", context.Taxes.Single(p => p.Name == "VAT-EXCL").Label);
    }

    [Fact]
    public async Task SaleIsSignedWithItsTotalAndTheTaxOfEachLabel()
    {
        var context = await ConnectedTillAsync();
        var (invoice, items) = await ReceiptAsync(context, ("Mleko", 4.99m, Regular, 2), ("Hleb", 1.2m, PredefinedProductTax._TEST_VAT_9_A, 1));
        invoice.Payments.Add(new InvoicePayment { Amount = 20m, PaymentType = PredefinedEsirPaymentType.CASH });

        var response = await SignAsync(context, invoice, items);

        // 2 × 4.99 + 1 × 1.2 = 11.18.
        Assert.Equal(11.18m, response.TotalAmount);
        // The amounts equal the tax contained in each gross line: 9.98 × 19 / 119 ≈ 1.5934 and 1.2
        // × 9 / 109 ≈ 0.0991, rounded to four places.
        Assert.Equal(new[] { ("Ж", 1.5934m), ("A", 0.0991m) }, response.TaxItems.Select(p => (p.Label, p.Amount)));
        Assert.Equal("ПП", response.InvoiceCounterExtension);
        // The journal prints an item's name followed by a slash.
        Assert.Contains("Mleko/", response.Journal);
    }

    [Fact]
    public async Task SignedReceiptIsCopiedAndRefunded()
    {
        var context = await ConnectedTillAsync();
        var (invoice, items) = await ReceiptAsync(context, ("Sto", 119m, Regular, 1));
        var sale = await SignAsync(context, invoice, items);
        var creation = Get<IInvoiceCreationService>();

        // The copy and the refund are both built from the original sale and its items, and each is
        // signed as its own invoice.
        var copy = await creation.CopyInvoiceAsync(InvoiceInfo.Create(invoice, items), context);
        var copied = await SignAsync(context, copy, copy.Items);
        var refund = await creation.RefundInvoiceAsync(InvoiceInfo.Create(invoice, items), context, PredefinedRefundingType.NO_BUYER_ID);
        var refunded = await SignAsync(context, refund, refund.Items);

        Assert.Equal(("КП", "ПР"), (copied.InvoiceCounterExtension, refunded.InvoiceCounterExtension));
        Assert.Contains("ОВО НИЈЕ ФИСКАЛНИ РАЧУН", copied.Journal);
        // The refund repays the whole sale, and its buyer id ends with the company identifier
        // given at registration.
        Assert.Equal((sale.TotalAmount, "10:900000011"), (refunded.TotalAmount, refund.BuyerId));
        Assert.Contains(refund.BuyerId, refunded.Journal);
        // A receipt is refunded only once.
        Assert.Null(await creation.RefundInvoiceAsync(InvoiceInfo.Create(invoice, items), context, PredefinedRefundingType.NO_BUYER_ID));
        // Each request carries the unit once; the stored items keep their names.
        Assert.All(new[] { sale, copied, refunded }, p => Assert.Contains("Sto/PCS", p.Journal));
        // Across sale, copy and refund, the measurement unit must be appended to the name exactly
        // once.
        Assert.All(new[] { sale, copied, refunded }, p => Assert.DoesNotContain("/PCS/PCS", p.Journal));
        foreach (var stored in new[] { invoice.Id, copy.Id, refund.Id })
            Assert.Equal("Sto", Assert.Single(await Get<IEsirInvoiceItemRepository>().GetAllAsync(stored, invoice.PartitionKey, context.CancellationToken)).Name);
    }

    [Fact]
    public async Task AdvanceIsClosedByItsRefundAndTheFinalSale()
    {
        var context = await ConnectedTillAsync();
        var creation = Get<IInvoiceCreationService>();
        await creation.NewCurrentInvoiceAsync(context);
        var advance = context.CurrentInvoice!;
        // The advance has no products; TransformToAdvancePaymentInvoiceAsync derives its items
        // from AdvancePaymentInfo, here 119 at the regular rate.
        advance.EsirInvoiceType = PredefinedEsirInvoiceType.ADVANCE;
        advance.AdvancePaymentInfo.RegularVatAmount = 119m;
        advance.Payments.Add(new InvoicePayment { Amount = 119m, PaymentType = PredefinedEsirPaymentType.OTHER });
        var advanced = await SignAsync(context, advance, (await creation.TransformToAdvancePaymentInvoiceAsync(advance)).Items);

        // The refund of the advance and the final sale, as the advance invoice page makes them.
        var refund = new Invoice
        {
            BusinessUnitId = advance.BusinessUnitId, PartitionKey = advance.PartitionKey, Cashier = advance.Cashier, CashierId = advance.CashierId,
            EsirInvoiceType = PredefinedEsirInvoiceType.ADVANCE, TransactionType = PredefinedTransactionType.REFUND, DateAndTimeOfIssue = DateTime.UtcNow,
            ReferentDocumentNumber = advanced.InvoiceNumber, ReferentDocumentDT = advanced.SdcDateTime, AdvancePaymentInfo = (InvoiceAdvancePayment)advance.AdvancePaymentInfo.Clone(),
            Payments = new() { new InvoicePayment { Amount = 119m, PaymentType = PredefinedEsirPaymentType.WIRE_TRANSFER } }
        };
        var refundInfo = await creation.TransformToAdvancePaymentInvoiceAsync(refund);
        var refunded = await SignAsync(context, refundInfo, refundInfo.Items);
        // Linking the advance to its refund and saving it is the step the assertion on
        // ReferringInvoiceId checks.
        advance.RefundingDocumentNumber = refundInfo.PfrNumber;
        advance.ReferringInvoiceId = refundInfo.Id;
        await Get<IEsirInvoiceRepository>().AddOrUpdateAsync(advance, context.CancellationToken);
        var (invoice, items) = await ReceiptAsync(context, ("Sto", 119m, Regular, 1));
        // The final sale refers to the advance's refund through ReferentDocumentNumber and to the
        // advance itself through RefundingDocumentNumber.
        invoice.ReferentDocumentNumber = refunded.InvoiceNumber;
        invoice.RefundingDocumentNumber = advanced.InvoiceNumber;
        invoice.Payments.Add(new InvoicePayment { Amount = 119m, PaymentType = PredefinedEsirPaymentType.CASH });
        var sold = await SignAsync(context, invoice, items);
        // Passing true makes a fresh current invoice, which is what the last assertion expects: no
        // response, a normal type and no items.
        await creation.GetOrCreateCurrentInvoiceAsync(context, true);

        Assert.Equal(new[] { "АП", "АР", "ПП" }, new[] { advanced, refunded, sold }.Select(p => p.InvoiceCounterExtension));
        // Each of the three carries one tax entry; 119 gross at 19% contains 119 × 19 / 119 = 19.
        Assert.All(new[] { advanced, refunded, sold }, p => Assert.Equal(("Ж", 19m), (p.TaxItems.Single().Label, p.TaxItems.Single().Amount)));
        // The refund is stored once, linked to the advance, and a fresh sale is current afterwards.
        var stored = await Get<IEsirInvoiceRepository>().GetAllAsync(advance.BusinessUnitId, advance.PartitionKey, context.CancellationToken);
        // Single fails if the refund was stored twice, for example once by the transform and again
        // by SignAsync.
        var storedRefund = Assert.Single(stored, p => p.TransactionType == PredefinedTransactionType.REFUND);
        Assert.Equal((refunded.InvoiceNumber, storedRefund.Id), (storedRefund.PfrNumber, stored.Single(p => p.Id == advance.Id).ReferringInvoiceId));
        Assert.Equal((null, PredefinedEsirInvoiceType.NORMAL, 0), (context.CurrentInvoice!.InvoiceResponseId, context.CurrentInvoice.EsirInvoiceType, context.CurrentInvoiceItems.Count));
    }

    [Fact]
    public async Task FinishedQuoteIsSignedAndStoredUpToThePrint()
    {
        var context = await ConnectedTillAsync();
        var (quote, items) = await ReceiptAsync(context, ("Sto", 119m, Regular, 1));
        // The type is changed after ReceiptAsync, so the quote starts as an ordinary current
        // receipt.
        quote.EsirInvoiceType = PredefinedEsirInvoiceType.PROFORMA;

        // Printing to the receipt printer runs on Windows only.
        await Assert.ThrowsAsync<NotImplementedException>(() => Get<IQuoteFinishingService>().FinishAsync(quote, items, context.CancellationToken));

        var stored = await Get<IEsirInvoiceRepository>().GetAsync(quote.Id, quote.PartitionKey, context.CancellationToken);
        var response = await Get<IEsirInvoiceResponseRepository>().GetAsync(stored.InvoiceResponseId!.Value, quote.PartitionKey, context.CancellationToken);
        Assert.Equal(response.InvoiceNumber, stored.PfrNumber);
        Assert.Contains("ОВО НИЈЕ ФИСКАЛНИ РАЧУН", response.Journal);
        // Finishing the quote replaces the current invoice even though printing failed.
        Assert.NotEqual(quote.Id, context.CurrentInvoice!.Id);
    }

    [Fact]
    public async Task RejectedInvoiceRaisesTheStatusOfItsCode()
    {
        var context = await ConnectedTillAsync();
        var (invoice, items) = await ReceiptAsync(context, ("Hleb", 60m, Regular, 1));
        // The item's label is replaced with one that none of the loaded taxes carries.
        items[0].Labels[0] = "Q";

        // SignAsync throws before its second save, so the invoice never gets a fiscal number or a
        // response id.
        var error = await Assert.ThrowsAsync<PfrStatusException>(() => SignAsync(context, invoice, items));

        Assert.Equal(("2310", PredefinedConnectionState.CONNECTED_ERR), (error.Status.Code, error.Status.State));
    }
}
