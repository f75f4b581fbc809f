/*
 * One employee line of a salary tax payment, with employee and employer contributions listed
 * separately, bank details, and the credits that SalaryTaxReportData sums into CreditsAmount.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;


namespace Velvetro.Reporter.Shared.Chronos.IncomeTax
{
    public class SalaryTaxReportItemData
    {
        public decimal GrossAmount { get; set; }

        public IncomeTaxPayee Payee { get; set; } = new();

        public decimal EmployeeRetirementContributionsAmount { get; set; }

        public decimal EmployeeHealthContributionsAmount { get; set; }

        public decimal EmployeeUnemploymentContributionsAmount { get; set; }

        public decimal EmployerRetirementContributionsAmount { get; set; }

        public decimal EmployerHealthContributionsAmount { get; set; }

        public decimal EmployerUnemploymentContributionsAmount { get; set; }

        public decimal TaxAmount { get; set; }

        public decimal NetAmount { get; set; }

        public decimal NetAmountContributions { get; set; }

        /// <summary>
        /// A validator run rejects null, empty or whitespace-only values here and in the other bank
        /// fields marked Required.
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string BankCode { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string BankName { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string PayeeAccountNumber { get; set; }

        public bool IsPayeePaidInCache { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string BankCity { get; set; }

        /// <summary>
        /// Starts as an empty list, so the report's Sum over it yields 0 instead of throwing when
        /// an employee has no credits.
        /// </summary>
        public IList<SalaryIncomerCredit> Credits { get; set; } = new List<SalaryIncomerCredit>();


    }
}
