/*
 * Device status that GetStatusAsync deserializes with Newtonsoft.Json. Each property is filled
 * from the key named in its JsonProperty attribute and keeps its default when the key is absent.
 */
using Newtonsoft.Json;
using System;

namespace Velvetro.Selmero.POS.Data.Pfr;

/// <summary>
/// Further fields come from PfrTaxInfo and are filled from the same status body.
/// </summary>
public class PfrStatus : PfrTaxInfo
{
    [JsonProperty("isPinRequired")]
    public bool IsPinRequired { get; set; }

    [JsonProperty("auditRequired")]
    public bool AuditRequired { get; set; }

    /// <summary>
    /// A missing sdcDateTime leaves DateTime.MinValue, because this type cannot be null.
    /// </summary>
    [JsonProperty("sdcDateTime")]
    public DateTime SdcDateTime { get; set; }

    [JsonProperty("lastInvoiceNumber")]
    public string LastInvoiceNumber { get; set; } = null;

    [JsonProperty("protocolVersion")]
    public string ProtocolVersion { get; set; } = null;

    [JsonProperty("secureElementVersion")]
    public string SecureElementVersion { get; set; } = null;

    [JsonProperty("hardwareVersion")]
    public string HardwareVersion { get; set; } = null;

    [JsonProperty("softwareVersion")]
    public string SoftwareVersion { get; set; } = null;

    [JsonProperty("deviceSerialNumber")]
    public string DeviceSerialNumber { get; set; } = null;

    [JsonProperty("make")]
    public string Make { get; set; } = null;

    [JsonProperty("model")]
    public string Model { get; set; } = null;

    /// <summary>
    /// Elements are declared as object, so Newtonsoft.Json keeps each one as an untyped JSON token.
    /// </summary>
    [JsonProperty("mssc")]
    public object[] Mssc { get; set; } = null;

    [JsonProperty("gsc")]
    public string[] Gsc { get; set; } = null;

    [JsonProperty("supportedLanguages")]
    public string[] SupportedLanguages { get; set; } = null;

    [JsonProperty("uid")]
    public string Uid { get; set; } = null;

    [JsonProperty("taxCoreApi")]
    public string TaxCoreApi { get; set; } = null;
}
