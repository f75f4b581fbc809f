/*
 * Fixed status values, with 0 as the undefined default and then 1 to 9 in sequence.
 */
namespace Velvetro.Mercury.Enums
{
    public enum PredefinedCirStatus
    {
        UDNEFINED = 0,
        None = 1,
        ActiveCir = 2,
        InvalidCir = 3,
        CancelledCir = 4,
        PartiallySettled = 5,
        Settled = 6,
        Assigned = 7,
        Proinvoice = 8,
        CIRStatusSyncError = 9
    }
}
