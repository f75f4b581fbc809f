/*
 * Holds one named tax category read from the fiscal device's JSON, together with its order id and
 * the list of rates it applies.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Velvetro.Selmero.POS.Data.Pfr;

public class PfrTaxCategory
{
    [JsonProperty("orderId")]
    public byte OrderId { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("categoryType")]
    public string CategoryType { get; set; }

    [JsonProperty("taxRates")]
    public IList<PfrTaxRate> TaxRates { get; set; } = new List<PfrTaxRate>();
}
