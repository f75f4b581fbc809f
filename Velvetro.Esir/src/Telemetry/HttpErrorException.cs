/*
 * Exception carrying one fiscal-processor request's telemetry, so callers can rethrow a failed
 * request with its action, payload, status and timing.
 */
using System;

namespace Velvetro.Esir.Telemetry
{
   public class HttpErrorException : Exception
   {
      public string Action { get; set; } = null;
      public string Payload { get; set; } = null;
      public string StatusCode { get; set; } = null;

      public HttpErrorException()
      {

      }
      /// <summary>
      /// The response becomes the exception message. Host is not copied, and a null event throws
      /// before anything is assigned.
      /// </summary>
      public HttpErrorException(PfrRequestTelemetryEvent telemetryEvent) : base(telemetryEvent.Response)
      {
         Action = telemetryEvent.Action;
         Payload = telemetryEvent.Payload;
         Response = telemetryEvent.Response;
         StatusCode = telemetryEvent.StatusCode;
         TenantId = telemetryEvent.TenantId;
         TimeToComplete = telemetryEvent.TimeToComplete;
      }
      public Guid TenantId { get; set; }
      public string Response { get; set; }
      public double TimeToComplete { get; set; }
   }
}
