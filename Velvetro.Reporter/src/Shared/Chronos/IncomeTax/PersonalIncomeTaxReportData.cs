/*
 * Turns one month's personal income tax payment into two-table ADO.NET DataSets for printed
 * reports. Each method builds a one-row IncomeTaxDocument header from the base-class heading
 * values. It also builds an Incomer table with one row per entry in Items, linked to the header by
 * IncomeTaxDocumentId. ToPaymentSummaryReportDataSet gives amounts and account numbers, while
 * ToPaymentListReportDatasets also puts the payer account and the first item's bank into the
 * header. Values passed to Rows.Add map to columns by position, so columns and values must be
 * added in the same order.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;


namespace Velvetro.Reporter.Shared.Chronos.IncomeTax
{
    /// <summary>
    /// Report model holding the payer header, the payer bank account and the payee lines for one
    /// document.
    /// </summary>
    public class PersonalIncomeTaxReportData : HeadingReportData
    {

        /// <summary>
        /// Starts as a new instance, so it is never null unless replaced; neither DataSet method
        /// reads it.
        /// </summary>
        public IncomeTaxPaymentInfo PaymentInfo { get; set; } = new();

        public PersonalIncomeTaxReportData()
        {
            // Items starts empty; with no items the summary yields a header with no Incomer rows,
            // while the payment list throws at Items.First().
            Items = new List<PersonalIncomeTaxReportItemData>();
        }

        /// <summary>
        /// Written only into the PayerBankAccount column of the payment list header.
        /// </summary>
        public string PayerBankAccountNumber { get; set; }

        public IList<PersonalIncomeTaxReportItemData> Items { get; set; }

        /// <summary>
        /// Builds the summary DataSet in a fixed order: columns, tables, relation, then the header
        /// row, then one Incomer row per item in Items order.
        /// </summary>
        public DataSet ToPaymentSummaryReportDataSet()
        {

            var reportData = new DataSet();
            var table = new DataTable("IncomeTaxDocument");
            var incomerTable = new DataTable("Incomer");

            table.Columns.Add("IncomeTaxDocumentId", typeof(Guid));
            table.Columns.Add("Number", typeof(string));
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
            incomerTable.Columns.Add("RetirementContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("HealthContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("UnemploymentContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("TaxAmount", typeof(decimal));
            incomerTable.Columns.Add("NetAmount", typeof(decimal));
            incomerTable.Columns.Add("ContributionsNetAmount", typeof(decimal));
            incomerTable.Columns.Add("BankAccountNumber", typeof(string));

            reportData.Tables.Add(incomerTable);

            var incomeTaxDocumentIdColumn = table.Columns["IncomeTaxDocumentId"];

            if (incomeTaxDocumentIdColumn == null)
            {
                throw new ArgumentNullException();
            }

            var incomerIncomeTaxDocumentIdColumn = incomerTable.Columns["IncomeTaxDocumentId"];

            if (incomerIncomeTaxDocumentIdColumn == null)
            {
                throw new ArgumentNullException();
            }

            // Relations.Add with its default constraints makes the header id unique and requires
            // every Incomer id to exist in the header, so the header row must be added before any
            // Incomer row or those rows are rejected.
            reportData.Relations.Add(incomeTaxDocumentIdColumn, incomerIncomeTaxDocumentIdColumn);

            // Values follow the header column order: id, number, month text from
            // DateExtensions.GetMonthName, year, company name and city, then the created and paid
            // dates.
            table.Rows.Add(new object[]
            {
                DocumentId,
                DocumentNumber,
                DateExtensions.GetMonthName(Month),
                Year,
                CompanyName,
                CompanyCity,
                CreatedDate,
                PaymentDate
            });

            // Every row carries the same DocumentId, so all Incomer rows link to the single header
            // row.
            foreach (var item in Items)
            {

                // The name comes from Payee.GetFullName, the literal 0 fills
                // ContributionsNetAmount, and the payee account goes into BankAccountNumber.
                incomerTable.Rows.Add(new object[]
                {
                    DocumentId,
                    item.Payee.IdentificationNumber,
                    item.Payee.GetFullName(),
                    item.GrossAmount,
                    item.RetirementContributionsAmount,
                    item.HealthContributionsAmount,
                    item.UnemploymentContributionsAmount,
                    item.TaxAmount,
                    item.NetAmount,
                    0,
                    item.PayeeAccountNumber,
                });
            }


            return reportData;
        }

        /// <summary>
        /// Builds the payment list DataSet; unlike the summary, the header gets payer and payee
        /// bank columns, and Incomer gets CreditsAmount and a PayeeBankAccountNumber column.
        /// </summary>
        public DataSet ToPaymentListReportDatasets()
        {
            var reportData = new DataSet();
            var table = new DataTable("IncomeTaxDocument");
            var incomerTable = new DataTable("Incomer");

            table.Columns.Add("IncomeTaxDocumentId", typeof(Guid));
            table.Columns.Add("Number", typeof(string));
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
            incomerTable.Columns.Add("RetirementContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("HealthContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("UnemploymentContributionAmount", typeof(decimal));
            incomerTable.Columns.Add("TaxAmount", typeof(decimal));
            incomerTable.Columns.Add("NetAmount", typeof(decimal));
            incomerTable.Columns.Add("ContributionsNetAmount", typeof(decimal));
            incomerTable.Columns.Add("CreditsAmount", typeof(decimal));
            incomerTable.Columns.Add("PayeeBankAccountNumber", typeof(string));

            reportData.Tables.Add(incomerTable);

            var incomeTaxDocumentIdColumn = table.Columns["IncomeTaxDocumentId"];

            if (incomeTaxDocumentIdColumn == null) throw new ArgumentNullException();

            var incomerIncomeTaxDocumentIdColumn = incomerTable.Columns["IncomeTaxDocumentId"];

            if (incomerIncomeTaxDocumentIdColumn == null) throw new ArgumentNullException();

            reportData.Relations.Add(incomeTaxDocumentIdColumn, incomerIncomeTaxDocumentIdColumn);

            // Throws InvalidOperationException when Items is empty. Only this item's bank code,
            // name and city reach the header: with two items at different banks, the header shows
            // the bank of Items[0], and the second item's bank fields are written nowhere.
            var firstPayeeItem = Items.First();

            table.Rows.Add(new object[]
            {
                DocumentId,
                DocumentNumber,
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

                // The two literal zeros fill ContributionsNetAmount and CreditsAmount, in that
                // column order, ahead of the payee account.
                incomerTable.Rows.Add(new object[]
                {
                    DocumentId,
                    item.Payee.IdentificationNumber,
                    item.Payee.GetFullName(),
                    item.GrossAmount,
                    item.RetirementContributionsAmount,
                    item.HealthContributionsAmount,
                    item.UnemploymentContributionsAmount,
                    item.TaxAmount,
                    item.NetAmount,
                    0,
                    0,
                    item.PayeeAccountNumber,
                });
            }

            return reportData;
        }
    }
}
