/*
 * Holds one employer's identity, contact and bank details for a year, plus the salary and other
 * income records reported for it. The required strings are enforced only when a DataAnnotations
 * validator is run over the object, and both income lists start empty rather than null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter.Shared.Chronos.PPP;

public class PPPCompanyData
{
    public PPPCompanyData()
    {
        SalaryIncomes = new List<PPPSalaryIncomeData>();
        OtherIncomes = new List<PPPOtherIncomeData>();
    }

    public long ID { get; set; }
    public int Year { get; set; }

    /// <summary>
    /// AllowEmptyStrings false makes validation reject null, empty and whitespace-only values, and
    /// the same rule applies to every other required string here.
    /// </summary>
    [Required(AllowEmptyStrings = false)]
    public string TaxIdentifier { get; set; }


    [Required(AllowEmptyStrings = false)]
    public string NationalIdentifier { get; set; }


    [Required(AllowEmptyStrings = false)]
    public string CompanyName { get; set; }

    public string City { get; set; }
    public string BankAccountNumber { get; set; }
    public string BankName { get; set; }
    public string Address { get; set; }

    [Required(AllowEmptyStrings = false)]
    public string FullName { get; set; }

    [Required(AllowEmptyStrings = false)]
    public string PersonalIdentificationNumber { get; set; }

    public string Telephone { get; set; }

    public IList<PPPSalaryIncomeData> SalaryIncomes { get; set; } = new List<PPPSalaryIncomeData>();
    public IList<PPPOtherIncomeData> OtherIncomes { get; set; } = new List<PPPOtherIncomeData>();
}
