/*
 * Lists and uploads fiscal invoices at the cloud API and asks it to print an invoice or a report
 * on A4, with the named GENERAL client. A print call only starts the job: the cloud announces the
 * finished file over its hub. A non-success status throws; the body is read with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Net.Http.Json;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Exceptions;

namespace Velvetro.Selmero.POS.Data;

public class EsirInvoicesDataService : IEsirInvoicesDataService
{
    private readonly IHttpClientFactory httpClientFactory;

    public EsirInvoicesDataService(IHttpClientFactory httpClientFactory) => this.httpClientFactory = httpClientFactory;

    async public Task<IList<EsirInvoiceResponseInfo>> GetAllAsync(Guid businessUnitId, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.GetAsync($"/v1/esir/invoices?unitId={businessUnitId}", cancellationToken);

        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        return JsonConvert.DeserializeObject<IList<EsirInvoiceResponseInfo>>(content) ??
               throw new NeverShouldHappenException($"Invalid content{content}");
    }

    async public Task PrintAsync(Guid invoiceId, bool downloadOnly, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.PostAsync($"/v1/esir/invoices/{invoiceId}/print?downloadOnly={downloadOnly}", null, cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();
    }

    async public Task UploadNewInvoicesAsync(IList<EsirInvoiceResponseInfo> invoices, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.PostAsJsonAsync("/v1/esir/invoices", invoices, cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();
    }

    async public Task PrintReportAsync(EsirReportRequest request, bool downloadOnly, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.PostAsJsonAsync($"/v1/esir/reports/print?downloadOnly={downloadOnly}", request, cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();
    }
}
