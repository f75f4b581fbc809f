/*
 * One named text value of a telemetry event.
 */
namespace Velvetro.Framework.Telemetry;

public class TelemetryProperty
{
    public TelemetryProperty(string key, string value)
    {
        Key = key;
        Value = value;
    }

    public string Key { get; }

    public string Value { get; }
}
