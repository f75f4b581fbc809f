/*
 * One supplier bank account; InvoiceDataSetFactory prints it as "Number (Currency) - Bank".
 */
namespace Velvetro.Reporter.Shared.Mercury.Invoices
{
    public class BankAccountData
    {
        public string Number { get; set; }

        public string Bank { get; set; }

        public string Currency { get; set; }
    }
}
