/*
 * One tax declaration with the id of its income tax document, linked optionally to a salary record
 * or to a personal income record through the nullable ids.
 */
using Velvetro.Reporter.Shared.Chronos.xsd;
using System;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter.Shared.Messages
{
    public class PPPReportData
    {
        [Required]
        public PodaciPoreskeDeklaracijeTip Deklaracija { get; set; }

        [Required]
        public Guid IncomeTaxDocumentId { get; set; }

        public Guid? SalaryId { get; set; }

        public Guid? PersonalIncomeId { get; set; }
    }
}
