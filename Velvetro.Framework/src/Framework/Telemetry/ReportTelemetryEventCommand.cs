/*
 * Local command that reports a telemetry event, given as its serialized text in ExecutionContext,
 * to the log.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Logging;
using Velvetro.Framework.Scheduler;

namespace Velvetro.Framework.Telemetry;

public class ReportTelemetryEventCommand : ILocalCommand
{
    private readonly ILogger<ReportTelemetryEventCommand> logger;

    public ReportTelemetryEventCommand(ILogger<ReportTelemetryEventCommand> logger)
    {
        this.logger = logger;
    }

    [Required]
    public string ExecutionContext { get; set; }

    public Task ExecuteAsync(CancellationToken cancellationToken)
    {
        logger.LogInformation("TX:>> {TelemetryEvent}", ExecutionContext);
        return Task.CompletedTask;
    }
}
