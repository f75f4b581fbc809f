/*
 * Invoice buyer details; name, city, tax and company identifiers must be non-blank, while address
 * and budget identifier may be missing, and the budget identifier never reaches the report tables.
 */
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter.Shared.Mercury.Invoices
{
    public class CustomerData
    {
        [Required(AllowEmptyStrings = false)]
        public string Name { get; set; }

        public string Address { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string City { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string TaxIdentifier { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string CompanyIdentifier { get; set; }

        public string BudgetIdentifier { get; set; }
    }
}
