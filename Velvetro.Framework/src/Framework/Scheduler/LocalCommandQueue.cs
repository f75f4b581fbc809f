/*
 * Runs local commands in the background of this process. Enqueue resolves the command type from
 * the service provider, gives it the execution context and starts it at once without waiting;
 * real-time commands go to the thread pool and the others get a thread of their own. A command
 * that fails is logged with its telemetry context and does not reach the caller.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Velvetro.Framework.Telemetry;

namespace Velvetro.Framework.Scheduler;

public class LocalCommandQueue : ILocalCommandQueue
{
    private readonly IServiceProvider serviceProvider;
    private readonly ILogger<LocalCommandQueue> logger;

    public LocalCommandQueue(IServiceProvider serviceProvider, ILogger<LocalCommandQueue> logger)
    {
        this.serviceProvider = serviceProvider;
        this.logger = logger;
    }

    public void Enqueue<T>(LocalCommandExecutionPriority priority, string executionContext, TelemetryContext telemetryContext)
        where T : ILocalCommand
    {
        var options = priority == LocalCommandExecutionPriority.RealTime ? TaskCreationOptions.None : TaskCreationOptions.LongRunning;

        Task.Factory.StartNew(async () =>
        {
            try
            {
                var command = serviceProvider.GetRequiredService<T>();
                command.ExecutionContext = executionContext;
                await command.ExecuteAsync(CancellationToken.None);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "[LocalCommandQueue]::Enqueue>> {Command} failed, correlation:{CorrelationId}", typeof(T).Name, telemetryContext?.CorrelationId);
            }
        }, CancellationToken.None, options, TaskScheduler.Default);
    }
}
