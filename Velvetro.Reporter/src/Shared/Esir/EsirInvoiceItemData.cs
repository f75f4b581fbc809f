/*
 * One fiscal receipt line with code, name, unit, price, quantity, discount, amount and tax code,
 * name and percentage; Amount is stored as given and never computed from the other fields.
 */
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter.Shared.Esir
{
    public class EsirInvoiceItemData
    {
        [Required]
        public string Code { get; set; }

        [Required]
        public string Name { get; set; }

        [Required]
        public string Unit { get; set; }

        [Required]
        public decimal Discount { get; set; }

        [Required] public decimal Price { get; set; }

        [Required]
        public decimal Quantity { get; set; }

        [Required]
        public decimal Amount { get; set; }

        [Required]
        public string TaxCode { get; set; }

        [Required] public string TaxName { get; set; }

        [Required] public decimal TaxPercentage { get; set; }
    }
}
