/*
 * Request for a fiscal summary report: the inherited tenant, user and container ids, an action,
 * the report type, and the summary figures the report is built from.
 */
using Velvetro.Framework.Enums;
using Velvetro.Reporter.Shared.Esir;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter
{
    public class EsirReportRequestMessage : ReportRequestMessage
    {
        public PredefinedAction Action { get; set; }

        public PredefinedEsirReportType ReportType { get; set; }

        [Required(AllowEmptyStrings = false)]
        public EsirSummaryReportData ReportData { get; set; }
    }
}
