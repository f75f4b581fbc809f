/*
 * Reads SefData and returns a single record for a search text.
 */
using Velvetro.Framework.Domain;

namespace Velvetro.Atlas.External;

public interface ISefDataRepository : IRepository<SefData>
{
    Task<SefData> SearchAsync(string criteria, CancellationToken cancellationToken);
}
