/*
 * One payee line of a personal income tax payment, with gross, contribution, tax and net amounts
 * and bank details that PersonalIncomeTaxReportData copies into report rows.
 */
using System.ComponentModel.DataAnnotations;


namespace Velvetro.Reporter.Shared.Chronos.IncomeTax
{
    public class PersonalIncomeTaxReportItemData
    {
        public decimal GrossAmount { get; set; }

        /// <summary>
        /// Starts as a new instance; both report methods dereference it for every item.
        /// </summary>
        public IncomeTaxPayee Payee { get; set; } = new();

        public decimal RetirementContributionsAmount { get; set; }

        public decimal HealthContributionsAmount { get; set; }

        public decimal UnemploymentContributionsAmount { get; set; }

        public decimal TaxAmount { get; set; }

        public decimal NetAmount { get; set; }

        public decimal NetAmountContributions { get; set; }

        /// <summary>
        /// With AllowEmptyStrings false, a validator run rejects null, empty or whitespace-only
        /// values here and in the other Required bank fields.
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string BankCity { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string BankCode { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string BankName { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string PayeeAccountNumber { get; set; }

        public bool IsPayeePaidInCache { get; set; }

    }
}
