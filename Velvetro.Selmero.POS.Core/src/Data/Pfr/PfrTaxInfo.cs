/*
 * Carries the tax-rate definition in force now and the full list of definitions, each read from
 * camel-case JSON keys.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Velvetro.Selmero.POS.Data.Pfr;

public class PfrTaxInfo
{
    [JsonProperty("currentTaxRates")]
    public PfrTaxRateDefinition CurrentTaxRates { get; set; }

    [JsonProperty("allTaxRates")]
    public IList<PfrTaxRateDefinition> AllTaxRates { get; set; } = new List<PfrTaxRateDefinition>();
}
