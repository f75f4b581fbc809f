/*
 * Turns an NZ1 report into a two-table ADO.NET DataSet for printing. The Salary table gets one
 * heading row built from the inherited document, period and company fields. The Items table gets
 * one row per employee with gross, tax, net and contribution totals. The two tables are tied only
 * by repeating DocumentId in each item row; no DataRelation is defined.
 */
using Velvetro.Framework.i18n;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace Velvetro.Reporter.Shared.Chronos.Nz1
{
    public class Nz1ReportData : HeadingReportData
    {
        public Nz1ReportData()
        {
            // Employees starts empty rather than null, so ToReportDataSet can iterate without a
            // check; if a caller sets it to null, the loop throws.
            Employees = new List<NZ1ReportEmployeeData>();
        }

        public IList<NZ1ReportEmployeeData> Employees { get; set; }

        /// <summary>
        /// Builds a fresh DataSet on every call and caches nothing, so changes to Employees show up
        /// in the next call.
        /// </summary>
        public DataSet ToReportDataSet()
        {
            DataSet result = new DataSet();

            DataTable salaryTable = new DataTable("Salary");
            salaryTable.Columns.Add("SalaryId", typeof(Guid));
            salaryTable.Columns.Add("PaymentDate", typeof(DateTime));
            salaryTable.Columns.Add("Month", typeof(string));
            salaryTable.Columns.Add("Year", typeof(int));
            salaryTable.Columns.Add("TaxAuthorityCity", typeof(string));
            salaryTable.Columns.Add("CompanyName", typeof(string));
            salaryTable.Columns.Add("CompanyCity", typeof(string));
            salaryTable.Columns.Add("CompanyTaxIdentifier", typeof(string));
            salaryTable.Columns.Add("CompanyNationalIdentifier", typeof(string));
            salaryTable.Columns.Add("CompanyIndustryCode", typeof(string));

            DataTable itemsTable = new DataTable("Items");
            itemsTable.Columns.Add("SalaryId", typeof(Guid));
            itemsTable.Columns.Add("EmployeeId", typeof(Guid));
            itemsTable.Columns.Add("EmployeeFullName", typeof(string));
            itemsTable.Columns.Add("Percentage100Amount", typeof(decimal));
            itemsTable.Columns.Add("Percentage60Amount", typeof(decimal));
            itemsTable.Columns.Add("Percentage30Amount", typeof(decimal));
            itemsTable.Columns.Add("TotalGrossBaseAmount", typeof(decimal));
            itemsTable.Columns.Add("TotalTaxes", typeof(decimal));
            itemsTable.Columns.Add("TotalNetAmount", typeof(decimal));
            itemsTable.Columns.Add("TotalContributions", typeof(decimal));

            result.Tables.Add(salaryTable);
            result.Tables.Add(itemsTable);

            // Rows.Add assigns values by position, so this order must match the column order
            // above. A reordered column gets the wrong value or a type conversion error.
            salaryTable.Rows.Add(
                DocumentId,
                PaymentDate,
                Latinizator.GetCyrilicText(DateExtensions.GetMonthName(Month)),
                Year,
                TaxAuthorityCity,
                CompanyName,
                CompanyCity,
                CompanyTaxIdentifier,
                CompanyNationalIdentifier,
                CompanyIndustryCode);

            // With no employees, the Items table stays empty and only the heading row is produced.
            foreach (NZ1ReportEmployeeData employee in Employees)
            {
                // DocumentId is repeated as SalaryId, which links each item to the heading row by
                // value.
                itemsTable.Rows.Add(
                    DocumentId,
                    employee.EmployeeId,
                    employee.EmployeeFullName,
                    employee.Percentage100Amount,
                    employee.Percentage60Amount,
                    employee.Percentage30Amount,
                    employee.TotalGrossBaseAmount,
                    employee.TotalTaxes,
                    employee.TotalNetAmount,
                    employee.TotalContributions);
            }

            return result;
        }
    }

    /// <summary>
    ///     Salary for each employee
    /// </summary>
    public class NZ1ReportEmployeeData
    {
        public decimal Percentage100Amount { get; set; }

        public decimal Percentage60Amount { get; set; }

        public decimal Percentage30Amount { get; set; }

        public decimal TotalGrossBaseAmount { get; set; }

        public decimal TotalTaxes { get; set; }

        public decimal TotalNetAmount { get; set; }

        public decimal TotalContributions { get; set; }

        public Guid EmployeeId { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string EmployeeFullName { get; set; }
    }
}
