/*
 * Abstract header for report data: company, bank account, document number and the reported month
 * and year, validated through data annotations.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Validation;

namespace Velvetro.Reporter.Shared.Chronos
{
    public abstract class HeadingReportData
    {
        /// <summary>
        /// Stamps CreatedDate with the current UTC time at construction; a deserializer or caller
        /// that sets CreatedDate afterwards overwrites it.
        /// </summary>
        protected HeadingReportData()
        {
            CreatedDate = DateTime.UtcNow;
        }

        public string BankName { get; set; }

        [Required]
        [IsValidBankAccount(false)]
        public string BankAccountNumber { get; set; }

        public string CompanyCity { get; set; }

        public string CompanyAddress { get; set; }

        public string CompanyIndustryCode { get; set; }

        public string CompanyName { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string CompanyNationalIdentifier { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string CompanyTaxIdentifier { get; set; }

        public PredefinedCompanyType CompanyTaxGroupId { get; set; }

        public DateTime CreatedDate { get; set; }

        public Guid DocumentId { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string DocumentNumber { get; set; }

        /// <summary>
        /// Month has no range check, unlike Year, which must lie between 2022 and 2030 inclusive.
        /// </summary>
        public byte Month { get; set; }

        public DateTime? PaymentDate { get; set; }

        public string TaxAuthorityCity { get; set; }

        [Range(2022, 2030)]
        public int Year { get; set; }
    }
}
