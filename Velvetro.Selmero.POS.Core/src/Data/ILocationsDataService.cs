/*
 * Declares fetching a single location by its Guid identifier.
 */
using Velvetro.Atlas.Locations;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Data;

public interface ILocationsDataService
{
    Task<Location> GetAsync(Guid locationId, CancellationToken cancellationToken);
}
