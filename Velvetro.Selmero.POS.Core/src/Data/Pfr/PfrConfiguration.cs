/*
 * Describes a fiscal server's configuration as read from JSON, with Newtonsoft.Json mapping each
 * camelCase key to a property.
 */
using Newtonsoft.Json;

namespace Velvetro.Selmero.POS.Data.Pfr;

public class PfrConfiguration
{
    /// <summary>
    /// Each property starts as null behind default!, so any key missing from the JSON leaves its
    /// property null.
    /// </summary>
    [JsonProperty("organizationName")]
    public string OrganizationName { get; set; } = default!;

    [JsonProperty("serverTimeZone")]
    public string ServerTimeZone { get; set; } = default!;

    [JsonProperty("street")]
    public string Street { get; set; } = default!;

    [JsonProperty("city")]
    public string City { get; set; } = default!;

    [JsonProperty("country")]
    public string Country { get; set; } = default!;

    /// <summary>
    /// The nested object under the endpoints key is deserialized into its own type by the same
    /// serializer.
    /// </summary>
    [JsonProperty("endpoints")]
    public PfrEndpoint Endpoints { get; set; } = default!;

    [JsonProperty("environmentName")]
    public string EnvironmentName { get; set; } = default!;

    [JsonProperty("logo")]
    public string Logo { get; set; } = default!;

    [JsonProperty("ntpServer")]
    public string NtpServer { get; set; } = default!;

    [JsonProperty("supportedLanguages")]
    public string[] SupportedLanguages { get; set; } = default!;
}
