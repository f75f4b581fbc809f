/*
 * One telemetry event: its name, where it comes from (machine, version and environment, taken from
 * ApplicationContext when the event is made), its context, outcome and duration in milliseconds.
 * Each event type lists its own properties and measurements; GetBaseMeasurements gives the
 * duration.
 */
namespace Velvetro.Framework.Telemetry;

public abstract class TelemetryEvent
{
    protected TelemetryEvent(string name)
    {
        Name = name;
        ApiMachine = ApplicationContext.MachineName;
        ApiVersion = ApplicationContext.GetAppVersion();
        Environment = ApplicationContext.Environment.ToString();
        TelemetryContext = new TelemetryContext();
    }

    public string Name { get; set; }

    public string ApiMachine { get; set; }

    public string ApiVersion { get; set; }

    public string Environment { get; set; }

    public ITelemetryContext TelemetryContext { get; set; }

    public bool Success { get; set; }

    public string ExceptionType { get; set; }

    public string ExceptionMessage { get; set; }

    public double TimeToComplete { get; set; }

    public abstract IEnumerable<TelemetryProperty> GetProperties();

    public abstract Dictionary<string, double> GetMeasurements();

    protected Dictionary<string, double> GetBaseMeasurements()
    {
        return new Dictionary<string, double> { { nameof(TimeToComplete), TimeToComplete } };
    }
}
