/*
 * UNDEFINED is -1, so an unset field, which holds 0, reads as SALE.
 */
namespace Velvetro.Esir.Enums;

/// <summary>
///     Transaction type (0 sale, 1 refund)
/// </summary>
public enum PredefinedTransactionType
{
    UNDEFINED = -1,
    SALE = 0,
    REFUND = 1
}
