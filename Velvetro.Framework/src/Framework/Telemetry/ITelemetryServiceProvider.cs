/*
 * One sink of telemetry events (the log, the telemetry API, a database...).
 */
namespace Velvetro.Framework.Telemetry;

public interface ITelemetryServiceProvider
{
    Task SendTelemetryEventAsync<T>(T eventData, CancellationToken cancellationToken) where T : TelemetryEvent;
}
