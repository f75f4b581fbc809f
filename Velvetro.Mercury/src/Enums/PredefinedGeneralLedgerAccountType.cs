/*
 * Declares an int enum whose only member, UNDEFINED, is zero and also the type's default.
 */
namespace Velvetro.Mercury.Enums
{
    public enum PredefinedGeneralLedgerAccountType
    {
        UNDEFINED = 0,
    }
}
