/*
 * Flattens an InvoiceData into a four-table DataSet for printing: one Invoice row, one supplier
 * row, one customer row and one row per item, each child table joined to Invoice through
 * InvoiceId. The method builds the schema first, then composes the bank-account and tax-exemption
 * text, then adds rows parent first. Bank accounts and exemption reasons get no tables of their
 * own; they are folded into multi-line strings on the Invoice row.
 */
using System.Data;
using System.Text;

namespace Velvetro.Reporter.Shared.Mercury.Invoices
{
    public static class InvoiceDataSetFactory
    {
        /// <summary>
        /// Called as invoice.ToReportDataSet(); a null invoice, Supplier or Customer throws
        /// NullReferenceException when its members are read.
        /// </summary>
        public static DataSet ToReportDataSet(this InvoiceData invoice)
        {
            var result = new DataSet();

            var invoiceTable = new DataTable("Invoice");
            invoiceTable.Columns.Add("InvoiceId", typeof(System.Guid));
            invoiceTable.Columns.Add("Number", typeof(string));
            invoiceTable.Columns.Add("DateIssued", typeof(System.DateTime));
            invoiceTable.Columns.Add("DateDue", typeof(System.DateTime));
            invoiceTable.Columns.Add("CurrencyCode", typeof(string));
            invoiceTable.Columns.Add("BusinessUnitCode", typeof(string));
            invoiceTable.Columns.Add("BankAccounts", typeof(string));
            invoiceTable.Columns.Add("TaxExemptionResults", typeof(string));
            result.Tables.Add(invoiceTable);
            var invoiceIdColumn = invoiceTable.Columns["InvoiceId"];

            var invoiceSupplierTable = new DataTable("InvoiceSupplier");
            invoiceSupplierTable.Columns.Add("InvoiceId", typeof(System.Guid));
            invoiceSupplierTable.Columns.Add("Name", typeof(string));
            invoiceSupplierTable.Columns.Add("Address", typeof(string));
            invoiceSupplierTable.Columns.Add("City", typeof(string));
            invoiceSupplierTable.Columns.Add("TaxIdentifier", typeof(string));
            invoiceSupplierTable.Columns.Add("CompanyIdentifier", typeof(string));
            result.Tables.Add(invoiceSupplierTable);
            var invoiceSupplierInvoiceIdColumn = invoiceSupplierTable.Columns["InvoiceId"];
            // Adding a relation by two columns also creates constraints: a unique constraint on
            // Invoice.InvoiceId and a foreign key on the child column, so each child row must
            // match an existing invoice row.
            result.Relations.Add(invoiceIdColumn, invoiceSupplierInvoiceIdColumn);

            var invoiceCustomerTable = new DataTable("InvoiceCustomer");
            invoiceCustomerTable.Columns.Add("InvoiceId", typeof(System.Guid));
            invoiceCustomerTable.Columns.Add("Name", typeof(string));
            invoiceCustomerTable.Columns.Add("Address", typeof(string));
            invoiceCustomerTable.Columns.Add("City", typeof(string));
            invoiceCustomerTable.Columns.Add("TaxIdentifier", typeof(string));
            invoiceCustomerTable.Columns.Add("CompanyIdentifier", typeof(string));
            result.Tables.Add(invoiceCustomerTable);
            var invoiceCustomerInvoiceIdColumn = invoiceCustomerTable.Columns["InvoiceId"];
            result.Relations.Add(invoiceIdColumn, invoiceCustomerInvoiceIdColumn);

            var invoiceItemTable = new DataTable("InvoiceItem");
            invoiceItemTable.Columns.Add("InvoiceId", typeof(System.Guid));
            invoiceItemTable.Columns.Add("ProductCode", typeof(string));
            invoiceItemTable.Columns.Add("ProductName", typeof(string));
            invoiceItemTable.Columns.Add("ProductUnit", typeof(string));
            invoiceItemTable.Columns.Add("Quantity", typeof(decimal));
            invoiceItemTable.Columns.Add("UnitPrice", typeof(decimal));
            invoiceItemTable.Columns.Add("UnitDiscount", typeof(decimal));
            invoiceItemTable.Columns.Add("UnitTax", typeof(decimal));
            invoiceItemTable.Columns.Add("TaxCategory", typeof(string));
            invoiceItemTable.Columns.Add("TaxPercentage", typeof(decimal));
            result.Tables.Add(invoiceItemTable);
            var invoiceItemInvoiceIdColumn = invoiceItemTable.Columns["InvoiceId"];
            result.Relations.Add(invoiceIdColumn, invoiceItemInvoiceIdColumn);

            // Each account becomes one line: Number 111-222, Currency EUR and Bank B give "111-222
            // (EUR) - B" plus a newline; no accounts yields an empty string.
            var accountsRichText = new StringBuilder();

            foreach (var account in invoice.Supplier.Accounts)
            {
                accountsRichText.AppendLine($"{account.Number} ({account.Currency}) - {account.Bank}");
            }

            var taxExemptionsRichText = new StringBuilder();

            foreach (var reason in invoice.TaxExemptionReasons)
            {
                // One line per reason: description, code in parentheses, law pointer, then the
                // fixed literal and the contract reference; null fields print as empty text.
                taxExemptionsRichText.AppendLine($"{reason.CategoryDesc} ({reason.CategoryCode}): {reason.LawPointer}, rešenje br. {reason.ContractReference}");
            }

            // The Invoice row must exist before any child row, or the foreign keys reject the
            // children; values are positional and must follow the declared column order.
            invoiceTable.Rows.Add(new object[]
            {
                 invoice.InvoiceId, invoice.Number, invoice.DateIssued, invoice.DateDue, invoice.CurrencyCode, invoice.BusinessUnitCode, accountsRichText.ToString(), taxExemptionsRichText.ToString()
            });

            invoiceSupplierTable.Rows.Add(new object[]
            {
                 invoice.InvoiceId, invoice.Supplier.Name, invoice.Supplier.Address, invoice.Supplier.City, invoice.Supplier.TaxIdentifier, invoice.Supplier.CompanyIdentifier
            });

            invoiceCustomerTable.Rows.Add(new object[]
            {
                invoice.InvoiceId, invoice.Customer.Name, invoice.Customer.Address, invoice.Customer.City, invoice.Customer.TaxIdentifier, invoice.Customer.CompanyIdentifier
            });

            // Every item carries the invoice's InvoiceId, so all rows relate back to the single
            // parent row.
            foreach (var item in invoice.Items)
            {
                invoiceItemTable.Rows.Add(new object[]
                {
                     invoice.InvoiceId, item.ProductCode, item.ProductName, item.ProductUnit, item.Quantity, item.UnitPrice, item.UnitDiscount, item.UnitTax, item.TaxCategory, item.TaxPercentage
                });
            }

            // Rows are left in the Added state, since AcceptChanges is never called.
            return result;
        }
    }
}
