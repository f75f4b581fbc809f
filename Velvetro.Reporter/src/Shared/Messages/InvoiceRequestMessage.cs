/*
 * Request for a printed invoice: the inherited request ids, an action, and required invoice data
 * of the shape that InvoiceDataSetFactory flattens into tables.
 */
using Velvetro.Framework.Enums;
using Velvetro.Reporter.Shared.Mercury.Invoices;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter.Shared.Messages
{
    public class InvoiceRequestMessage : ReportRequestMessage
    {
        public PredefinedAction Action { get; set; }

        [Required]
        public InvoiceData InvoiceData { get; set; }
    }
}
