/*
 * Telemetry event for a single fiscal-processor request, recorded under the name qos_pfr_request.
 * It exposes the request's text fields as properties and adds no measurements beyond the base
 * ones.
 */
using System;
using System.Collections.Generic;
using Velvetro.Framework.Telemetry;
using Velvetro.Framework.Validation;

namespace Velvetro.Esir.Telemetry
{
   public class PfrRequestTelemetryEvent : TelemetryEvent
   {
      public PfrRequestTelemetryEvent() : base("qos_pfr_request")
      {
      }
      public string Host { get; set; } = null;
      public string Action { get; set; } = null;
      public string Payload { get; set; } = null;
      public string StatusCode { get; set; } = null;
      [IsPositive]
      public Guid TenantId { get; set; }
      public string Response { get; set; }

      public override IEnumerable<TelemetryProperty> GetProperties()
      {
         // Only Response gets a fallback, so a missing response shows as "N/A" while other null
         // fields go through as null. TenantId uses Guid's default hyphenated format.
         var properties = new TelemetryPropertyCollection
         {
            new TelemetryProperty(nameof(Action), Action),
            new TelemetryProperty(nameof(Host), Host),
            new TelemetryProperty(nameof(Payload), Payload),
            new TelemetryProperty(nameof(Response), Response ?? "N/A"),
            new TelemetryProperty(nameof(StatusCode), StatusCode),
            new TelemetryProperty(nameof(TenantId), TenantId.ToString())
         };

         return properties;
      }

      public override Dictionary<string, double> GetMeasurements()
      {
         return GetBaseMeasurements();
      }
   }
}
