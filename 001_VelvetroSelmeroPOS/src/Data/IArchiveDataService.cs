/*
 * Declares one lookup that returns a named file from an archive item as base64 text, so callers
 * must decode it before using the bytes.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Data;

public interface IArchiveDataService
{
    /// <summary>
    /// Gets file's content by archiver item identifier and file name as base64 string
    /// </summary>
    /// <param name="archiveItemId">eSir archive item identifier</param>
    /// <param name="name">File name</param>
    /// <returns>Base64 string</returns>
    Task<string> GetFileAsync(System.Guid archiveItemId, string name, CancellationToken cancellationToken);
}
