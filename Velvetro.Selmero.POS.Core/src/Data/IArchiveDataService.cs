/*
 * Declares one lookup that downloads a named file of an archive item and returns the path of the
 * local copy.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Data;

public interface IArchiveDataService
{
    /// <summary>
    /// Downloads a file by archive item identifier and file name
    /// </summary>
    /// <param name="archiveItemId">eSir archive item identifier</param>
    /// <param name="name">File name</param>
    /// <returns>Path of the downloaded local file</returns>
    Task<string> GetFileAsync(System.Guid archiveItemId, string name, CancellationToken cancellationToken);
}
