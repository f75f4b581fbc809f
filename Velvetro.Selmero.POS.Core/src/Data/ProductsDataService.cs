/*
 * Lists, creates, updates and deletes the products of a business unit at the cloud API, with the
 * named GENERAL client. A deletion sends the product too, so the cloud keeps its deletion time. A
 * non-success status throws; the body is read with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Net.Http.Json;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;
using Velvetro.Mercury.Products;

namespace Velvetro.Selmero.POS.Data;

public class ProductsDataService : IProductsDataService
{
    private readonly IHttpClientFactory httpClientFactory;

    public ProductsDataService(IHttpClientFactory httpClientFactory) => this.httpClientFactory = httpClientFactory;

    /// <summary>
    /// Both values go into the query unescaped, a Guid in hyphenated form and a bool as True or
    /// False. For example, passing false yields a URL ending in includeDeleted=False.
    /// </summary>
    async public Task<IList<Product>> GetAllAsync(Guid businessUnitId, bool includeDeleted, CancellationToken cancellationToken)
    {
        // One client is made per call; disposing a factory-made client leaves its pooled handler
        // to the factory.
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.GetAsync($"/v1/products?unitId={businessUnitId}&includeDeleted={includeDeleted}", cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<IList<Product>>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }

    /// <summary>
    /// POST creates the product. The returned object is deserialized from the reply, so anything
    /// the cloud sets is seen only there and not in the argument.
    /// </summary>
    async public Task<Product> CreateAsync(Product product, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.PostAsJsonAsync("/v1/products", product, cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        // EnsureSuccessStatusCode throws HttpRequestException for any status outside 200–299.
        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<Product>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }

    /// <summary>
    /// PUT goes to the collection path with no id in the URL, so the product is identified only by
    /// what its body carries.
    /// </summary>
    async public Task<Product> UpdateAsync(Product product, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.PutAsJsonAsync("/v1/products", product, cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<Product>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }

    async public Task<Product> DeleteAsync(Product product, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        // HttpClient has no DeleteAsync overload taking content, so the request is built by hand
        // to carry the product as JSON next to its id in the path. Unlike the cashier deletion,
        // this method reads the reply and returns it.
        var request = new HttpRequestMessage(HttpMethod.Delete, $"/v1/products/{product.Id}") { Content = JsonContent.Create(product) };
        var response = await httpClient.SendAsync(request, cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        // The returned product is the cloud's copy after deletion; a JSON null reply throws
        // instead of returning null.
        return JsonConvert.DeserializeObject<Product>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }
}
