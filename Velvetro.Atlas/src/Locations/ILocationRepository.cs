/*
 * Finds locations by name, by municipality code, by a list of ids or by a search query; the first
 * two return one location and the others return a list.
 */
using Velvetro.Framework.Domain;

namespace Velvetro.Atlas.Locations;

public interface ILocationRepository : IRepository<Location>
{
    Task<Location> GetLocationAsync(string name, CancellationToken cancellationToken);
    Task<Location> GetLocationByMunicipalityCodeAsync(string municipalityCode, CancellationToken cancellationToken);
    Task<IList<Location>> GetAllAsync(IList<Guid> ids, CancellationToken cancellationToken);
    Task<IList<Location>> SearchAsync(string query, CancellationToken cancellationToken);
}
