/*
 * Reads and updates the tenant's settings at the cloud API, with the named GENERAL client. A
 * non-success status throws; the body is read with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Net.Http.Json;
using Velvetro.Esir;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;

namespace Velvetro.Selmero.POS.Data;

public class EsirSettingsDataService : IEsirSettingsDataService
{
    private readonly IHttpClientFactory httpClientFactory;

    public EsirSettingsDataService(IHttpClientFactory httpClientFactory) => this.httpClientFactory = httpClientFactory;

    /// <summary>
    /// No tenant or unit is sent, so which settings come back is left wholly to the cloud.
    /// </summary>
    async public Task<Settings> GetSettingsAsync(CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.GetAsync("/v1/esir/settings", cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        // A JSON null body deserializes to null and throws NeverShouldHappenException with the raw
        // body appended right after the text.
        return JsonConvert.DeserializeObject<Settings>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }

    /// <summary>
    /// PUT sends the whole settings object and returns what the cloud replies with. The result is a
    /// fresh object, and the one passed in is left as it was.
    /// </summary>
    async public Task<Settings> UpdateAsync(Settings setting, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.PutAsJsonAsync("/v1/esir/settings", setting, cancellationToken);

        // The body is read before the status check, so it is consumed even when the call fails.
        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<Settings>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }
}
