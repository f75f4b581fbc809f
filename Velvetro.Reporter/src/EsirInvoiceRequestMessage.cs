/*
 * Request for one fiscal receipt: the inherited tenant, user and container ids, an action, and the
 * required receipt data.
 */
using Velvetro.Framework.Enums;
using Velvetro.Reporter.Shared.Esir;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter
{
    public class EsirInvoiceRequestMessage : ReportRequestMessage
    {
        public PredefinedAction Action { get; set; }

        [Required]
        public EsirInvoiceData InvoiceData { get; set; }
    }
}
