/*
 * A combo entry for a transaction type: the enum value and its localized text.
 */
using Velvetro.Esir.Enums;

namespace Velvetro.Selmero.POS.Models;

public class TransactionType
{
    public PredefinedTransactionType Id { get; set; }

    public string Text { get; set; }
}
