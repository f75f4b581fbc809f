/*
 * A combo entry for a buyer cost-centre option: the enum value and its localized text.
 */
using Velvetro.Esir.Enums;

namespace Velvetro.Selmero.POS.Models;

public class CustomerOptionType
{
    public PredefinedInvoiceCustomerOptionType Id { get; set; }

    public string Text { get; set; }
}
