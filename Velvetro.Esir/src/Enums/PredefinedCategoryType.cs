/*
 * A distinct enum of the same name as the parent namespace's one; here TAX_ON_NET is 0 and VAT is
 * 3.
 */
namespace Velvetro.Esir.Enums;

/// <summary>
///     Category type
/// </summary>
public enum PredefinedCategoryType
{
    TAX_ON_NET = 0,
    TAX_ON_TOTAL = 1,
    AMOUNT_PER_QUANTITY = 2,
    VAT = 3
}
