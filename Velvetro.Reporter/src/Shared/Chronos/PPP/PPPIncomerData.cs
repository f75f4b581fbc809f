/*
 * Describes one income recipient by identity, tax base and tax, in two variants that each add
 * three contributions: employer-side for other income and employee-side for salary.
 */
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter.Shared.Chronos.PPP;

public class PPPIncomerData
{
    public long ID { get; set; }

    [Required(AllowEmptyStrings = false)]
    public string PersonalIdentificationNumber { get; set; }

    [Required(AllowEmptyStrings = false)]
    public string FirstName { get; set; }

    [Required(AllowEmptyStrings = false)]
    public string LastName { get; set; }

    public decimal TaxBaseAmount { get; set; }
    public decimal TaxAmount { get; set; }
}

public class PPPOtherIncomeData : PPPIncomerData
{
    public decimal ContributionRetirementEmployer { get; set; }
    public decimal ContributionHealthEmployer { get; set; }
    public decimal ContributionUnemploymentEmployer { get; set; }

    /// <summary>
    /// Sums only the three employer contributions and leaves out tax and tax base; for example,
    /// retirement 100, health 50 and unemployment 10 give 160.
    /// </summary>
    public decimal GetTotalAmount()
    {
        return ContributionHealthEmployer + ContributionRetirementEmployer + ContributionUnemploymentEmployer;
    }
}

public class PPPSalaryIncomeData : PPPIncomerData
{
    public decimal ContributionRetirementEmployee { get; set; }
    public decimal ContributionHealthEmployee { get; set; }
    public decimal ContributionUnemploymentEmployee { get; set; }

    /// <summary>
    /// Makes the same sum on the employee side, but as a separate method rather than an override,
    /// so a PPPIncomerData reference cannot reach it.
    /// </summary>
    public decimal GetTotalAmount()
    {
        return ContributionHealthEmployee + ContributionRetirementEmployee + ContributionUnemploymentEmployee;
    }
}
