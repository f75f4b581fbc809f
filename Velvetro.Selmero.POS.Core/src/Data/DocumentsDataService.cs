/*
 * Lists the documents of one business unit from the cloud API, with the named GENERAL client. A
 * non-success status throws; the body is read with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;
using Velvetro.Mercury.Documents;

namespace Velvetro.Selmero.POS.Data;

public class DocumentsDataService : IDocumentsDataService
{
    private readonly IHttpClientFactory httpClientFactory;

    public DocumentsDataService(IHttpClientFactory httpClientFactory) => this.httpClientFactory = httpClientFactory;

    async public Task<IList<Document>> GetAllAsync(Guid businessUnitId, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.GetAsync($"/v1/documents?unitId={businessUnitId}", cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<IList<Document>>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }
}
