/*
 * Tests IInvoiceCreationService on tills from PosFixture.NewTillAsync: adding products to the
 * current receipt and the tax labels and types each line gets, copies, refunds by refund kind, and
 * refunds of advance receipts. FiscalReceiptAsync stores a one-product receipt with a fiscal
 * response, a buyer, a cash payment and advance amounts. It returns the InvoiceInfo that the copy
 * and refund calls take.
 */
using Xunit;
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Esir;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Invoices;
using Velvetro.Mercury.Enums;
using Velvetro.Mercury.Products;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;
using AppContext = Velvetro.Selmero.POS.AppContext;

namespace Velvetro.Tests.Pos;

[Collection("Pos")]
public class PosJobsTests(PosFixture fixture) : IClassFixture<PosFixture>
{
    private T Get<T>() => fixture.Services.GetRequiredService<T>();

    [Fact]
    public async Task NewReceiptTakesProductsWithTheTaxLabelOfTheTill()
    {
        var context = await fixture.NewTillAsync();
        var service = Get<IInvoiceCreationService>();
        // Milk's code passes the GTIN check. Bread's code differs only in the last digit, which
        // makes the check fail.
        var milk = new Product { Id = Guid.NewGuid(), Name = "Milk", Code = "4006381333931", Price = 4.99m, TaxId = PredefinedProductTax._TEST_VAT_19_Ж, PartitionKey = context.TenantId!.Value };
        var bread = new Product { Id = Guid.NewGuid(), Name = "Bread", Code = "4006381333932", Price = 1.2m, TaxId = PredefinedProductTax._TEST_VAT_9_A, PartitionKey = context.TenantId.Value };

        await service.GetOrCreateCurrentInvoiceAsync(context, false);
        await service.AddProductAsync(milk, context);
        // Adding the same product again raises the quantity of its existing line instead of adding
        // a line, so the total is 2 × 4.99 = 9.98.
        await service.AddProductAsync(milk, context);
        await service.AddProductAsync(bread, context);

        Assert.Equal(PredefinedEsirInvoiceType.NORMAL, context.CurrentInvoice!.EsirInvoiceType);
        var items = context.CurrentInvoiceItems;
        Assert.Equal(2, items.Count);
        var milkItem = items.Single(p => p.ProductId == milk.Id);
        Assert.Equal(2, milkItem.Quantity);
        Assert.Equal(9.98m, milkItem.TotalAmount);
        // Gtin is filled only from a code that passes the check; bread's stays null.
        Assert.Equal(milk.Code, milkItem.Gtin);
        // Not a VAT company: every line takes the label of the VAT-EXCL tax of the fiscal processor.
        Assert.All(items, p => Assert.Equal(new[] { "C" }, p.Labels));
        Assert.Null(items.Single(p => p.ProductId == bread.Id).Gtin);
        // CurrentInvoiceItem follows the line of the last product added.
        Assert.Equal(bread.Id, context.CurrentInvoiceItem!.ProductId);

        // A VAT company takes the product's own label.
        context.IsVatCompany = true;
        await service.AddProductAsync(new Product { Id = Guid.NewGuid(), Name = "Oil", Code = "OIL", Price = 3m, TaxId = PredefinedProductTax._TEST_VAT_19_Ж, PartitionKey = context.TenantId.Value }, context);
        Assert.Equal(new[] { "Ж" }, context.CurrentInvoiceItem!.Labels);
        // For a VAT company, Ж (19) gives the regular tax type and A (9) the reduced one, as the
        // next product shows.
        Assert.Equal(PredefinedTaxType.REGULAR, context.CurrentInvoiceItem.TaxType);
        await service.AddProductAsync(new Product { Id = Guid.NewGuid(), Name = "Flour", Code = "FLOUR", Price = 2m, TaxId = PredefinedProductTax._TEST_VAT_9_A, PartitionKey = context.TenantId.Value }, context);
        Assert.Equal(PredefinedTaxType.REDUCED, context.CurrentInvoiceItem!.TaxType);
    }

    /// <summary>
    /// A fiscalised receipt: the current receipt with one product, its stored fiscal response and
    /// its PfrNumber, as the payment page leaves it.
    /// </summary>
    private async Task<InvoiceInfo> FiscalReceiptAsync(AppContext context, PredefinedEsirInvoiceType type = PredefinedEsirInvoiceType.NORMAL)
    {
        var service = Get<IInvoiceCreationService>();
        await service.NewCurrentInvoiceAsync(context);
        await service.AddProductAsync(new Product { Id = Guid.NewGuid(), Name = "Milk", Code = "M1", Price = 5m, TaxId = PredefinedProductTax._TEST_VAT_19_Ж, PartitionKey = context.TenantId!.Value }, context);
        var invoice = context.CurrentInvoice!;
        // Only InvoiceNumber gets a random suffix, so each receipt's PfrNumber is distinct across
        // the tests that share the fixture.
        var response = new InvoiceResponse { InvoiceId = invoice.Id, PartitionKey = invoice.PartitionKey, BusinessUnitId = invoice.BusinessUnitId, InvoiceNumber = "RX4F7Y5L-" + Guid.NewGuid().ToString("N")[..6], SdcDateTime = DateTime.UtcNow, TotalAmount = 5m,
            RequestedBy = "RX4F7Y5L", SignedBy = "RX4F7Y5L", InvoiceCounter = "1/1ПП", InvoiceCounterExtension = "ПП" };
        await Get<IEsirInvoiceResponseRepository>().AddOrUpdateAsync(response, context.CancellationToken);
        invoice.EsirInvoiceType = type;
        // This buyer is kept only by a refund of kind WITH_BUYER_ID_AND_PAYMENT.
        invoice.BuyerId = "11:123";
        invoice.PfrNumber = response.InvoiceNumber;
        invoice.InvoiceResponseId = response.Id;
        invoice.Payments.Add(new InvoicePayment { Amount = 5m, PaymentType = PredefinedEsirPaymentType.CASH });
        // The regular and reduced advance amounts become the two lines of an advance refund.
        invoice.AdvancePaymentInfo = new InvoiceAdvancePayment { RegularVatAmount = 500m, ReducedVatAmount = 100m };
        await Get<IEsirInvoiceRepository>().AddOrUpdateAsync(invoice, context.CancellationToken);
        // Takes the stored invoice and its current items, in the form that the copy and refund
        // calls expect.
        return InvoiceInfo.Create(invoice, context.CurrentInvoiceItems);
    }

