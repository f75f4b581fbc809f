/*
 * Registers a till at the cloud API, asks it to send the confirmation e-mail again and confirms
 * the registration with the code from that e-mail, with the named GENERAL client. A wrong code is
 * no failure: it comes back as a response with Error set. A non-success status throws; the body is
 * read with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Net.Http.Json;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;

namespace Velvetro.Selmero.POS.Data;

public class EsirRegistrationDataService : IEsirRegistrationDataService
{
    private readonly IHttpClientFactory httpClientFactory;

    public EsirRegistrationDataService(IHttpClientFactory httpClientFactory) => this.httpClientFactory = httpClientFactory;

    async public Task<EsirRegistrationResponse> RegisterAsync(EsirRegistrationRequest request, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.PostAsJsonAsync("/v1/esir/registrations", request, cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<EsirRegistrationResponse>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }

    async public Task ResendEmailAsync(Guid registrationId, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.PostAsync($"/v1/esir/registrations/{registrationId}/resend", null, cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();
    }

    async public Task<EsirConfirmationResponse> ConfirmAsync(EsirConfirmationRequest request, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.PostAsJsonAsync("/v1/esir/registrations/confirm", request, cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<EsirConfirmationResponse>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }
}
