/*
 * Sends telemetry events to every sink the application set up, and gives the context that events
 * carry by default.
 */
namespace Velvetro.Framework.Telemetry;

public interface ITelemetryService
{
    TelemetryContext GetDefaultTelemetryContext(string correlationId = null);

    Task SendTelemetryEventAsync<T>(T eventData, CancellationToken cancellationToken) where T : TelemetryEvent;
}
