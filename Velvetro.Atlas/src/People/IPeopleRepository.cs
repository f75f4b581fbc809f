/*
 * Finds people by an identification number together with its identity type, by first and family
 * name, or by a name search; only the first returns a single person, and the name lookups return
 * lists.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Velvetro.Framework.Domain;
using Velvetro.Framework.Enums;

namespace Velvetro.Atlas.People;

public interface IPeopleRepository : IRepository<Person>
{
    Task<Person> GetAsync(string identificationNumber, PredefinedIdentityType identityType,
        CancellationToken cancellationToken);

    Task<IList<Person>> GetAsync(string firstName, string familyName, CancellationToken cancellationToken);

    Task<IList<Person>> Search(string name, CancellationToken cancellationToken);
}
