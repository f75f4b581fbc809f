/*
 * One tax rate of the fiscal processor, flattened with its category by AppContext.
 */
using Velvetro.Esir;

namespace Velvetro.Selmero.POS.Domain;

public class Tax
{
    public string Name { get; set; }
    public string Label { get; set; }
    public decimal Rate { get; set; }
    public int OrderId { get; set; }
    public PredefinedCategoryType CategoryType { get; set; }
}
