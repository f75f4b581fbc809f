/*
 * Declares reading products from a caller-supplied stream and returning a ProductImportingResult.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Services;

public interface IProductImportingService
{
    Task<ProductImportingResult> ImportAsync(Stream stream, CancellationToken cancellationToken);
}
