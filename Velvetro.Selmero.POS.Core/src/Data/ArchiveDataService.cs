/*
 * Downloads a file of an archive item from the cloud API, with the named GENERAL client, into the
 * temporary folder and returns its local path. A non-success status throws.
 */
using Velvetro.Framework.Enums;

namespace Velvetro.Selmero.POS.Data;

public class ArchiveDataService : IArchiveDataService
{
    private readonly IHttpClientFactory httpClientFactory;

    public ArchiveDataService(IHttpClientFactory httpClientFactory) => this.httpClientFactory = httpClientFactory;

    async public Task<string> GetFileAsync(Guid archiveItemId, string name, CancellationToken cancellationToken)
    {
        using var httpClient = httpClientFactory.CreateClient(PredefinedHttpClientConfig.GENERAL.ToString());
        var response = await httpClient.GetAsync($"/v1/archive/{archiveItemId}/{Uri.EscapeDataString(name)}", cancellationToken);

        if (!response.IsSuccessStatusCode)
            response.EnsureSuccessStatusCode();

        var filePath = Path.Combine(Path.GetTempPath(), $"{archiveItemId}_{name}");
        await File.WriteAllBytesAsync(filePath, await response.Content.ReadAsByteArrayAsync(cancellationToken), cancellationToken);
        return filePath;
    }
}
