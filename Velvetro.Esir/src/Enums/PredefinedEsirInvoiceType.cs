/*
 * Invoice kinds. UNDEFINED is -1, so an unset field, which holds 0, reads as NORMAL.
 */
namespace Velvetro.Esir.Enums;

/// <summary>
///     Invoice type (0 normal, 1 proforma, 2 copy, 3 training)
/// </summary>
public enum PredefinedEsirInvoiceType
{
    UNDEFINED = -1,
    NORMAL = 0,
    PROFORMA = 1,
    COPY = 2,
    TRAINING = 3,
    ADVANCE = 4
}
