/*
 * Cashier roles, with a gap between CASHIER at 1 and ADMIN at 10.
 */
namespace Velvetro.Esir.Enums;

/// <summary>
///     Cashier's role
/// </summary>
public enum PredefinedCashierRole
{
    UNDEFINED = 0,
    CASHIER = 1,
    ADMIN = 10
}
