/*
 * Request for personal income tax documents: the income tax report, one declaration entry per PPP
 * report, and the related payment transactions, each marked required.
 */
using Velvetro.Framework.Enums;
using Velvetro.Reporter.Shared.Chronos.IncomeTax;
using Velvetro.Reporter.Shared.Chronos.Payments;
using Velvetro.Reporter.Shared.Messages;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter
{
    public class PersonalIncomeDocumentMessage : ReportRequestMessage
    {
        [Required]
        public PersonalIncomeTaxReportData IncomeTaxReportData { get; set; }

        /// <summary>
        /// Required rejects only null for a list, so the default empty list passes validation.
        /// </summary>
        [Required]
        public IList<PPPReportData> PPPReportsData { get; set; } = new List<PPPReportData>();

        [Required]
        public IList<PaymentTransactionInfo> Transactions { get; set; } = new List<PaymentTransactionInfo>();
    }
}
