/*
 * Splits an advance payment into four decimal amounts by VAT treatment: none, zero rate, regular
 * and reduced. Clone copies the four amounts. Equals compares them with no BaseEqual step, so two
 * instances match on amounts alone.
 */
using Velvetro.Framework.Domain;

namespace Velvetro.Esir.Invoices;

public class InvoiceAdvancePayment : BindableBase<InvoiceAdvancePayment>
{
    /// <summary>
    /// All four amounts start at zero, so a new instance equals any other unset instance. No field
    /// is checked for sign or range.
    /// </summary>
    private decimal zeroVatAmount;
    /// <summary>
    ///     Amount taxed with 0% VAT
    /// </summary>
    public decimal ZeroVatAmount
    {
        get => zeroVatAmount;
        set => SetProperty(ref zeroVatAmount, value);
    }

    private decimal noVatAmount;
    /// <summary>
    ///     Amount not taxed with VAT
    /// </summary>
    public decimal NoVatAmount
    {
        get => noVatAmount;
        set => SetProperty(ref noVatAmount, value);
    }

    private decimal regularVatAmount;
    /// <summary>
    ///     Amount taxed with regular VAT rate
    /// </summary>
    public decimal RegularVatAmount
    {
        get => regularVatAmount;
        set => SetProperty(ref regularVatAmount, value);
    }

    private decimal reducedVatAmount;
    /// <summary>
    ///     Amount taxed with reduced VAT rate (10% in Serbia)
    /// </summary>
    public decimal ReducedVatAmount
    {
        get => reducedVatAmount;
        set => SetProperty(ref reducedVatAmount, value);
    }


    public override object Clone()
    {
        return new InvoiceAdvancePayment
               {
                   NoVatAmount = NoVatAmount, ReducedVatAmount = ReducedVatAmount,
                   RegularVatAmount = RegularVatAmount, ZeroVatAmount = ZeroVatAmount
               };
    }

    /// <summary>
    /// Compares by value with decimal scale ignored, so 100.0 regular and 100.00 regular match.
    /// Amounts placed in different buckets, such as 100 regular against 100 reduced, do not match.
    /// </summary>
    public override bool Equals(InvoiceAdvancePayment other)
    {
        return other != null && NoVatAmount == other.NoVatAmount && ReducedVatAmount == other.ReducedVatAmount &&
               RegularVatAmount == other.RegularVatAmount && ZeroVatAmount == other.ZeroVatAmount;
    }
}
