/*
 * One invoice line in the processor's JSON shape, with quantities and amounts held as double.
 */
using System.ComponentModel.DataAnnotations;
using Velvetro.Framework.Validation;
using Newtonsoft.Json;

namespace Velvetro.Esir.Lpfr
{
   public class PfrInvoiceItem
   {
      [JsonProperty("gtin")]
      public string Gtin { get; set; }
      [JsonProperty("name")]
      public string Name { get; set; } = null;
      [JsonProperty("quantity")]
      public double Quantity { get; set; }
      [JsonProperty("unitPrice")]
      public double UnitPrice { get; set; }
      [JsonProperty("totalAmount")]
      public double TotalAmount { get; set; }
      /// <summary>
      /// Starts as an empty array rather than null, so a new item serializes labels as [].
      /// </summary>
      [JsonProperty("labels")]
      [NotEmpty]
      public string[] Labels { get; set; } = new string[0];
   }
}
