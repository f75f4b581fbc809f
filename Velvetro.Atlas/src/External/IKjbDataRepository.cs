/*
 * Reads KjbData records: one by its jbbk identifier, or a list that matches a search text.
 */
using Velvetro.Framework.Domain;

namespace Velvetro.Atlas.External;

public interface IKjbDataRepository : IRepository<KjbData>
{
    Task<KjbData> GetAsync(string jbbkIdentifier, CancellationToken cancellationToken);
    Task<IList<KjbData>> SearchAsync(string criteria, CancellationToken cancellationToken);
}
