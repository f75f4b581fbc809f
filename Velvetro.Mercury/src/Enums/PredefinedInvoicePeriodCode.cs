/*
 * Declares an int enum with explicit, non-consecutive values 3, 35 and 432 beside UNDEFINED at
 * zero, so no value depends on member order.
 */
namespace Velvetro.Mercury.Enums
{
    public enum PredefinedInvoicePeriodCode
    {
        UNDEFINED = 0,
        DATE_INVOICE_ = 3,
        DATE_TRANSFER_35 = 35,
        DATE_PAID_432 = 432,
    }
}
