/*
 * Flat view of a company or a person as a business entity: identifiers, name, a one-line address
 * with its location, contact data, industry, type and bank accounts.
 */
using Velvetro.Framework.Enums;

namespace Velvetro.Atlas;

public class BusinessEntityPrincipalInfo
{
    public Guid Id { get; set; }

    public string Name { get; set; }

    public string Address { get; set; }

    public Guid? LocationId { get; set; }

    public string TaxIdentifier { get; set; }

    public string NationalIdentifier { get; set; }

    public string BudgetCompanyNumber { get; set; }

    public string IndustryCode { get; set; }

    public string IndustryDescription { get; set; }

    public string Email { get; set; }

    public string Telephone { get; set; }

    public PredefinedCompanyType Type { get; set; }

    public IList<BankAccount> BankAccounts { get; set; }
}
