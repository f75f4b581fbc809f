/*
 * Extends the ledger account with credit and debit totals. They are stored as decimal, so base-10
 * currency amounts stay exact, and each raises a change notification only when its value differs.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using Newtonsoft.Json;
using Velvetro.Atlas.Enums;
using Velvetro.Framework.Domain.Partitions;

namespace Velvetro.Mercury.Accounting
{
    public class GeneralLedgerAccountState : GeneralLedgerAccount
    {
        public decimal TotalCredit
        {
            get => totalCredit;
            set
            {
                // Decimal == compares numerically, so 1.0 and 1.00 count as equal, and setting one
                // over the other raises nothing.
                if (totalCredit == value)
                    return;
                totalCredit = value;
                OnPropertyChanged(nameof(TotalCredit));
            }
        }

        public decimal TotalDebit
        {
            get => totalDebit;
            set
            {
                if (totalDebit == value)
                    return;
                totalDebit = value;
                OnPropertyChanged(nameof(TotalDebit));
            }
        }

        private decimal totalCredit;
        private decimal totalDebit;

        public GeneralLedgerAccountState()
        {

        }
    }

}
