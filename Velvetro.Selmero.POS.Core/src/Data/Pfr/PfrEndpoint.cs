/*
 * Holds four address strings that Newtonsoft.Json fills from the camel-case keys named in the
 * JsonProperty attributes; a missing key leaves its property null.
 */
using Newtonsoft.Json;

namespace Velvetro.Selmero.POS.Data.Pfr;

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
