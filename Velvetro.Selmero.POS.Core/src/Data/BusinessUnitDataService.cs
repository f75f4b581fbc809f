/*
 * Lists, creates and updates the tenant's business units at the cloud API, with the named GENERAL
 * client. A non-success status throws; the body is read with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Net.Http.Json;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;
using Velvetro.Mercury.Auxiliary.BusinessUnits;

namespace Velvetro.Selmero.POS.Data;

public class BusinessUnitDataService : IBusinessUnitDataService
{
    private readonly IHttpClientFactory httpClientFactory;

    public BusinessUnitDataService(IHttpClientFactory httpClientFactory) => this.httpClientFactory = httpClientFactory;

    /// <summary>
    /// No tenant or filter is sent in the request, so which business units come back is left wholly
    /// to the cloud.
    /// </summary>
    async public Task<IList<BusinessUnit>> GetAllAsync(CancellationToken cancellationToken)
    {
        // A client is created and disposed on each call. With IHttpClientFactory, disposing the
        // client leaves its pooled handler to the factory, so each call does not build a new
        // connection pool.
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.GetAsync("/v1/businessUnits", cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<IList<BusinessUnit>>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }

    /// <summary>
    /// The parameter named product holds a business unit. POST creates it, and the result is
    /// deserialized from the reply, so it is a new object rather than the one passed in. Anything
    /// the cloud sets on the unit is seen only in the returned object.
    /// </summary>
    async public Task<BusinessUnit> CreateAsync(BusinessUnit product, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.PostAsJsonAsync("/v1/businessUnits", product, cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<BusinessUnit>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }

    /// <summary>
    /// PUT goes to the same collection path as creation, with no id in the URL, so the unit is
    /// identified only by what its body carries.
    /// </summary>
    async public Task<BusinessUnit> UpdateAsync(BusinessUnit product, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.PutAsJsonAsync("/v1/businessUnits", product, cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<BusinessUnit>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }
}
