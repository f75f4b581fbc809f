/*
 * Queues a command by type rather than by instance, with a priority, a context string and a
 * telemetry context.
 */
using Velvetro.Framework.Telemetry;

namespace Velvetro.Framework.Scheduler;

public interface ILocalCommandQueue
{
    void Enqueue<T>(
        LocalCommandExecutionPriority priority,
        string executionContext,
        TelemetryContext telemetryContext)
        where T : ILocalCommand;
}
