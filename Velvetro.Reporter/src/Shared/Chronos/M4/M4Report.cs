/*
 * Shapes an M4 filing for a printed report: a company heading and a list of employees with their
 * pension contribution base, calculated contribution, and covered months and days. ToReportDataSet
 * copies these into two tables, one heading row and one row per employee. Both tables carry
 * CompanyTaxIdentifier as the value that links them.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace Velvetro.Reporter.Shared.Chronos.M4
{
    /// <summary>
    ///     Podaci o prijavljenim zaposlenim iz Registra GFI.
    /// </summary>
    public class M4EmployeeData
    {
        /// <summary>
        ///     Poresko identifikacioni broj
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string PersonalIdentificationNumber { get; set; }

        /// <summary>
        ///     Ime lica u registru zaposlenih
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string FullName { get; set; }

        /// <summary>
        ///     Iznos na koji se obračunava doprinos za penzijsko osiguranje
        /// </summary>
        public decimal ContributionBaseAmount { get; set; }

        /// <summary>
        ///     Obračunati doprinos za penzijsko osiguranje
        /// </summary>
        public decimal ContributionsRetirementAmount { get; set; }

        /// <summary>
        /// Months and Days are taken as given; no range or combined total is checked here.
        /// </summary>
        public int Months { get; set; }

        public int Days { get; set; }
    }

    /// <summary>
    ///     Pregled podataka o obračunu doprinosa za mesec
    ///     koji poslodavac ili drugi obveznik prijavljuje po osnovu zaposlenih
    ///     korišćenjem malog obrasca za zaposlene zasnovane na radnom odnosu po osnovu rada
    /// </summary>
    public class M4ReportData
    {
        public int Year { get; set; }

        /// <summary>
        /// The Required company fields use AllowEmptyStrings = false, so blank or whitespace-only
        /// text fails validation; CompanyIndustryCode and CompanyAddress have no such check.
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string CompanyCity { get; set; }

        public string? CompanyAddress { get; set; }

        public string CompanyIndustryCode { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string CompanyName { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string CompanyNationalIdentifier { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string CompanyTaxIdentifier { get; set; }

        public long CompanyId { get; set; }

        /// <summary>
        /// Creates a new DataSet on each call, with the heading table first and the employee table
        /// second, so index-based access sees them in that order.
        /// </summary>
        public DataSet ToReportDataSet()
        {
            DataSet result = new DataSet();

            DataTable reportTable = new DataTable("M4ReportData");
            reportTable.Columns.Add("CompanyTaxIdentifier", typeof(string));
            reportTable.Columns.Add("Year", typeof(int));
            reportTable.Columns.Add("CompanyName", typeof(string));
            reportTable.Columns.Add("CompanyCity", typeof(string));
            reportTable.Columns.Add("CompanyNationalIdentifier", typeof(string));

            DataTable employeeTable = new DataTable("M4EmployeeData");
            employeeTable.Columns.Add("CompanyTaxIdentifier", typeof(string));
            employeeTable.Columns.Add("PersonalIdentificationNumber", typeof(string));
            employeeTable.Columns.Add("FullName", typeof(string));
            employeeTable.Columns.Add("ContributionBaseAmount", typeof(decimal));
            employeeTable.Columns.Add("ContributionsRetirementAmount", typeof(decimal));
            employeeTable.Columns.Add("Months", typeof(int));
            employeeTable.Columns.Add("Days", typeof(int));

            result.Tables.Add(reportTable);
            result.Tables.Add(employeeTable);

            // Values go in by position and must follow the column order declared above.
            reportTable.Rows.Add(
                CompanyTaxIdentifier,
                Year,
                CompanyName,
                CompanyCity,
                CompanyNationalIdentifier);

            // Items is a public field that can be replaced. An empty list yields just the heading
            // row, while a null one makes this loop throw.
            foreach (M4EmployeeData employee in Items)
            {
                // CompanyTaxIdentifier is repeated on each employee row; no DataRelation is
                // defined, so the link works by matching value only.
                employeeTable.Rows.Add(
                    CompanyTaxIdentifier,
                    employee.PersonalIdentificationNumber,
                    employee.FullName,
                    employee.ContributionBaseAmount,
                    employee.ContributionsRetirementAmount,
                    employee.Months,
                    employee.Days);
            }

            return result;
        }

        /// <summary>
        /// Zaposlene koji su obuhvaćeni delom ovog dokumenta
        /// </summary>
        public IList<M4EmployeeData> Items = new List<M4EmployeeData>();       
    }
}
