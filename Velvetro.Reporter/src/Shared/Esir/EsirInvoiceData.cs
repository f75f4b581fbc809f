/*
 * Fiscal receipt data: the inherited company header, receipt ids and timestamps, buyer and
 * cashier, per-payment-means totals, three tax groups, an optional referent document, header and
 * footer content, advance totals and item lines.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter.Shared.Esir
{
    public class EsirInvoiceData : EsirCompanyData
    {
        [Required]
        public Guid Id { get; set; }

        [Required]
        public string PfrInvoiceNumber { get; set; }

        [Required]
        public DateTime PfrInvoiceTimestamp { get; set; }

        [Required]
        public string PfrInvoiceCounter { get; set; }

        [Required]
        public string PosTypeCode { get; set; }

        [Required]
        public DateTime PosTimestamp { get; set; }

        [Required] public string CustomerId { get; set; }

        [Required] public string CustomerName { get; set; }

        [Required] public string InvoiceType { get; set; }

        [Required] public string CashierName { get; set; }

        [Required] public string VerificationUrl { get; set; }

        /// <summary>
        /// Optional byte content with no validation attribute.
        /// </summary>
        public byte[] QrCode { get; set; }

        public decimal TotalAmount { get; set; }

        public decimal ChangeAmount { get; set; }

        /// <summary>
        /// One total per payment means, from cash through other, each kept as its own field rather
        /// than in a list.
        /// </summary>
        [Required]
        public decimal TotalPaidCash { get; set; }

        [Required]
        public decimal TotalPaidCard { get; set; }

        [Required]
        public decimal TotalPaidCheque { get; set; }

        [Required]
        public decimal TotalPaidInstant { get; set; }

        [Required]
        public decimal TotalPaidWireTransfer { get; set; }

        [Required]
        public decimal TotalPaidVoucher { get; set; }

        [Required]
        public decimal TotalPaidOther { get; set; }

        /// <summary>
        /// The zero, reduced and regular tax groups share a label, name and total pattern; only the
        /// reduced and regular groups also carry a percentage.
        /// </summary>
        public string TaxZeroLabel { get; set; }

        public string TaxZeroName { get; set; }

        public decimal TaxZeroTotal { get; set; }

        public string TaxReducedLabel { get; set; }

        public string TaxReducedName { get; set; }

        public decimal TaxReducedTotal { get; set; }

        public decimal TaxReducedPercentage { get; set; }

        public string TaxRegularLabel { get; set; }

        public string TaxRegularName { get; set; }

        [Required]
        public decimal TaxRegularTotal { get; set; }

        public decimal TaxRegularPercentage { get; set; }

        public string BuyerCostCenterId { get; set; }

        /// <summary>
        /// Referent document number and its nullable timestamp are both optional, so a receipt
        /// without a referent document leaves them null.
        /// </summary>
        public string ReferentDocumentNumber { get; set; }

        public DateTime? ReferentDocumentDT { get; set; }

        public bool IsRefund { get; set; }

        /// <summary>
        /// Optional header and footer content, with no validation.
        /// </summary>
        public string TopPicture { get; set; }

        public string TopText { get; set; }

        public string BottomText { get; set; }

        public string BottomPicture { get; set; }

        public DateTime EsirTimestamp { get; set; }

        [Required]
        public decimal TotalAdvancePaid { get; set; }

        [Required]
        public decimal TotalAdvanceTax { get; set; }

        /// <summary>
        /// Starts empty, so a receipt with no lines still has a non-null list.
        /// </summary>
        public IList<EsirInvoiceItemData> Items { get; set; } = new List<EsirInvoiceItemData>();
    }
}
