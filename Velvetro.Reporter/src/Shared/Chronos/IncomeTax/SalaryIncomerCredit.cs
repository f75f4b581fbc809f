/*
 * One credit on a salary item, with id, amount, account and variable symbol; SalaryTaxReportData
 * sums Amount per item into CreditsAmount.
 */
using Velvetro.Framework.Validation;
using System;


namespace Velvetro.Reporter.Shared.Chronos.IncomeTax
{
    public class SalaryIncomerCredit
    {
        [IsPositive]
        public Guid EmployeeCreditId { get; set; }

        [IsPositive]
        public decimal Amount { get; set; }

        [IsValidBankAccount(nullable: false)]
        public string Account { get; set; }

        public string VariableSymbol { get; set; }

    }
}
