/*
 * Pairs a decimal tax rate with the label that names it.
 */
using Newtonsoft.Json;

namespace Velvetro.Selmero.POS.Data.Pfr;

public class PfrTaxRate
{
    [JsonProperty("rate")]
    public decimal Rate { get; set; }

    [JsonProperty("label")]
    public string Label { get; set; }
}
