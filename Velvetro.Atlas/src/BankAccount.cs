/*
 * One bank account of a company or person: its number, whether it is domestic and its status.
 * Companies store their accounts as JSON text, and Clone copies all three values.
 */
using Velvetro.Atlas.Enums;

namespace Velvetro.Atlas;

public class BankAccount : ICloneable
{
    public string Number { get; set; }

    public bool IsDomesticAccount { get; set; }

    public PredefinedBankAccountStatus Status { get; set; }

    public object Clone()
    {
        return new BankAccount
        {
            Number = Number,
            IsDomesticAccount = IsDomesticAccount,
            Status = Status
        };
    }
}
