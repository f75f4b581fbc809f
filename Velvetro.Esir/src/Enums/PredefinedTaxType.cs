/*
 * VAT treatment codes from 1 to 4, with UNDEFINED at 0 for an unset value.
 */
namespace Velvetro.Esir.Enums;

public enum PredefinedTaxType
{
    UNDEFINED = 0,
    NO_VAT = 1,
    ZERO = 2,
    REDUCED = 3,
    REGULAR = 4
}
