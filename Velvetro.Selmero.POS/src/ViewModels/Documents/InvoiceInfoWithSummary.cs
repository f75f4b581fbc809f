/*
 * Builds the data behind one invoice's summary view. The invoice details come from
 * InvoiceInfo.Create, and an InvoiceSummaryInfo holds the totals computed here from the items,
 * payments and tax items. Tax buckets are chosen by label ids read from AppContext when the method
 * runs, so the result depends on the development and VAT settings at that moment.
 */
using Velvetro.Esir.Enums;
using Velvetro.Esir.Invoices;
using Velvetro.Mercury.Enums;

namespace Velvetro.Selmero.POS.ViewModels.Documents;

public class InvoiceInfoWithSummary
{
    public InvoiceInfo Invoice { get; set; }
    public InvoiceSummaryInfo Summary { get; set; }

    public static InvoiceInfoWithSummary Create(
        Invoice invoice,
        IList<InvoiceItem> items,
        IList<InvoiceTaxItem> taxItems)
    {
        var result = new InvoiceInfoWithSummary();


        result.Invoice = InvoiceInfo.Create(invoice, items);
        result.Summary = new InvoiceSummaryInfo();
        // Only the discount and paid totals are rounded to two decimals; the other sums keep full
        // precision. For example, a UnitDiscount of 0.333 on quantity 3 gives 0.999, which rounds
        // to 1.00.
        result.Summary.TotalDiscount = Math.Round(items.Sum(p => p.UnitDiscount * p.Quantity), 2);
        result.Summary.TotalPaid = Math.Round(invoice.Payments.Sum(p => p.Amount), 2);
        result.Summary.ItemsCount = items.Count;
        result.Summary.TotalAmount = items.Sum(p => p.TotalAmount);
        // Each payment-type total counts only payments of that exact type. Payments of any other
        // type are included in TotalPaid but in none of these three, and an empty payment list
        // gives 0.
        result.Summary.TotalPaidCard = invoice.Payments
            .Where(p => p.PaymentType == PredefinedEsirPaymentType.CARD)
            .Sum(p => p.Amount);
        result.Summary.TotalPaidCash = invoice.Payments
            .Where(p => p.PaymentType == PredefinedEsirPaymentType.CASH)
            .Sum(p => p.Amount);
        result.Summary.TotalPaidCheque = invoice.Payments
            .Where(p => p.PaymentType == PredefinedEsirPaymentType.CHECK)
            .Sum(p => p.Amount);

        var devMode = AppContext.Current.IsDevelopmentVsdc == true;
        var vatPayer = AppContext.Current.IsVatCompany;

        // The zero-rate label depends on both development mode and VAT-payer status; the other two
        // labels depend only on development mode.
        var zeroTaxId = PredefinedProductTaxExtensions.GetNoTaxId(devMode, vatPayer).GetLabel();
        var lowTaxId = PredefinedProductTaxExtensions.GetLowTaxId(devMode).GetLabel();
        var regularTaxId = PredefinedProductTaxExtensions.GetRegularTaxId(devMode).GetLabel();


        // An item is counted when any of its labels equals the id, so an item carrying several
        // matching labels is counted in each of those buckets.
        result.Summary.TotalAmountVat0 = items
            .Where(p => p.Labels.Contains(zeroTaxId))
            .Sum(p => p.TotalAmount);
        result.Summary.TotalAmountVat10 = items
            .Where(p => p.Labels.Contains(lowTaxId))
            .Sum(p => p.TotalAmount);
        result.Summary.TotalAmountVat20 = items
            .Where(p => p.Labels.Contains(regularTaxId))
            .Sum(p => p.TotalAmount);

        result.Summary.TotalVat0 = taxItems
            .Where(p => p.Label == zeroTaxId)
            .Sum(p => p.Amount);
        result.Summary.TotalVat10 = taxItems
            .Where(p => p.Label == lowTaxId)
            .Sum(p => p.Amount);
        result.Summary.TotalVat20 = taxItems
            .Where(p => p.Label == regularTaxId)
            .Sum(p => p.Amount);

        // Formats as "tax / base" with group separators in the current culture. For example, tax
        // 1234.5 on base 6172.5 gives "1,234.50 / 6,172.50" under comma grouping.
        result.Summary.Vat0Info = $"{result.Summary.TotalVat0:#,0.00} / {result.Summary.TotalAmountVat0:#,0.00}";
        result.Summary.Vat10Info = $"{result.Summary.TotalVat10:#,0.00} / {result.Summary.TotalAmountVat10:#,0.00}";
        result.Summary.Vat20Info = $"{result.Summary.TotalVat20:#,0.00} / {result.Summary.TotalAmountVat20:#,0.00}";

        return result;
    }
}
