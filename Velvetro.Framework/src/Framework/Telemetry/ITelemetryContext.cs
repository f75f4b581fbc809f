/*
 * Who and what a telemetry event concerns; TelemetryContext is the settable implementation.
 */
using Velvetro.Framework.Enums;

namespace Velvetro.Framework.Telemetry;

public interface ITelemetryContext
{
    string AppName { get; }

    string CorrelationId { get; }

    string SessionId { get; }

    string TenantId { get; }

    PredefinedResourceType ResourceType { get; }

    string ResourceId { get; }

    string Cohort { get; }

    string UserId { get; }
}
