/*
 * Company and store header that fiscal receipts and fiscal summaries inherit; every field is
 * required, so null, empty or whitespace values fail.
 */
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter.Shared.Esir
{
    public class EsirCompanyData
    {
        [Required]
        public string CompanyTaxIdentifier { get; set; }

        [Required]
        public string CompanyName { get; set; }

        [Required]
        public string CompanyAddress { get; set; }

        [Required]
        public string CompanyCity { get; set; }

        [Required]
        public string StoreName { get; set; }
    }
}
