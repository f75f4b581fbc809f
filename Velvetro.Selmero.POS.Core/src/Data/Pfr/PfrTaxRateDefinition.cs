/*
 * Groups tax categories under one group id, valid from a given moment; the category list defaults
 * to empty rather than null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Velvetro.Selmero.POS.Data.Pfr;

public class PfrTaxRateDefinition
{
    [JsonProperty("validFrom")]
    public DateTime ValidFrom { get; set; }

    [JsonProperty("groupId")]
    public int GroupId { get; set; }

    [JsonProperty("taxCategories")]
    public IList<PfrTaxCategory> TaxCategories { get; set; } = new List<PfrTaxCategory>();
}
