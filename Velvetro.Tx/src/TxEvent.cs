/*
 * Flattens a telemetry event into a storable entity of strings, a flag, a decimal duration and a
 * timestamp. The converting constructor copies the event's fields and context, substitutes "N/A"
 * for missing resource and exception values, and turns the property and measurement collections
 * into JSON text. Each setter raises OnPropertyChanged when its value changes. Clone copies every
 * property into a new instance, and Equals compares them all after the base comparison.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Velvetro.Framework.Domain;
using Velvetro.Framework.Telemetry;

namespace Velvetro.Tx;

public class TxEvent:Entity<TxEvent>
{
    /// <summary>
    /// Stamps the current UTC time at creation and defaults Source to "N/A". Every other string
    /// stays null until set, and the Required attributes reject null on validation.
    /// </summary>
    public TxEvent()
    {
        Timestamp = DateTime.UtcNow;
        Source = "N/A";
    }

    /// <summary>
    /// Chains to the parameterless constructor first, so Timestamp is the moment of conversion. The
    /// "N/A" default for Source is then replaced by the context's AppName.
    /// </summary>
    public TxEvent(TelemetryEvent telemetryEvent):this()
    {
        ApiMachine = telemetryEvent.ApiMachine;
        ApiVersion = telemetryEvent.ApiVersion;
        Environment = telemetryEvent.Environment;
        Name = telemetryEvent.Name;
        
        Cohort = telemetryEvent.TelemetryContext.Cohort;
        CorrelationId = telemetryEvent.TelemetryContext.CorrelationId;
        TenantId = telemetryEvent.TelemetryContext.TenantId;
        SessionId = telemetryEvent.TelemetryContext.SessionId;
        CorrelationId = telemetryEvent.TelemetryContext.CorrelationId;
        ResourceId = telemetryEvent.TelemetryContext.ResourceId ?? "N/A";

        ResourceType = telemetryEvent.TelemetryContext.ResourceType.ToString();
        Source = telemetryEvent.TelemetryContext.AppName;    

        Success = telemetryEvent.Success;
        ExceptionType = telemetryEvent.ExceptionType ?? "N/A";
        ExceptionMessage = telemetryEvent.ExceptionMessage ?? "N/A";
        TimeToComplete = Convert.ToDecimal(telemetryEvent.TimeToComplete);

        // Entries with a null value are dropped, so properties {"a":"x","b":null} become the text
        // {"a":"x"}. A key repeated in the source would make Add throw ArgumentException.
        Dictionary<string,string> properties = new Dictionary<string, string>();
        foreach (var item in telemetryEvent.GetProperties())
        {
            if (item.Value is not null)
            {
                properties.Add(item.Key,item.Value);
            }
        }
        // With no entries this is "{}", never an empty string, so the Required check holds.
        Properties = JsonConvert.SerializeObject(properties);
        
        // Measurements are copied without filtering, so {"ms":12.5} becomes the text {"ms":12.5}.
        // A repeated key would likewise make Add throw.
        var measurements = new Dictionary<string,double>();
        foreach (var item in telemetryEvent.GetMeasurements())
        {
            measurements.Add(item.Key,item.Value);
        }
        Measurements = JsonConvert.SerializeObject(measurements);
    }

    /// <summary>
    /// The setters of the other properties follow this pattern: an unchanged value returns early,
    /// so OnPropertyChanged fires only on a real change.
    /// </summary>
    public string Source
    {
        get => source; set
        {
            if (source == value) return;
            source = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// With AllowEmptyStrings false, data-annotation validation rejects both null and empty text
    /// for this property and the others marked the same way.
    /// </summary>
    [Required(AllowEmptyStrings = false)]
    public string Name
    {
        get => name;
        set
        {
            if (name == value) return;
            name = value;
            OnPropertyChanged();
        }
    }

    public DateTime Timestamp
    {
        get => timestamp;
        set
        {
            if (timestamp == value) return;
            timestamp = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string Environment
    {
        get => environment;
        set
        {
            if (environment == value) return;
            environment = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string ApiVersion
    {
        get => apiVersion;
        set
        {
            if (apiVersion == value) return;
            apiVersion = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string ApiMachine
    {
        get => apiMachine;
        set
        {
            if (apiMachine == value) return;
            apiMachine = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string TenantId
    {
        get => tenantId;
        set
        {
            if (tenantId == value) return;
            tenantId = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string ResourceId
    {
        get => resourceId;
        set
        {
            if (resourceId == value) return;
            resourceId = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string ResourceType
    {
        get => resourceType;
        set
        {
            if (resourceType == value) return;
            resourceType = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string Cohort
    {
        get => cohort;
        set
        {
            if (cohort == value) return;
            cohort = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string SessionId
    {
        get => sessionId;
        set
        {
            if (sessionId == value) return;
            sessionId = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string CorrelationId
    {
        get => correlationId;
        set
        {
            if (correlationId == value) return;
            correlationId = value;
            OnPropertyChanged();
        }
    }

    public bool Success
    {
        get => success;
        set
        {
            if (success == value) return;
            success = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Unlike the other setters, this one raises OnPropertyChanged on every assignment, even when
    /// the value is the same.
    /// </summary>
    public decimal TimeToComplete
    {
        get => timeToComplete;
        set
        {
            timeToComplete = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string ExceptionType
    {
        get => exceptionType;
        set
        {
            if (exceptionType == value) return;
            exceptionType = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string ExceptionMessage
    {
        get => exceptionMessage;
        set
        {
            if (exceptionMessage == value) return;
            exceptionMessage = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string Properties
    {
        get => properties;
        set
        {
            if (properties == value) return;
            properties = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string Measurements
    {
        get => measurements;
        set
        {
            if (measurements == value) return;
            measurements = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Timestamp and Source are copied explicitly. This overwrites the UtcNow stamp and the "N/A"
    /// default that the parameterless constructor gave the new instance, before the result goes
    /// through Apply(this).
    /// </summary>
    public override object Clone()
    {
        return new TxEvent
        {
            ApiMachine = ApiMachine,
            ApiVersion = ApiVersion,
            Cohort = Cohort,
            CorrelationId = CorrelationId,
            Measurements = Measurements,
            Environment = Environment,
            ExceptionMessage = ExceptionMessage,
            ExceptionType = ExceptionType,
            Name = Name,
            Properties = Properties,
            ResourceId = ResourceId,
            ResourceType = ResourceType,
            SessionId = SessionId,
            Source = Source,
            Success = Success,
            Timestamp = Timestamp,
            TenantId = TenantId,
            TimeToComplete = TimeToComplete,
        }.Apply(this);
    }

    /// <summary>
    /// True only when other is non-null, the base comparison holds and every property matches.
    /// Properties and Measurements are compared as JSON text, so the same entries serialized in a
    /// different order count as different.
    /// </summary>
    public override bool Equals(TxEvent? other)
    {
        return other is not null
               && BaseEqual(other)
               && ApiMachine == other.ApiMachine
               && ApiVersion == other.ApiVersion
               && Cohort == other.Cohort
               && CorrelationId == other.CorrelationId
               && Measurements == other.Measurements
               && Environment == other.Environment
               && ExceptionMessage == other.ExceptionMessage
               && ExceptionType == other.ExceptionType
               && Name == other.Name
               && Properties == other.Properties
               && ResourceId == other.ResourceId
               && ResourceType == other.ResourceType
               && SessionId == other.SessionId
               && Source == other.Source
               && Success == other.Success
               && Timestamp == other.Timestamp
               && TimeToComplete == other.TimeToComplete
               && TenantId == other.TenantId;
    }

    /// <summary>
    /// Backing fields for the properties above, used only through their accessors. All strings
    /// except source stay null until assigned.
    /// </summary>
    private string name;
    private string environment;
    private string apiVersion;
    private string apiMachine;
    private string tenantId;
    private string resourceId;
    private string resourceType;
    private string cohort;
    private string sessionId;
    private string correlationId;
    private bool success;
    private decimal timeToComplete;
    private string exceptionType;
    private string exceptionMessage;
    private string properties;
    private string measurements;
    private DateTime timestamp;
    private string source;
}
