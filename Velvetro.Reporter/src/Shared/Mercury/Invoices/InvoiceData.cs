/*
 * Invoice payload that InvoiceDataSetFactory flattens into one parent row plus supplier, customer
 * and item rows keyed by InvoiceId.
 */
using Velvetro.Framework.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter.Shared.Mercury.Invoices
{
    public class InvoiceData
    {
        /// <summary>
        /// Written into every report table as the relation key, so it links all child rows to the
        /// single invoice row.
        /// </summary>
        public Guid InvoiceId { get; set; }

        public string Number { get; set; }

        public string CurrencyCode { get; set; }

        public string BusinessUnitCode { get; set; }

        public SupplierData Supplier { get; set; }

        public CustomerData Customer { get; set; }

        public DateTime DateIssued { get; set; }

        public DateTime DateDue { get; set; }

        /// <summary>
        /// Not copied into the report DataSet.
        /// </summary>
        public PredefinedVatDocumentDate VatTrigger { get; set; }

        /// <summary>
        /// Each item becomes one InvoiceItem row; an empty list yields no item rows.
        /// </summary>
        public IList<InvoiceItemData> Items { get; set; } = new List<InvoiceItemData>();

        public IList<InvoiceTaxExemptionReason> TaxExemptionReasons { get; set; } = new List<InvoiceTaxExemptionReason>();
    }
}
