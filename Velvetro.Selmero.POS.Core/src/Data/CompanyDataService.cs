/*
 * Searches companies by tax or national identifier at the cloud API, with the named GENERAL
 * client. A non-success status throws; the body is read with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using Velvetro.Atlas.Companies;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;

namespace Velvetro.Selmero.POS.Data;

public class CompanyDataService : ICompanyDataService
{
    private readonly IHttpClientFactory httpClientFactory;

    public CompanyDataService(IHttpClientFactory httpClientFactory) => this.httpClientFactory = httpClientFactory;

    async public Task<IList<Company>> SearchAsync(string criteria, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.GetAsync($"/v1/companies?criteria={Uri.EscapeDataString(criteria)}", cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<IList<Company>>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }
}
