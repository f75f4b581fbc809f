/*
 * Declares an int enum whose explicit values equal the digits ending each member name; for
 * example, CREDIT_NOTE_381 is 381.
 */
namespace Velvetro.Mercury.Enums
{
    public enum PredefinedInvoiceType
    {
        UNDEFINED = 0,
        INVOICE_380 = 380,
        CREDIT_NOTE_381 = 381,
        DEBIT_NOTE_383 = 383,
        ADVANCE_INVOICE_386 = 386,
    }
}
