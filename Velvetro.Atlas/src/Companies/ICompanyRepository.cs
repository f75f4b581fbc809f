/*
 * Adds to the base repository a lookup of one company by a string identifier.
 */
using Velvetro.Framework.Domain;

namespace Velvetro.Atlas.Companies;

public interface ICompanyRepository : IRepository<Company>
{
    Task<Company> GetAsync(string identifier, CancellationToken cancellationToken);
}
