/*
 * Models a monthly salary calculation for a company and its employees and turns it into a
 * three-table DataSet for a printed report. ToReportDataSet creates the Salary, Employee and
 * Credit tables and fills their columns through the Init helpers. It then writes one heading row,
 * one row per employee and one row per credit, and only at the end links the tables with
 * InitRelations. The column lists in InitSalaryTable and InitEmployeeTable must stay in step with
 * the positional Rows.Add calls, and the relations rely on the SalaryId and EmployeeId column
 * names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using Velvetro.Framework;
using Velvetro.Framework.i18n;
using Velvetro.Reporter.Shared.Chronos.IncomeTax;

namespace Velvetro.Reporter.Shared.Chronos.Oz
{
    /// <summary>
    ///     Osnovni podaci o obračunu zarade koji visi za svakog od zaposlenih,
    ///     nalogoprimca za zarade, na određenom ID.
    /// </summary>
    public class OZReportData : HeadingReportData
    {
        /// <summary>
        ///     Primarni ključ
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Guid Id { get; set; }

        /// <summary>
        /// Summed with TotalHolidayHours into the TotalMonthWorkHours column; for example, 168 work
        /// hours and 8 holiday hours give 176.
        /// </summary>
        public int TotalWorkHours { get; set; }

        public int TotalHolidayHours { get; set; }

        /// <summary>
        /// Zaposleni koji su obuhvaćeni delom ovog dokumenta
        /// </summary>
        public virtual List<OZReportEmployeeData> Employees { get; set; } = new List<OZReportEmployeeData>();

        /// <summary>
        /// Returns a new DataSet on each call. The tables are added to the set first so that the
        /// relations created at the end can span them.
        /// </summary>
        public DataSet ToReportDataSet()
        {
            DataSet result = new DataSet();

            DataTable salaryTable = new DataTable("Salary");
            DataTable employeeTable = new DataTable("Employee");
            DataTable creditTable = new DataTable("Credit");

            result.Tables.Add(salaryTable);
            result.Tables.Add(employeeTable);
            result.Tables.Add(creditTable);

            // The Salary and Employee columns are set up in the helpers below; the Credit columns
            // are declared inline here.
            InitSalaryTable(salaryTable);
            InitEmployeeTable(employeeTable);

            // EmployeeId is a Guid to match Employee.EmployeeId, which InitRelations pairs it
            // with; a DataRelation needs both columns to be of the same type.
            creditTable.Columns.Add("EmployeeId", typeof(Guid));
            creditTable.Columns.Add("CreditId", typeof(Guid));
            creditTable.Columns.Add("Description", typeof(string));
            creditTable.Columns.Add("Amount", typeof(decimal));

            // Values are positional, so the order must match InitSalaryTable exactly. The int sum
            // of work and holiday hours is stored in the long TotalMonthWorkHours column.
            salaryTable.Rows.Add(
                DocumentId,
                Latinizator.GetCyrilicText(DateExtensions.GetMonthName(Month)),
                Year,
                TaxAuthorityCity,
                CompanyName,
                CompanyCity,
                BankAccountNumber,
                BankName,
                CompanyTaxIdentifier,
                CompanyNationalIdentifier,
                CompanyIndustryCode,
                TotalWorkHours + TotalHolidayHours);

            foreach (OZReportEmployeeData employee in Employees)
            {
                // Adds one row per employee, in the column order of InitEmployeeTable. DocumentId
                // goes into SalaryId so that each row points at the single heading row, and the
                // full name passes through Latinizator.GetCyrilicText.
                employeeTable.Rows.Add(
                    DocumentId,
                    employee.IncomerId,
                    Latinizator.GetCyrilicText(employee.IncomerFullName),
                    employee.IncomerIdentificationNumber,
                    employee.IncomerBankName,
                    employee.IncomerAccountNumber,
                    employee.WorkCoefficient,
                    employee.NetAmount,
                    employee.ContributionBaseAmount,
                    employee.GrossAmount,
                    employee.WorkHourGrossPrice,
                    employee.WorkHourGrossAmount,
                    employee.AbsenceHolidayAmount,
                    employee.AbsenceHolidayHours,
                    employee.AbsencePaidAmount,
                    employee.AbsencePaidHours,
                    employee.AbsencePregnancyAmount,
                    employee.AbsencePregnancyHours,
                    employee.AbsenceSicknes30LessAmount,
                    employee.AbsenceSicknes30LessHours,
                    employee.AbsenceSickness30MoreAmount,
                    employee.AbsenceSickness30MoreHours,
                    employee.AbsenceVacationAmount,
                    employee.AbsenceVacationHours,
                    employee.AbsenceUnpaidHours,
                    employee.AbsenceUnpaidAmount,
                    employee.AbsenceUnauthorizedHours,
                    employee.AbsenceUnauthorizedAmount,
                    employee.BonusMealAmount,
                    employee.BonusVacationAmount,
                    employee.BonusWorkExperienceAmount,
                    employee.BonusStimulation,
                    employee.ContributionsRetirementEmployeeAmount,
                    employee.ContributionsRetirementEmployeePercentage,
                    employee.ContributionsHealthEmployeeAmount,
                    employee.ContributionsHealthEmployeePercentage,
                    employee.ContributionsUnemploymentEmployeeAmount,
                    employee.ContributionsUnemploymentEmployeePercentage,
                    employee.ContributionsRetirementEmployerAmount,
                    employee.ContributionsRetirementEmployerPercentage,
                    employee.ContributionsHealthEmployerAmount,
                    employee.ContributionsHealthEmployerPercentage,
                    employee.ContributionsUnemploymentEmployerAmount,
                    employee.ContributionsUnemploymentEmployerPercentage,
                    employee.TotalTaxAmount,
                    employee.TaxPercentage,
                    employee.WorkHolidayAmount,
                    employee.WorkHolidayHours,
                    employee.WorkNightAmount,
                    employee.WorkNightHours,
                    employee.WorkOvertimeAmount,
                    employee.WorkOvertimeHours,
                    employee.WorkRegularAmount,
                    employee.WorkRegularHours);

                // Each credit becomes its own row, keyed by the owning employee's IncomerId, and
                // the credit's Name goes into Description. An employee with two credits yields one
                // Employee row and two Credit rows with the same EmployeeId.
                foreach (OZReportCreditData employeeCredit in employee.Credits)
                {
                    creditTable.Rows.Add(
                        employee.IncomerId,
                        employeeCredit.Id,
                        employeeCredit.Name,
                        employeeCredit.Amount);
                }
            }

            // Relations are added after all rows exist, so their constraints are checked against
            // the filled tables. Duplicate IncomerIds among the employees make the unique
            // constraint on EmployeeId fail and throw.
            InitRelations(salaryTable, creditTable, employeeTable, result);
            return result;
        }

        /// <summary>
        /// Creates two parent-child relations with the default constraints: Employee.EmployeeId to
        /// Credit.EmployeeId, and Salary.SalaryId to Employee.SalaryId. Each parent column gets a
        /// unique constraint and each child column a foreign-key constraint, so every child value
        /// must exist in its parent table.
        /// </summary>
        private static void InitRelations(
            DataTable salaryTable,
            DataTable creditTable,
            DataTable employeeTable,
            DataSet dataSet)
        {
            // The string indexer returns null for an unknown column name, so renaming a column in
            // the Init helpers fails here with InvalidOperationException rather than later.
            DataColumn salaryIdColumn = salaryTable.Columns["SalaryId"] ?? throw new InvalidOperationException();
            DataColumn employeeSalaryIdColumn = employeeTable.Columns["SalaryId"] ?? throw new InvalidOperationException();
            DataColumn employeeIdColumn = employeeTable.Columns["EmployeeId"] ?? throw new InvalidOperationException();
            DataColumn creditEmployeeIdColumn = creditTable.Columns["EmployeeId"] ?? throw new InvalidOperationException();

            // Credit rows can only reference employees that are already present. This holds
            // because each credit row is written with the same IncomerId as its employee row.
            dataSet.Relations.Add(employeeIdColumn, creditEmployeeIdColumn);
            // The Salary table has a single row, so its SalaryId is unique; every employee row
            // carries the same DocumentId, so all of them attach to it.
            dataSet.Relations.Add(salaryIdColumn, employeeSalaryIdColumn);
        }

        /// <summary>
        /// Declares the Salary columns in the order ToReportDataSet supplies values. Adding,
        /// removing or reordering a column here needs the same change in that Rows.Add call.
        /// </summary>
        private static void InitSalaryTable(DataTable salaryTable)
        {
            // Holds DocumentId; Employee.SalaryId uses the same type so the relation can be formed.
            salaryTable.Columns.Add("SalaryId", typeof(Guid));
            salaryTable.Columns.Add("Month", typeof(string));
            salaryTable.Columns.Add("Year", typeof(int));
            salaryTable.Columns.Add("TaxAuthorityCity", typeof(string));
            salaryTable.Columns.Add("CompanyName", typeof(string));
            salaryTable.Columns.Add("CompanyCity", typeof(string));
            salaryTable.Columns.Add("BankAccountNumber", typeof(string));
            salaryTable.Columns.Add("BankName", typeof(string));
            salaryTable.Columns.Add("CompanyTaxIdentifier", typeof(string));
            salaryTable.Columns.Add("CompanyNationalIdentifier", typeof(string));
            salaryTable.Columns.Add("CompanyIndustryCode", typeof(string));
            // Typed long even though its value is the int sum of TotalWorkHours and
            // TotalHolidayHours.
            salaryTable.Columns.Add("TotalMonthWorkHours", typeof(long));
        }

        /// <summary>
        /// Declares the Employee columns, matching value for value the order used in
        /// ToReportDataSet. InitRelations looks up SalaryId and EmployeeId by name, so these two
        /// names must not change.
        /// </summary>
        private static void InitEmployeeTable(DataTable employeeTable)
        {
            employeeTable.Columns.Add("SalaryId", typeof(Guid));
            // A Guid, filled from IncomerId and used as the parent key for Credit rows.
            employeeTable.Columns.Add("EmployeeId", typeof(Guid));
            employeeTable.Columns.Add("FullName", typeof(string));
            employeeTable.Columns.Add("PersonalIdentificationNumber", typeof(string));
            employeeTable.Columns.Add("BankName", typeof(string));
            employeeTable.Columns.Add("BankAccountNumber", typeof(string));
            employeeTable.Columns.Add("EmployeeWorkCoefficient", typeof(decimal));
            employeeTable.Columns.Add("NetAmount", typeof(decimal));
            employeeTable.Columns.Add("ContributonsBaseAmount", typeof(decimal));
            employeeTable.Columns.Add("GrossAmount", typeof(decimal));
            employeeTable.Columns.Add("WorkHourGrossPrice", typeof(decimal));
            employeeTable.Columns.Add("WorkHourGrossAmount", typeof(decimal));
            employeeTable.Columns.Add("AbsenceHolidayAmount", typeof(decimal));
            // The hours columns are decimal, so fractional hours such as 7.5 are kept.
            employeeTable.Columns.Add("AbsenceHolidayHours", typeof(decimal));
            employeeTable.Columns.Add("AbsencePaidAmount", typeof(decimal));
            employeeTable.Columns.Add("AbsencePaidHours", typeof(decimal));
            employeeTable.Columns.Add("AbsencePregnancyAmount", typeof(decimal));
            employeeTable.Columns.Add("AbsencePregnancyHours", typeof(decimal));
            employeeTable.Columns.Add("AbsenceSicknes30LessAmount", typeof(decimal));
            employeeTable.Columns.Add("AbsenceSicknes30LessHours", typeof(decimal));
            employeeTable.Columns.Add("AbsenceSickness30MoreAmount", typeof(decimal));
            employeeTable.Columns.Add("AbsenceSickness30MoreHours", typeof(decimal));
            employeeTable.Columns.Add("AbsenceVacationAmount", typeof(decimal));
            employeeTable.Columns.Add("AbsenceVacationHours", typeof(decimal));
            // For unpaid and unauthorized absence, the hours column comes before the amount
            // column, matching the value order in ToReportDataSet.
            employeeTable.Columns.Add("AbsenceUnpaidHours", typeof(decimal));
            employeeTable.Columns.Add("AbsenceUnpaidAmount", typeof(decimal));
            employeeTable.Columns.Add("AbsenceUnauthorizedHours", typeof(decimal));
            employeeTable.Columns.Add("AbsenceUnauthorizedAmount", typeof(decimal));
            employeeTable.Columns.Add("BonusMealAmount", typeof(decimal));
            employeeTable.Columns.Add("BonusVacationAmount", typeof(decimal));
            employeeTable.Columns.Add("BonusWorkExperienceAmount", typeof(decimal));
            employeeTable.Columns.Add("BonusStimulation", typeof(decimal));
            employeeTable.Columns.Add("ContributionsRetirementEmployeeAmount", typeof(decimal));
            employeeTable.Columns.Add("ContributionsRetirementEmployeePercentage", typeof(decimal));
            employeeTable.Columns.Add("ContributionsHealthEmployeeAmount", typeof(decimal));
            employeeTable.Columns.Add("ContributionsHealthEmployeePercentage", typeof(decimal));
            employeeTable.Columns.Add("ContributionsUnemploymentEmployeeAmount", typeof(decimal));
            employeeTable.Columns.Add("ContributionsUnemploymentEmployeePercentage", typeof(decimal));
            employeeTable.Columns.Add("ContributionsRetirementEmployerAmount", typeof(decimal));
            employeeTable.Columns.Add("ContributionsRetirementEmployerPercentage", typeof(decimal));
            employeeTable.Columns.Add("ContributionsHealthEmployerAmount", typeof(decimal));
            employeeTable.Columns.Add("ContributionsHealthEmployerPercentage", typeof(decimal));
            employeeTable.Columns.Add("ContributionsUnemploymentEmployerAmount", typeof(decimal));
            employeeTable.Columns.Add("ContributionsUnemploymentEmployerPercentage", typeof(decimal));
            employeeTable.Columns.Add("TotalTaxAmount", typeof(decimal));
            employeeTable.Columns.Add("TaxPercentage", typeof(decimal));
            employeeTable.Columns.Add("WorkHolidayAmount", typeof(decimal));
            employeeTable.Columns.Add("WorkHolidayHours", typeof(decimal));
            employeeTable.Columns.Add("WorkNightAmount", typeof(decimal));
            employeeTable.Columns.Add("WorkNightHours", typeof(decimal));
            employeeTable.Columns.Add("WorkOvertimeAmount", typeof(decimal));
            employeeTable.Columns.Add("WorkOvertimeHours", typeof(decimal));
            employeeTable.Columns.Add("WorkRegularAmount", typeof(decimal));
            employeeTable.Columns.Add("WorkRegularHours", typeof(decimal));
        }
    }

    /// <summary>
    /// One deduction line under an employee; ToReportDataSet writes Id, Name and Amount into the
    /// Credit table's CreditId, Description and Amount columns.
    /// </summary>
    public class OZReportCreditData
    {
        /// <summary>
        /// Iznos
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        ///     Primarni ključ
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Guid Id { get; set; }

        /// <summary>
        /// Naziv stavke
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string Name { get; set; }
    }
}
