/*
 * Declares one InitAsync call that returns void, which gives callers no Task to await.
 */
using System.Threading;

namespace Velvetro.Selmero.POS.Services;

public interface IEventsSubscriber
{
    void InitAsync(CancellationToken cancellationToken);
}
