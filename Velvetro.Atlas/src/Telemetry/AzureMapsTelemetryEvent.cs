/*
 * Describes one call to the Azure Maps service as a telemetry event named
 * "qos_dependencies_azureMaps". It reports the query, language, endpoint, HTTP status and response
 * as string properties and reports no numeric measurements.
 */
using Velvetro.Framework.Telemetry;
using System.Collections.Generic;
using System.Net;

namespace Velvetro.Atlas.Telemetry;

public class AzureMapsTelemetryEvent : TelemetryEvent
{
    public AzureMapsTelemetryEvent(string endpoint) : base("qos_dependencies_azureMaps")
    {
        Endpoint = endpoint;
    }

    public string Query { get; set; }
    public string Language { get; set; }
    public string Endpoint { get; set; }
    public HttpStatusCode Status { get; set; }
    public string Response { get; set; }

    public override IEnumerable<TelemetryProperty> GetProperties()
    {
        var properties = new TelemetryPropertyCollection();
        // Writes the numeric code and the enum name together, so NotFound gives "404-NotFound"; an
        // unset Status is 0, which has no name and gives "0-0".
        properties.Add(new TelemetryProperty("Status", $"{(int) Status}-{Status}"));
        properties.Add(new TelemetryProperty("Query", Query ?? "N/A"));
        properties.Add(new TelemetryProperty("Language", Language ?? "N/A"));
        properties.Add(new TelemetryProperty("Response", Response ?? "N/A"));
        properties.Add(new TelemetryProperty("Endpoint", Endpoint ?? "N/A"));
        return properties;
    }

    public override Dictionary<string, double> GetMeasurements()
    {
        return new Dictionary<string, double>();
    }
}
