/*
 * Turns one month's salary tax payment into two-table ADO.NET DataSets for printed reports. Both
 * methods build a one-row IncomeTaxDocument header from the base-class heading values and an
 * Employee table with one row per entry in Items, linked by IncomeTaxDocumentId. Employee rows
 * carry employee and employer contributions separately, along with a CreditsAmount summed from
 * each item's Credits. The payment list also puts the payer account and the first item's bank into
 * the header. Values passed to Rows.Add map to columns by position, so both lists must stay in
 * step.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;

using Velvetro.Framework.Extensions;

using System.ComponentModel.DataAnnotations;


namespace Velvetro.Reporter.Shared.Chronos.IncomeTax
{
    /// <summary>
    /// Report model for salary tax; unlike the personal income tax model, its header has no Number
    /// column.
    /// </summary>
    public class SalaryTaxReportData : HeadingReportData
    {
        public SalaryTaxReportData()
        {           
            // Items starts empty; with no items the summary has only the header row, while the
            // payment list throws at Items.First().
            Items = new List<SalaryTaxReportItemData>();
        }

        /// <summary>
        /// A validator run rejects null, empty or whitespace-only values; the payment list writes
        /// this value into PayerBankAccount.
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string PayerBankAccountNumber { get; set; }

        /// <summary>
        /// Not initialised, so it stays null until set; neither DataSet method reads it.
        /// </summary>
        public IncomeTaxPaymentInfo PaymentInfo { get; set; }

        public IList<SalaryTaxReportItemData> Items { get; set; }

        /// <summary>
        /// Builds the summary DataSet in a fixed order: columns, tables, relation, the header row,
        /// then Employee rows in Items order.
        /// </summary>
        public DataSet ToPaymentSummaryReportDataSet()
        {

            var reportData = new DataSet();
            var table = new DataTable("IncomeTaxDocument");
            // The child table here is named Employee, not Incomer as in the personal income tax
            // report.
            var incomerTable = new DataTable("Employee");

            table.Columns.Add("IncomeTaxDocumentId", typeof(Guid));          
            table.Columns.Add("Month", typeof(string));
            table.Columns.Add("Year", typeof(Int32));
            table.Columns.Add("CompanyName", typeof(string));           
            table.Columns.Add("CompanyCity", typeof(string));
            table.Columns.Add("DateCreated", typeof(DateTime));
            table.Columns.Add("DatePaid", typeof(DateTime));

            reportData.Tables.Add(table);

            incomerTable.Columns.Add("IncomeTaxDocumentId", typeof(Guid));
            incomerTable.Columns.Add("IdentificationNumber", typeof(string));
            incomerTable.Columns.Add("FullName", typeof(string));
            incomerTable.Columns.Add("GrossAmount", typeof(decimal));
            incomerTable.Columns.Add("EmployeeRetirementContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("EmployeeHealthContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("EmployeeUnemploymentContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("EmployerRetirementContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("EmployerHealthContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("EmployerUnemploymentContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("TaxAmount", typeof(decimal));
            incomerTable.Columns.Add("NetAmount", typeof(decimal));
            incomerTable.Columns.Add("ContributionsNetAmount", typeof(decimal));
            incomerTable.Columns.Add("CreditsAmount", typeof(decimal));
            incomerTable.Columns.Add("BankAccountNumber", typeof(string));

            reportData.Tables.Add(incomerTable);

            var incomeTaxDocumentIdColumn = table.Columns["IncomeTaxDocumentId"];

            if (incomeTaxDocumentIdColumn == null)
            {
                throw new InvalidOperationException();
            }

            var incomerIncomeTaxDocumentIdColumn = incomerTable.Columns["IncomeTaxDocumentId"];

            if (incomerIncomeTaxDocumentIdColumn == null)
            {
                throw new InvalidOperationException();
            }

            // The relation's default constraints make IncomeTaxDocumentId unique in the header and
            // require each Employee id to exist there, so the header row is added first.
            reportData.Relations.Add(incomeTaxDocumentIdColumn, incomerIncomeTaxDocumentIdColumn);

            // Header values in column order: id, month text from DateExtensions.GetMonthName,
            // year, company name and city, then the created and paid dates; there is no document
            // number.
            table.Rows.Add(new object[]
            {
                DocumentId,               
                DateExtensions.GetMonthName(Month),
                Year,
                CompanyName,
                CompanyCity,
                CreatedDate,
                PaymentDate

            });

            // CreditsAmount is the sum of the item's credit amounts: credits of 1200.50 and 300
            // give 1500.50, and an empty Credits list gives 0. A null Credits list makes Sum throw
            // ArgumentNullException.
            foreach (var item in Items)
            {

                // Employee contributions come before employer contributions, matching the column
                // order; NetAmountContributions fills ContributionsNetAmount.
                incomerTable.Rows.Add(new object[]
                {
                    DocumentId,
                    item.Payee.IdentificationNumber,
                    item.Payee.GetFullName(),
                    item.GrossAmount,
                    item.EmployeeRetirementContributionsAmount,
                    item.EmployeeHealthContributionsAmount,
                    item.EmployeeUnemploymentContributionsAmount,
                    item.EmployerRetirementContributionsAmount,
                    item.EmployerHealthContributionsAmount,
                    item.EmployerUnemploymentContributionsAmount,
                    item.TaxAmount,
                    item.NetAmount,
                    item.NetAmountContributions,
                    item.Credits.Sum(p => p.Amount),
                    item.PayeeAccountNumber
                });
            }


            return reportData;
        }

        /// <summary>
        /// Builds the payment list DataSet with the same Employee columns as the summary, except
        /// that the account column is named PayeeBankAccountNumber; the header also gets payer and
        /// payee bank columns.
        /// </summary>
        public DataSet ToPaymentListReportDatasets()
        {
            var reportData = new DataSet();
            var table = new DataTable("IncomeTaxDocument");
            var incomerTable = new DataTable("Employee");

            table.Columns.Add("IncomeTaxDocumentId", typeof(Guid));
            table.Columns.Add("Month", typeof(string));
            table.Columns.Add("Year", typeof(Int32));
            table.Columns.Add("CompanyName", typeof(string));
            table.Columns.Add("CompanyCity", typeof(string));
            table.Columns.Add("DateCreated", typeof(DateTime));
            table.Columns.Add("DatePaid", typeof(DateTime));
            table.Columns.Add("PayerBankAccount", typeof(string));
            table.Columns.Add("PayeeBankCode", typeof(string));
            table.Columns.Add("PayeeBankName", typeof(string));
            table.Columns.Add("PayeeBankCity", typeof(string));


            reportData.Tables.Add(table);

            incomerTable.Columns.Add("IncomeTaxDocumentId", typeof(Guid));
            incomerTable.Columns.Add("IdentificationNumber", typeof(string));
            incomerTable.Columns.Add("FullName", typeof(string));
            incomerTable.Columns.Add("GrossAmount", typeof(decimal));
            incomerTable.Columns.Add("EmployeeRetirementContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("EmployeeHealthContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("EmployeeUnemploymentContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("EmployerRetirementContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("EmployerHealthContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("EmployerUnemploymentContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("TaxAmount", typeof(decimal));
            incomerTable.Columns.Add("NetAmount", typeof(decimal));
            incomerTable.Columns.Add("ContributionsNetAmount", typeof(decimal));
            incomerTable.Columns.Add("CreditsAmount", typeof(decimal));
            incomerTable.Columns.Add("PayeeBankAccountNumber", typeof(string));

            reportData.Tables.Add(incomerTable);

            var incomeTaxDocumentIdColumn = table.Columns["IncomeTaxDocumentId"];

            if (incomeTaxDocumentIdColumn == null)
            {
                throw new InvalidOperationException();
            }

            var incomerIncomeTaxDocumentIdColumn = incomerTable.Columns["IncomeTaxDocumentId"];

            if (incomerIncomeTaxDocumentIdColumn == null)
            {
                throw new InvalidOperationException();
            }

            // Same constraints as in the summary: the single header row must exist before Employee
            // rows reference its id.
            reportData.Relations.Add(incomeTaxDocumentIdColumn, incomerIncomeTaxDocumentIdColumn);

            // Throws InvalidOperationException when Items is empty. Only this item's bank code,
            // name and city reach the header, so with payees at several banks the header shows the
            // bank of Items[0].
            var firstPayeeItem = Items.First();

            table.Rows.Add(new object[]
            {
                DocumentId,
                DateExtensions.GetMonthName(Month),
                Year,
                CompanyName,
                CompanyCity,
                CreatedDate,
                PaymentDate,
                PayerBankAccountNumber,
                firstPayeeItem.BankCode,
                firstPayeeItem.BankName,
                firstPayeeItem.BankCity,
            });

            foreach (var item in Items)
            {

                // Same column mapping as the summary: NetAmountContributions fills
                // ContributionsNetAmount and the credits sum fills CreditsAmount.
                incomerTable.Rows.Add(new object[]
                {
                    DocumentId,
                    item.Payee.IdentificationNumber,
                    item.Payee.GetFullName(),
                    item.GrossAmount,
                    item.EmployeeRetirementContributionsAmount,
                    item.EmployeeHealthContributionsAmount,
                    item.EmployeeUnemploymentContributionsAmount,
                    item.EmployerRetirementContributionsAmount,
                    item.EmployerHealthContributionsAmount,
                    item.EmployerUnemploymentContributionsAmount,
                    item.TaxAmount,
                    item.NetAmount,
                    item.NetAmountContributions,
                    item.Credits.Sum(p => p.Amount),
                    item.PayeeAccountNumber
                });
            }

            return reportData;
        }
    }
}
