/*
 * One invoice line; product code, name and unit must be non-blank, while the decimal amounts and
 * tax fields carry no validation and are copied as they are into the InvoiceItem table.
 */
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter.Shared.Mercury.Invoices
{
    public class InvoiceItemData
    {
        [Required(AllowEmptyStrings = false)]
        public string ProductCode { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string ProductName { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string ProductUnit { get; set; }

        public decimal Quantity { get; set; }

        public decimal UnitPrice { get; set; }

        public decimal UnitDiscount { get; set; }

        public decimal UnitTax { get; set; }

        public string TaxCategory { get; set; }

        public decimal TaxPercentage { get; set; }
    }
}
