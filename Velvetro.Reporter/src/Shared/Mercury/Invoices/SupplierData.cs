/*
 * Invoice seller details; name, city, tax and company identifiers must be non-blank.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter.Shared.Mercury.Invoices
{
    public class SupplierData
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

        /// <summary>
        /// Starts empty; InvoiceDataSetFactory writes each account on its own line, so an empty
        /// list leaves the BankAccounts column blank.
        /// </summary>
        public IList<BankAccountData> Accounts { get; set; } = new List<BankAccountData>();
    }
}
