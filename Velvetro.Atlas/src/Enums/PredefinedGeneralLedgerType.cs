/*
 * Ledger types used to filter account masters; a new master defaults to REGULAR.
 */
namespace Velvetro.Atlas.Enums;

public enum PredefinedGeneralLedgerType
{
    UNDEFINED = 0,
    REGULAR = 1,
    BUDGET = 2
}
