/*
 * Declares one call that returns a MeInfo without taking any identifier.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Data;

public interface IMeDataService
{
    Task<MeInfo> GetAsync(CancellationToken cancellationToken);
}
