/*
 * Payment kinds 0 to 6. An unset field holds 0 and so reads as OTHER.
 */
namespace Velvetro.Esir.Enums;

/// <summary>
///     Payment types defined by Taxpayers
/// </summary>
public enum PredefinedEsirPaymentType
{
    OTHER = 0,
    CASH = 1,
    CARD = 2,
    CHECK = 3,
    WIRE_TRANSFER = 4,
    VOUCHER = 5,
    MOBILE_MONEY = 6
}
