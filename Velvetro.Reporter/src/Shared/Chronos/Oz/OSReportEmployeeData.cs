/*
 * Carries per-employee salary figures for two reports. OSReportEmployeeData is a flat record for
 * one person over a span of days: contribution base, employee and employer contributions, and bank
 * details. OZReportEmployeeData holds the full monthly breakdown: paired hours and amounts for
 * work, absences and bonuses, contribution amounts with their percentages, tax figures and a list
 * of credit deductions. OZReportData.ToReportDataSet reads these values into its employee and
 * credit tables.
 */
using Velvetro.Framework.i18n;
using Velvetro.Framework.Validation;
using Velvetro.Reporter.Shared.Chronos.IncomeTax;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter.Shared.Chronos.Oz
{
    /// <summary>
    ///     Objedinjeni podaci o zaradi, koje prima svaki zaposleni
    /// </summary>
    public class OSReportEmployeeData
    {
        [Required(AllowEmptyStrings = false)]
        public string PersonalIdentificationNumber { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string FullName { get; set; }

        /// <summary>
        /// StartDay and EndDay carry no range check, so nothing here keeps StartDay at or below
        /// EndDay.
        /// </summary>
        public int StartDay { get; set; }

        public int EndDay { get; set; }

        public decimal ContributionBaseAmount { get; set; }

        public decimal RetirementContributionEmployee { get; set; }

        public decimal HealthContributionEmployee { get; set; }

        public decimal UnemploymentContributionEmployeе { get; set; }

        public decimal RetirementContributionEmployer { get; set; }

        public decimal RetirementPreferedContributionEmployer { get; set; }

        public decimal HealthContributionEmployer { get; set; }

        public decimal UnemploymentContributionEmployer { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string CityCode { get; set; }

        public Guid Id { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string BankName { get; set; }

        /// <summary>
        /// Required with its default settings rejects null, empty and whitespace-only values,
        /// alongside the account check.
        /// </summary>
        [Required]
        [IsValidBankAccount(false)]
        public string BankAccountNumber { get; set; }
    }

    public class OZReportEmployeeData
    {
        /// <summary>
        /// Both constructors run this one, so Credits is never null on a new instance.
        /// </summary>
        public OZReportEmployeeData()
        {
            Credits = new List<OZReportCreditData>();
        }

        /// <summary>
        /// Builds the record from an incomer. The id, identification number and account number are
        /// copied as they are, while the full name and address pass through
        /// Latinizator.GetCyrilicText. IncomerBankName stays null and all amounts stay zero.
        /// </summary>
        public OZReportEmployeeData(IncomerInfo incomer, string? cityName) : this()
        {
            IncomerId = incomer.Id;
            IncomerFullName = Latinizator.GetCyrilicText(incomer.FullName);
            IncomerIdentificationNumber = incomer.IdentificationNumber;
            IncomerAccountNumber = incomer.AccountNumber;
            IncomerAddress = Latinizator.GetCyrilicText(incomer.Address);
            // A null cityName leaves IncomerCity null, which its Required attribute rejects on
            // validation.
            IncomerCity = cityName;
        }

        /// <summary>
        /// This int Id is not exported; the report tables key employees and their credits by
        /// IncomerId instead.
        /// </summary>
        public int Id { get; set; }

        public decimal WorkHourGrossPrice { get; set; }

        public decimal WorkCoefficient { get; set; }

        public decimal NetAmount { get; set; }

        public decimal GrossAmount { get; set; }

        /// <summary>
        /// Absence, work and bonus figures mostly come in Amount/Hours pairs. The report's column
        /// order follows the value order in OZReportData.ToReportDataSet, not the order here; for
        /// unpaid and unauthorized absence the hours come before the amount.
        /// </summary>
        public decimal AbsenceHolidayAmount { get; set; }

        public decimal AbsenceHolidayHours { get; set; }

        public decimal AbsencePaidAmount { get; set; }

        public decimal AbsencePaidHours { get; set; }

        public decimal AbsencePregnancyAmount { get; set; }

        public decimal AbsencePregnancyHours { get; set; }

        public decimal AbsenceSicknes30LessAmount { get; set; }

        public decimal AbsenceSicknes30LessHours { get; set; }

        public decimal AbsenceSickness30MoreAmount { get; set; }

        public decimal AbsenceSickness30MoreHours { get; set; }

        public decimal AbsenceVacationAmount { get; set; }

        public decimal AbsenceUnpaidHours { get; set; }

        public decimal AbsenceUnpaidAmount { get; set; }

        public decimal AbsenceUnauthorizedHours { get; set; }

        public decimal AbsenceUnauthorizedAmount { get; set; }

        public decimal AbsenceVacationHours { get; set; }

        public decimal BonusMealAmount { get; set; }

        public decimal BonusVacationAmount { get; set; }

        public decimal BonusWorkExperienceAmount { get; set; }

        public decimal BonusStimulation { get; set; }

        /// <summary>
        /// Each entry becomes one row in the Credit table, tagged with this record's IncomerId.
        /// </summary>
        public virtual List<OZReportCreditData> Credits { get; set; }

        public decimal TotalTaxAmount { get; set; }

        public decimal WorkHolidayAmount { get; set; }

        public decimal WorkHolidayHours { get; set; }

        public decimal WorkNightAmount { get; set; }

        public decimal WorkNightHours { get; set; }

        public decimal WorkOvertimeAmount { get; set; }

        public decimal WorkOvertimeHours { get; set; }

        public decimal WorkRegularAmount { get; set; }

        public decimal WorkRegularHours { get; set; }

        public decimal ContributionBaseAmount { get; set; }

        public decimal WorkHourGrossAmount { get; set; }

        /// <summary>
        /// Used as EmployeeId in both the Employee and Credit tables, so it must be unique within
        /// one OZReportData, or building the data-set relation throws.
        /// </summary>
        public Guid IncomerId { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string IncomerFullName { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string IncomerIdentificationNumber { get; set; }

        public string? IncomerAccountNumber { get; set; }

        public string? IncomerAddress { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string IncomerCity { get; set; }

        /// <summary>
        /// Each contribution comes as an amount and a percentage; the report copies both side by
        /// side and does not recompute one from the other.
        /// </summary>
        public decimal ContributionsRetirementEmployerAmount { get; set; }

        public decimal ContributionsRetirementEmployerPercentage { get; set; }

        public decimal ContributionsRetirementEmployeeAmount { get; set; }

        public decimal ContributionsRetirementEmployeePercentage { get; set; }

        public decimal ContributionsHealthEmployerAmount { get; set; }

        public decimal ContributionsHealthEmployerPercentage { get; set; }

        public decimal ContributionsHealthEmployeeAmount { get; set; }

        public decimal ContributionsHealthEmployeePercentage { get; set; }

        public decimal ContributionsUnemploymentEmployerAmount { get; set; }

        public decimal ContributionsUnemploymentEmployerPercentage { get; set; }

        public decimal ContributionsUnemploymentEmployeeAmount { get; set; }

        public decimal ContributionsUnemploymentEmployeePercentage { get; set; }

        public string? IncomerBankName { get; set; }

        public decimal TaxPercentage { get; set; }

        public decimal TaxBaseAmount { get; set; }

        public decimal TaxDeductionAmount { get; set; }
    }
}
