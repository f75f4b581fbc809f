/*
 * Reads the signed-in account from the cloud API, with the named GENERAL client. A non-success
 * status throws; the body is read with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;

namespace Velvetro.Selmero.POS.Data;

public class MeDataService : IMeDataService
{
    private readonly IHttpClientFactory httpClientFactory;

    public MeDataService(IHttpClientFactory httpClientFactory) => this.httpClientFactory = httpClientFactory;

    async public Task<MeInfo> GetAsync(CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.GetAsync("/v1/me", cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<MeInfo>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }
}
