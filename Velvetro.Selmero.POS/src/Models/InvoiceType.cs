/*
 * A combo entry for an invoice type: the enum value and its localized text.
 */
using Velvetro.Esir.Enums;

namespace Velvetro.Selmero.POS.Models;

public class InvoiceType
{
    public PredefinedEsirInvoiceType Id { get; set; }

    public string Text { get; set; }
}
