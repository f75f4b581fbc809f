/*
 * Refund modes passed to IInvoiceCreationService.RefundInvoiceAsync. Apart from UNDEFINED at zero,
 * they differ in whether the original receipt carries a buyer's VAT ID and whether the refund
 * changes the receipt's value.
 */
namespace Velvetro.Selmero.POS.Enums;

/// <summary>
/// Refund types supported by Tax Administration (FURS)
/// </summary>
public enum PredefinedRefundingType
{
    /// <summary>
    /// Zero default, which is what an unset refund type holds; it matches none of the three modes
    /// described below.
    /// </summary>
    UNDEFINED = 0,
    /// <summary>
    /// original receipt is being refunded without a buyer’s VAT ID (a VAT refund can be requested by the buyer with an original receipt by contacting the Tax Administration)
    /// </summary>
    NO_BUYER_ID = 1,
    /// <summary>
    /// original receipt with a buyer’s VAT ID is being refunded, however, no change is made to the value of the original receipt (cash payment is mandatorily recorded for the original receipt, paid receipt without issuing a refund receipt)
    /// </summary>
    WITH_BUYER_ID_NO_PAYMENT = 2,
    /// <summary>
    /// original receipt with a buyer’s VAT ID is being refunded with a change to the receipt’s value (necessary price list amendment, refund, compensation, due refund/limit overdrawn). The receipt is paid back to or charged to the customer.
    /// </summary>
    WITH_BUYER_ID_AND_PAYMENT = 3,
}
