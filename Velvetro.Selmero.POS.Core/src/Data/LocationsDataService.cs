/*
 * Reads one location by id from the cloud API, with the named GENERAL client. A non-success status
 * throws; the body is read with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using Velvetro.Atlas.Locations;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;

namespace Velvetro.Selmero.POS.Data;

public class LocationsDataService : ILocationsDataService
{
    private readonly IHttpClientFactory httpClientFactory;

    public LocationsDataService(IHttpClientFactory httpClientFactory) => this.httpClientFactory = httpClientFactory;

    async public Task<Location> GetAsync(Guid locationId, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.GetAsync($"/v1/locations/{locationId}", cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<Location>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }
}
