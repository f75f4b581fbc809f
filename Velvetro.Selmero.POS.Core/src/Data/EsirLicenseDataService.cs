/*
 * Asks the licence server, at the cloud API, for a renewed licence with the named GENERAL client.
 * A refusal (403 Forbidden) gives null, which LicensingService turns into a dead ticket; any other
 * non-success status throws. The body is read with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Net;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;

namespace Velvetro.Selmero.POS.Data;

public class EsirLicenseDataService : IEsirLicenseDataService
{
    private readonly IHttpClientFactory httpClientFactory;

    public EsirLicenseDataService(IHttpClientFactory httpClientFactory) => this.httpClientFactory = httpClientFactory;

    async public Task<SubscriptionLicense> RenewAsync(CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.PostAsync("/v1/esir/license/renew", null, cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (response.StatusCode == HttpStatusCode.Forbidden)
            return null;

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<SubscriptionLicense>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }
}
