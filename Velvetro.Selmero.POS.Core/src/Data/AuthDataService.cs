/*
 * Registers an account and exchanges an API key and secret for a token at the cloud API, with the
 * named GENERAL client. A non-success status throws; the body is read with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Net.Http.Json;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;

namespace Velvetro.Selmero.POS.Data;

public class AuthDataService : IAuthDataService
{
    private readonly IHttpClientFactory httpClientFactory;

    public AuthDataService(IHttpClientFactory httpClientFactory) => this.httpClientFactory = httpClientFactory;

    /// <summary>
    /// Posts the four values as one JSON object whose member names are the parameter names as
    /// written, using System.Text.Json. The reply is read with Newtonsoft.Json, and the body is
    /// read before the status check. So on a failing call the body is already consumed, and the
    /// thrown HttpRequestException does not carry it.
    /// </summary>
    async public Task<AuthCredentials> RegisterAsync(string email, string password, string sessionId, string correlationId, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.PostAsJsonAsync("/v1/auth/register", new { email, password, sessionId, correlationId }, cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        // A body that deserializes to null, such as the JSON literal null, throws with the raw
        // content appended right after the text, with no separator between them.
        return JsonConvert.DeserializeObject<AuthCredentials>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }

    async public Task<TokenResponseInfo> Connect(string apiKey, string apiSecret, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        // This is a client-credentials token request. The snake_case property names go out as
        // written, because the camel-case policy of PostAsJsonAsync leaves a name that already
        // starts lowercase unchanged.
        var request = new TokenRequestInfo { grant_type = "client_credentials", client_key = apiKey, client_secret = apiSecret };
        var response = await httpClient.PostAsJsonAsync("/v1/auth/token", request, cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<TokenResponseInfo>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }
}
