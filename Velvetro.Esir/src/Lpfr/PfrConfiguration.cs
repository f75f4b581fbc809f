/*
 * JSON shape of the fiscal processor's configuration, mapped field by field to camelCase names,
 * with a nested endpoint block.
 */
using Newtonsoft.Json;

namespace Velvetro.Esir.Lpfr
{
   public class PfrConfiguration
   {

      [JsonProperty("organizationName")]
      public string OrganizationName { get; set; } = null;
      [JsonProperty("serverTimeZone")]
      public string ServerTimeZone { get; set; } = null;
      [JsonProperty("street")]
      public string Street { get; set; } = null;
      [JsonProperty("city")]
      public string City { get; set; } = null;
      [JsonProperty("country")]
      public string Country { get; set; } = null;
      /// <summary>
      /// Nested object. When the JSON omits endpoints this stays null, so callers must check it
      /// before reading an address.
      /// </summary>
      [JsonProperty("endpoints")]
      public PfrEndpoint Endpoints { get; set; } = null;
      [JsonProperty("environmentName")]
      public string EnvironmentName { get; set; } = null;
      [JsonProperty("logo")]
      public string Logo { get; set; } = null;
      [JsonProperty("ntpServer")]
      public string NtpServer { get; set; } = null;
      /// <summary>
      /// Null rather than empty when absent from the JSON, following the initialiser.
      /// </summary>
      [JsonProperty("supportedLanguages")]
      public string[] SupportedLanguages { get; set; } = null;

   }

   /// <summary>
   /// Base addresses returned by the processor, held as plain strings without URI parsing.
   /// </summary>
   public class PfrEndpoint
   {
      [JsonProperty("taxpayerAdminPortal")]
      public string TaxpayerAdminPortal { get; set; } = null;

      [JsonProperty("taxCoreApi")]
      public string TaxCoreApi { get; set; } = null;

      [JsonProperty("vsdc")]
      public string Vsdc { get; set; } = null;

      [JsonProperty("root")]
      public string Root { get; set; } = null;

   }
}
