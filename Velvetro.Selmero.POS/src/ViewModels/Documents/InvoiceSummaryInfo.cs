/*
 * Holds bindable invoice totals for the UI: item count, amounts, discount, paid totals per payment
 * type, and tax and taxable amounts per rate, plus preformatted tax/base strings. Every setter
 * compares the new value with the stored one and raises OnPropertyChanged only when it differs.
 * Nothing here keeps the totals consistent with each other, and the string properties do not
 * follow later changes to the numbers.
 */
namespace Velvetro.Selmero.POS.ViewModels.Documents;

public class InvoiceSummaryInfo : BindableObject
{
    private int itemsCount;
    private decimal totalAmount;
    /// <summary>
    /// These are the taxable amounts per rate bucket, summed from the item totals whose labels
    /// match that bucket's tax id.
    /// </summary>
    private decimal totalAmountVat0;

    private decimal totalAmountVat10;

    private decimal totalAmountVat20;
    private decimal totalDiscount;
    private decimal totalPaid;
    private decimal totalPaidCard;
    private decimal totalPaidCash;

    /// <summary>
    /// Only three payment types have their own total, so card plus cash plus cheque can be less
    /// than totalPaid.
    /// </summary>
    private decimal totalPaidCheque;
    /// <summary>
    /// These are the tax amounts per rate, taken from the invoice's tax items rather than derived
    /// from the taxable amounts.
    /// </summary>
    private decimal totalVat0;
    private decimal totalVat10;
    private decimal totalVat20;
    /// <summary>
    /// Display strings in the form "tax / base", assigned separately from the decimal fields.
    /// </summary>
    private string vat0Info;
    private string vat10Info;
    private string vat20Info;


    public int ItemsCount
    {
        get => itemsCount;
        set
        {
            // Returning early on an equal value avoids a redundant change notification to bound
            // views.
            if (itemsCount == value)
                return;

            itemsCount = value;
            OnPropertyChanged(nameof(ItemsCount));
        }
    }

    /// <summary>
    /// Create rounds this value to two decimals; the setter itself does no rounding.
    /// </summary>
    public decimal TotalPaid
    {
        get => totalPaid;
        set
        {
            if (totalPaid == value)
                return;

            totalPaid = value;
            OnPropertyChanged(nameof(TotalPaid));
        }
    }

    /// <summary>
    /// Create sets this to the unrounded sum of the items' TotalAmount.
    /// </summary>
    public decimal TotalAmount
    {
        get => totalAmount;
        set
        {
            if (totalAmount == value)
                return;

            totalAmount = value;
            OnPropertyChanged(nameof(TotalAmount));
        }
    }

    public decimal TotalVat0
    {
        get => totalVat0;
        set
        {
            if (totalVat0 == value)
                return;

            totalVat0 = value;
            OnPropertyChanged(nameof(TotalVat0));
        }
    }

    public decimal TotalVat10
    {
        get => totalVat10;
        set
        {
            if (totalVat10 == value)
                return;

            totalVat10 = value;
            OnPropertyChanged(nameof(TotalVat10));
        }
    }

    public decimal TotalVat20
    {
        get => totalVat20;
        set
        {
            if (totalVat20 == value)
                return;

            totalVat20 = value;
            OnPropertyChanged(nameof(TotalVat20));
        }
    }

    /// <summary>
    /// Create sets this to the sum of UnitDiscount times Quantity over all items, rounded to two
    /// decimals.
    /// </summary>
    public decimal TotalDiscount
    {
        get => totalDiscount;
        set
        {
            if (totalDiscount == value)
                return;

            totalDiscount = value;
            OnPropertyChanged(nameof(TotalDiscount));
        }
    }

    public decimal TotalPaidCash
    {
        get => totalPaidCash;
        set
        {
            if (totalPaidCash == value)
                return;

            totalPaidCash = value;
            OnPropertyChanged(nameof(TotalPaidCash));
        }
    }

    public decimal TotalPaidCheque
    {
        get => totalPaidCheque;
        set
        {
            if (totalPaidCheque == value)
                return;

            totalPaidCheque = value;
            OnPropertyChanged(nameof(TotalPaidCheque));
        }
    }

    public decimal TotalPaidCard
    {
        get => totalPaidCard;
        set
        {
            if (totalPaidCard == value)
                return;

            totalPaidCard = value;
            OnPropertyChanged(nameof(TotalPaidCard));
        }
    }

    public decimal TotalAmountVat0
    {
        get => totalAmountVat0;
        set
        {
            if (totalAmountVat0 == value)
                return;

            totalAmountVat0 = value;
            OnPropertyChanged(nameof(TotalAmountVat0));
        }
    }

    public decimal TotalAmountVat10
    {
        get => totalAmountVat10;
        set
        {
            if (totalAmountVat10 == value)
                return;

            totalAmountVat10 = value;
            OnPropertyChanged(nameof(TotalAmountVat10));
        }
    }

    public decimal TotalAmountVat20
    {
        get => totalAmountVat20;
        set
        {
            if (totalAmountVat20 == value)
                return;

            totalAmountVat20 = value;
            OnPropertyChanged(nameof(TotalAmountVat20));
        }
    }

    public string Vat0Info
    {
        get => vat0Info;
        set
        {
            // String == compares by value, so an identical formatted string, or null replacing
            // null, raises no notification.
            if (vat0Info == value)
                return;

            vat0Info = value;
            OnPropertyChanged(nameof(Vat0Info));
        }
    }

    public string Vat10Info
    {
        get => vat10Info;
        set
        {
            if (vat10Info == value)
                return;

            vat10Info = value;
            OnPropertyChanged(nameof(Vat10Info));
        }
    }

    public string Vat20Info
    {
        get => vat20Info;
        set
        {
            if (vat20Info == value)
                return;

            vat20Info = value;
            OnPropertyChanged(nameof(Vat20Info));
        }
    }
}
