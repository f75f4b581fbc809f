/*
 * Scheduler keyed by PredefinedSchedulerCommand: a type is registered per command, and jobs are
 * enqueued with a string payload, a UTC time and string user and tenant ids, returning a long.
 * Jobs are cleared per command and received through a service provider.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Framework.Scheduler;

public interface IScheduler
{
    void RegisterCommand<T>(PredefinedSchedulerCommand command);

    Task<long> EnqueueAsync(
        PredefinedSchedulerCommand command,
        string payload,
        DateTime dateEnqueuedUtc,
        string userId,
        string tenantId,
        CancellationToken cancellationToken);

    Task ClearAsync(PredefinedSchedulerCommand command, CancellationToken cancellationToken);

    Task ReceiveAsync(IServiceProvider serviceProvider);
}
