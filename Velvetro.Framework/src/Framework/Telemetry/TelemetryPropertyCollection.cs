/*
 * The properties an event reports, in the order they are added.
 */
namespace Velvetro.Framework.Telemetry;

public class TelemetryPropertyCollection : List<TelemetryProperty>
{
}
