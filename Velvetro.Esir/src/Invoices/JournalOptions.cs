/*
 * Optional extras for a journal entry: a user message plus the advance amount and its tax,
 * serialized under fixed JSON names. Clone copies the three values and Equals compares them.
 */
using Newtonsoft.Json;

using Velvetro.Framework.Domain;

namespace Velvetro.Esir.Invoices;

public class JournalOptions : BindableBase<JournalOptions>
{
    private string message;
    /// <summary>
    ///     Optional message from user
    /// </summary>
    /// <example>Free text</example>
    [JsonProperty("message")]
    public string Message
    {
        get => message;
        set => SetProperty(ref message, value);
    }

    /// <summary>
    /// Nullable, so an absent advance (null) stays distinct from an advance of 0. Equals treats
    /// null and 0 as different, and the same holds for AdvanceTax.
    /// </summary>
    private decimal? advance;
    /// <summary>
    ///     Amount of advance up to the issuing of the invoice
    /// </summary>
    /// <example>1000.00</example>
    [JsonProperty("advance")]
    public decimal? Advance
    {
        get => advance;
        set => SetProperty(ref advance, value);
    }

    private decimal? advanceTax;
    /// <summary>
    ///     Tax amount of advance up to the issuing of the invoice
    /// </summary>
    /// <example>200.00</example>
    [JsonProperty("advanceTax")]
    public decimal? AdvanceTax
    {
        get => advanceTax;
        set => SetProperty(ref advanceTax, value);
    }

    public override object Clone()
    {
        return new JournalOptions { Advance = Advance, AdvanceTax = AdvanceTax, Message = Message };
    }

    public override bool Equals(JournalOptions other)
    {
        // Message compares ordinally, so text that differs only in case or in trailing spaces
        // makes the options unequal.
        return other != null && Advance == other.Advance && AdvanceTax == other.AdvanceTax && Message == other.Message;
    }
}
