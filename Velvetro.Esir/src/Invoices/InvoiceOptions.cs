/*
 * Holds two optional 0/1 flags for a printed invoice's QR code and its text form, sent under fixed
 * JSON names. Clone copies both values and Equals compares them, so two options match only when
 * each flag matches, null included.
 */
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

using Velvetro.Framework.Domain;

namespace Velvetro.Esir.Invoices;

public class InvoiceOptions : BindableBase<InvoiceOptions>
{
    /// <summary>
    /// Range(0, 1) lets validation pass for null, 0 and 1 and fail for 2 to 255. The same holds for
    /// omitTextualRepresentation.
    /// </summary>
    private byte? omitQRCodeGen;
    /// <summary>
    ///     0 - True, Insert QR code,
    /// </summary>
    /// <example>0</example>
    [Range(0, 1)]
    [JsonProperty("omitQRCodeGen")]
    public byte? OmitQRCodeGen
    {
        get => omitQRCodeGen;
        set => SetProperty(ref omitQRCodeGen, value);
    }

    private byte? omitTextualRepresentation;
    /// <summary>
    ///     0 - True, Insert Textual Interpretation
    /// </summary>
    /// <example>0</example>
    [Range(0, 1)]
    [JsonProperty("omitTextualRepresentation")]
    public byte? OmitTextualRepresentation
    {
        get => omitTextualRepresentation;
        set => SetProperty(ref omitTextualRepresentation, value);
    }

    public override object Clone()
    {
        return new InvoiceOptions { OmitQRCodeGen = OmitQRCodeGen, OmitTextualRepresentation = OmitTextualRepresentation };
    }

    public override bool Equals(InvoiceOptions other)
    {
        return other != null && OmitQRCodeGen == other.OmitQRCodeGen && OmitTextualRepresentation == other.OmitTextualRepresentation;
    }
}
