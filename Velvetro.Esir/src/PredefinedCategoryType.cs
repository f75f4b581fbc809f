/*
 * Category codes with UNDEFINED at 0; InvoiceTaxItem.CategoryType uses this enum.
 */
namespace Velvetro.Esir;

/// <summary>
///     Category type (1 VAT, 2 Sales)
/// </summary>
public enum PredefinedCategoryType
{
    UNDEFINED = 0,
    TAX_ON_NET = 1,
    AMOUNT_PER_QUANTITY = 2,
    TAX_ON_TOTAL = 3
}
