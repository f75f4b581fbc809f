/*
 * Lists, upserts and deletes the tenant's cashiers at the cloud API, with the named GENERAL
 * client. A deletion sends the cashier too, so the cloud keeps its deletion time. A non-success
 * status throws; the body is read with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Net.Http.Json;
using Velvetro.Esir;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;

namespace Velvetro.Selmero.POS.Data;

public class CashiersDataService : ICashiersDataService
{
    private readonly IHttpClientFactory httpClientFactory;

    public CashiersDataService(IHttpClientFactory httpClientFactory) => this.httpClientFactory = httpClientFactory;

    /// <summary>
    /// Both values go into the query string unescaped. A Guid formats as hyphenated hex digits and
    /// a bool as True or False, so a call with includeDeleted false ends in includeDeleted=False.
    /// </summary>
    async public Task<IList<Cashier>> GetAllAsync(Guid tenantId, bool includeDeleted, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.GetAsync($"/v1/esir/cashiers?tenantId={tenantId}&includeDeleted={includeDeleted}", cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        // EnsureSuccessStatusCode throws HttpRequestException for any status outside 200–299, so a
        // 404 or 500 never reaches deserialization.
        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<IList<Cashier>>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }

    /// <summary>
    /// PUT on the collection path serves both creation and update. The result is deserialized from
    /// the reply, so it is a new object, not the cashier passed in.
    /// </summary>
    async public Task<Cashier> UpsertAsync(Cashier cashier, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.PutAsJsonAsync("/v1/esir/cashiers", cashier, cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<Cashier>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }

    async public Task DeleteAsync(Cashier cashier, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        // HttpClient has no DeleteAsync overload that takes content, so the request is built by
        // hand. This lets it send the cashier as a JSON body alongside its id in the path.
        var request = new HttpRequestMessage(HttpMethod.Delete, $"/v1/esir/cashiers/{cashier.Id}") { Content = JsonContent.Create(cashier) };
        var response = await httpClient.SendAsync(request, cancellationToken);

        // Nothing is read from the reply: success is the only result, and any failure throws.
        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();
    }
}
