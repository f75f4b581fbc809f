/*
 * One tax exemption reason; InvoiceDataSetFactory reads only CategoryDesc, CategoryCode,
 * LawPointer and ContractReference, building one text line per reason.
 */
using System;

namespace Velvetro.Reporter.Shared.Mercury.Invoices
{
    public class InvoiceTaxExemptionReason
    {
        public Guid InvoiceId { get; set; }

        public int ReasonId { get; set; }

        public string Key { get; set; }

        public string CategoryCode { get; set; }

        public string CategoryDesc { get; set; }

        public string LawPointer { get; set; }

        public string ContractReference { get; set; }
    }
}
