/*
 * Summary of fiscal receipts over the From to To period, adding to the inherited company header
 * one total per payment means and, for sales, discounts, refunds, advances and refunded advances,
 * a count plus amounts split by zero, reduced and regular tax.
 */
using System;

namespace Velvetro.Reporter.Shared.Esir
{
    public class EsirSummaryReportData : EsirCompanyData
    {
        /// <summary>
        /// Only the inherited header fields carry validation; nothing here checks that From
        /// precedes To or that counts and amounts are non-negative.
        /// </summary>
        public DateTime From { get; set; }

        public DateTime To { get; set; }

        public decimal TotalPaymentCash { get; set; }

        public decimal TotalPaymentCard { get; set; }

        public decimal TotalPaymentCheque { get; set; }

        public decimal TotalPaymentWireTransfer { get; set; }

        public decimal TotalPaymentInstant { get; set; }

        public decimal TotalPaymentOther { get; set; }

        public decimal TotalPaymentVoucher { get; set; }

        /// <summary>
        /// Cash and non-cash sales are kept apart, each with a count, a zero-tax amount, and both a
        /// tax and an amount value for the reduced and regular rates.
        /// </summary>
        public decimal TotalSaleCashCount { get; set; }

        public decimal TotalSaleCashZeroTaxAmount { get; set; }

        public decimal TotalSaleCashReducedTax { get; set; }

        public decimal TotalSaleCashReducedTaxAmount { get; set; }

        public decimal TotalSaleCashRegularTax { get; set; }

        public decimal TotalSaleCashRegularTaxAmount { get; set; }

        public decimal TotalSaleNonCashCount { get; set; }

        public decimal TotalSaleNonCashZeroTaxAmount { get; set; }

        public decimal TotalSaleNonCashReducedTax { get; set; }

        public decimal TotalSaleNonCashReducedTaxAmount { get; set; }

        public decimal TotalSaleNonCashRegularTax { get; set; }

        public decimal TotalSaleNonCashRegularTaxAmount { get; set; }

        /// <summary>
        /// Discounts, refunds, advances and refunded advances follow the same
        /// count-plus-three-tax-group pattern, with no cash and non-cash split.
        /// </summary>
        public decimal TotalDiscountCount { get; set; }

        public decimal TotalDiscountZeroTaxAmount { get; set; }

        public decimal TotalDiscountReducedTaxAmount { get; set; }

        public decimal TotalDiscountReducedTax { get; set; }

        public decimal TotalDiscountRegularTaxAmount { get; set; }

        public decimal TotalDiscountRegularTax { get; set; }

        public decimal TotalRefundSalesCount { get; set; }

        public decimal TotalRefundSalesZeroTaxAmount { get; set; }

        public decimal TotalRefundSalesTaxRegular { get; set; }

        public decimal TotalRefundSalesTaxRegularAmount { get; set; }

        public decimal TotalRefundSalesTaxReduced { get; set; }

        public decimal TotalRefundSalesTaxReducedAmount { get; set; }

        public decimal TotalAdvanceCount { get; set; }

        public decimal TotalAdvanceZeroTaxAmount { get; set; }

        public decimal TotalAdvanceTaxRegularAmount { get; set; }

        public decimal TotalAdvanceTaxRegular { get; set; }

        public decimal TotalAdvanceTaxReducedAmount { get; set; }

        public decimal TotalAdvanceTaxReduced { get; set; }

        public decimal TotalRefundAdvanceCount { get; set; }

        public decimal TotalRefundAdvanceZeroTaxAmount { get; set; }

        public decimal TotalRefundAdvanceTaxRegularAmount { get; set; }

        public decimal TotalRefundAdvanceTaxRegular { get; set; }

        public decimal TotalRefundAdvanceTaxReducedAmount { get; set; }

        public decimal TotalRefundAdvanceTaxReduced { get; set; }
    }
}
