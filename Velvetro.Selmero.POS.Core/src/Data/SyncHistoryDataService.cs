/*
 * Reads and records sync history over HTTP, using the named GENERAL client from the injected
 * factory. Each call creates its own client, sends the request and reads the body as text. It
 * throws on a non-success status; otherwise it deserializes the body with Newtonsoft.Json. A body
 * that deserializes to null raises NeverShouldHappenException, which carries the raw text.
 */
using Newtonsoft.Json;
using System.Net.Http.Json;
using Velvetro.Esir.Sync;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;
using SyncHistory = Velvetro.Esir.Sync.SyncHistory;

namespace Velvetro.Selmero.POS.Data;

public class SyncHistoryDataService : ISyncHistoryDataService
{
    private readonly IHttpClientFactory httpClientFactory;

    public SyncHistoryDataService(IHttpClientFactory httpClientFactory) => this.httpClientFactory = httpClientFactory;

    async public Task<IList<SyncHistory>> GetAllAsync(Guid businessUnitId,
                                                      Guid tenantId,
                                                      CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());

        // Only the business unit id is sent, as a query parameter.
        var response = await httpClient
            .GetAsync($"/v1/esir/syncHistory?unitId={businessUnitId}", cancellationToken);


        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        // EnsureSuccessStatusCode throws HttpRequestException here, so a caller never gets a
        // result from a failed call.
        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<IList<SyncHistory>>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }

    async public Task<SyncHistory> AddAsync(SyncHistory syncHistory, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        // System.Net.Http.Json writes the request body, and the server's reply body becomes the
        // returned record.
        var response = await httpClient.PostAsJsonAsync("/v1/esir/syncHistory", syncHistory,
                                                        cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<SyncHistory>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");

    }

  
}