    [Fact]
    public async Task CopyPointsAtTheFiscalResponse()
    {
        var context = await fixture.NewTillAsync();
        var receipt = await FiscalReceiptAsync(context);

        var copy = await Get<IInvoiceCreationService>().CopyInvoiceAsync(receipt, context);

        Assert.Equal(PredefinedEsirInvoiceType.COPY, copy.EsirInvoiceType);
        Assert.Equal(receipt.PfrNumber, copy.ReferentDocumentNumber);
        Assert.Single(copy.Items);
        // The copy's item is also stored in the item repository under the copy's own Id.
        Assert.Single(await Get<IEsirInvoiceItemRepository>().GetAllAsync(copy.Id, copy.PartitionKey, context.CancellationToken));
        // Sent collects notifications from every test on the fixture; the unique PfrNumber picks
        // out the one for this copy.
        Assert.Contains(fixture.Notifications.Sent, p => p.Message.Contains(receipt.PfrNumber));
        // A copy is not refunded.
        Assert.Null(await Get<IInvoiceCreationService>().RefundInvoiceAsync(copy, context, PredefinedRefundingType.NO_BUYER_ID));
    }

    [Theory]
    [InlineData(PredefinedRefundingType.NO_BUYER_ID, "10:100200300")]
    [InlineData(PredefinedRefundingType.WITH_BUYER_ID_NO_PAYMENT, "10:100200300")]
    [InlineData(PredefinedRefundingType.WITH_BUYER_ID_AND_PAYMENT, "11:123")]
    public async Task RefundTakesTheBuyerOfItsKind(PredefinedRefundingType refundType, string buyerId)
    {
        var context = await fixture.NewTillAsync();
        // The registration supplies the company identifier 100200300 that refunds without the
        // original buyer use.
        await Get<IEsirRegistrationRepository>().AddAsync(new Registration { TenantId = context.TenantId!.Value, CompanyIdentifier = "100200300", Email = "a@b.rs", FirstName = "Ana", LastName = "Ilić" }, context.CancellationToken);
        var receipt = await FiscalReceiptAsync(context);
        var service = Get<IInvoiceCreationService>();

        var refund = await service.RefundInvoiceAsync(receipt, context, refundType);

        Assert.Equal(PredefinedTransactionType.REFUND, refund.TransactionType);
        // The two kinds without buyer and payment take the till's own identifier after "10:".
        // WITH_BUYER_ID_AND_PAYMENT keeps the receipt's "11:123".
        Assert.Equal(buyerId, refund.BuyerId);
        Assert.Equal(receipt.PfrNumber, refund.ReferentDocumentNumber);
        Assert.Single(refund.Items);
        var next = await FiscalReceiptAsync(context);
        // UNDEFINED is refused for a normal receipt, while the advance test shows it accepted for
        // an advance receipt.
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.RefundInvoiceAsync(next, context, PredefinedRefundingType.UNDEFINED));
    }

    [Fact]
    public async Task AdvanceReceiptHasOneLinePerTaxedAmount()
    {
        var context = await fixture.NewTillAsync();
        var receipt = await FiscalReceiptAsync(context, PredefinedEsirInvoiceType.ADVANCE);

        // An advance receipt is refunded as an advance receipt.
        var refund = await Get<IInvoiceCreationService>().RefundInvoiceAsync(receipt, context, PredefinedRefundingType.UNDEFINED);

        Assert.Equal(PredefinedTransactionType.REFUND, refund.TransactionType);
        // There is one line per taxed amount of AdvancePaymentInfo, reduced first: 100 with label
        // A, then the regular 500 with label Ж.
        Assert.Collection(refund.Items,
            p => { Assert.Equal("11:Аванс", p.Name); Assert.Equal(100m, p.TotalAmount); Assert.Equal(new[] { "A" }, p.Labels); },
            p => { Assert.Equal("10:Аванс", p.Name); Assert.Equal(500m, p.TotalAmount); Assert.Equal(new[] { "Ж" }, p.Labels); });
        // An invoice whose InvoiceAdvancePayment is left empty is rejected with
        // InvalidOperationException.
        await Assert.ThrowsAsync<InvalidOperationException>(() => Get<IInvoiceCreationService>().TransformToAdvancePaymentInvoiceAsync(new Invoice { AdvancePaymentInfo = new InvoiceAdvancePayment() }));
    }
}
