/*
 * Looks up locations by name, municipality code or a set of ids, and searches names by fragment,
 * lowering both sides for name matches.
 */
using Microsoft.EntityFrameworkCore;
using Velvetro.Atlas.DbContexts;
using Velvetro.Atlas.Locations;
using Velvetro.Framework.Domain;
using System.Collections.Generic;

namespace Velvetro.Atlas.Locations;

public class LocationRepository : Repository<Location, AtlasDbContext>, ILocationRepository
{
  public LocationRepository(IServiceProvider serviceProvider): base(serviceProvider)
  {
           
  }

  public async Task<Location> GetLocationAsync(string name, CancellationToken cancellationToken)
  {
    // name must not be null, because ToLower throws before any query runs.
    name = name.ToLower();

    // If several locations share the name, the first row returned wins, and no ordering is given.
    return await Data.FirstOrDefaultAsync(p => p.Name.ToLower() == name, cancellationToken);
  }

  public async Task<Location> GetLocationByMunicipalityCodeAsync(string municipalityCode, CancellationToken cancellationToken)
  {
    return await Data.FirstOrDefaultAsync(p => p.Code == municipalityCode, cancellationToken);
  }

  public async Task<IList<Location>> GetAllAsync(IList<Guid> ids, CancellationToken cancellationToken)
  {
    // The ids become an SQL IN list, so an empty list returns no rows.
    return await Data.Where(p => ids.Contains(p.Id)).ToListAsync(cancellationToken);
  }
  public async Task<IList<Location>> SearchAsync(string query, CancellationToken cancellationToken)
  {
    // As with GetLocationAsync, a null query throws here before the database is reached.
    query = query.ToLower();

    return await Data.Where(p => p.Name.ToLower().Contains(query)).ToListAsync(cancellationToken);
  }
}        
