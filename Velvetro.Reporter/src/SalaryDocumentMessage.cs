/*
 * Request for the salary document bundle: OZ and NZ1 report data, the salary income tax report,
 * one declaration entry per PPP report, and payment transactions, all required on top of the
 * inherited request ids.
 */
using Velvetro.Framework.Enums;
using Velvetro.Reporter.Shared.Chronos.IncomeTax;
using Velvetro.Reporter.Shared.Chronos.Nz1;
using Velvetro.Reporter.Shared.Chronos.Oz;
using Velvetro.Reporter.Shared.Chronos.Payments;
using Velvetro.Reporter.Shared.Messages;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter
{
    public class SalaryDocumentMessage : ReportRequestMessage
    {
        [Required]
        public OZReportData OzReportData { get; set; }

        [Required]
        public Nz1ReportData NzReportData { get; set; }

        [Required]
        public SalaryTaxReportData IncomeTaxReportData { get; set; }

        /// <summary>
        /// Both lists start empty, and Required fails only if a caller sets one to null, so an
        /// empty list still validates.
        /// </summary>
        [Required]
        public IList<PPPReportData> PPPReportsData { get; set; } = new List<PPPReportData>();

        [Required]
        public IList<PaymentTransactionInfo> Transactions { get; set; } = new List<PaymentTransactionInfo>();
    }
}
