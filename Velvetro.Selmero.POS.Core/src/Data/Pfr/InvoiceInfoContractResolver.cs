/*
 * Shapes an invoice for the fiscal processor: an invoice keeps only the members that PfrInvoice
 * declares and its items only those of PfrInvoiceItem, each under the name the processor's shape
 * gives it. Every other type serializes as usual.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Velvetro.Esir.Invoices;
using Velvetro.Esir.Lpfr;

namespace Velvetro.Selmero.POS.Data.Pfr;

public class InvoiceInfoContractResolver : DefaultContractResolver
{
    protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
    {
        var properties = base.CreateProperties(type, memberSerialization);
        var shape = typeof(Invoice).IsAssignableFrom(type) ? typeof(PfrInvoice)
                  : typeof(InvoiceItem).IsAssignableFrom(type) ? typeof(PfrInvoiceItem)
                  : null;
        if (shape == null) return properties;

        var shapeProperties = base.CreateProperties(shape, memberSerialization);
        var kept = new List<JsonProperty>();
        foreach (var property in properties)
        {
            var shapeProperty = shapeProperties.FirstOrDefault(p => p.UnderlyingName == property.UnderlyingName);
            if (shapeProperty == null) continue;
            property.PropertyName = shapeProperty.PropertyName;
            kept.Add(property);
        }

        return kept;
    }
}
