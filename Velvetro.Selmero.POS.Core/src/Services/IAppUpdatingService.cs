/*
 * Declares one call, GetNewVersionAsync, that returns only a Task with no value.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Services;

public interface IAppUpdatingService
{
    Task GetNewVersionAsync(CancellationToken cancellationToken);
}
