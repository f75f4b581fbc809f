/*
 * One payment line of an invoice: an amount with its payment type, both sent under fixed JSON
 * names. Clone and Equals work on exactly these two values.
 */
using Newtonsoft.Json;

using Velvetro.Framework.Domain;
using Velvetro.Esir.Enums;

namespace Velvetro.Esir.Invoices;

public class InvoicePayment : BindableBase<InvoicePayment>
{
    private decimal amount;
    /// <summary>
    ///     Payment amount. Note: for payment type other use zero (0)
    /// </summary>
    [JsonProperty("amount")]
    public decimal Amount
    {
        get => amount;
        set => SetProperty(ref amount, value);
    }

    /// <summary>
    /// An unset field holds 0, which is OTHER, so a new payment counts as type Other until it is
    /// set.
    /// </summary>
    private PredefinedEsirPaymentType paymentType;

    /// <summary>
    ///     0 Other, 1 Cash, 2 Card, 3 Check, 4 WireTransfer, 5
    ///     Voucher, 6 MobileMoney
    /// </summary>
    [JsonProperty("paymentType")]
    public PredefinedEsirPaymentType PaymentType
    {
        get => paymentType;
        set => SetProperty(ref paymentType, value);
    }


    public override object Clone()
    {
        return new InvoicePayment
               {
                   Amount = Amount,
                   PaymentType = PaymentType
               };
    }

    /// <summary>
    /// Decimal equality ignores scale, so amounts of 10.0 and 10.00 match.
    /// </summary>
    public override bool Equals(InvoicePayment other)
    {
        return other != null && Amount == other.Amount && PaymentType == other.PaymentType;
    }
}
