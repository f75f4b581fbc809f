/*
 * Carries optional contact changes for a company. Every property may be null, and the email, phone
 * and URL format checks apply only when a value is present.
 */
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Atlas.Companies;

public class CompanyPatchInfo
{
    public bool? BudgetCompanyOnCir { get; set; }

    [EmailAddress]
    public string Email { get; set; }

    [Phone]
    public string Telephone { get; set; }

    [Phone]
    public string Mobile { get; set; }

    [Url]
    public string Website { get; set; }

    public string Twitter { get; set; }

    public string LinkedIn { get; set; }
}
