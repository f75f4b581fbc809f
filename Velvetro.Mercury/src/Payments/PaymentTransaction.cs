/*
 * Models one money movement inside a payment order: an amount, currency, payment code,
 * description, a required payer and an optional payee. Setters skip equal values and raise
 * OnPropertyChanged otherwise. Clone copies both subjects through their own Clone, and Equals
 * compares them by value.
 */
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Validation;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Mercury.Payments
{
    public class PaymentTransaction : PartitionedEntity<PaymentTransaction>
    {
        private decimal amount;
        private PaymentTransactionSubject payer = null;
        /// <summary>
        /// A null payee is allowed; ToReportDataSet writes such a transaction only when called with
        /// withPayee false.
        /// </summary>
        private PaymentTransactionSubject payee;
        private PredefinedPaymentCode code;
        private string description;
        private PredefinedCurrencyType currency;

        /// <summary>
        /// Amount has no sign or range attribute; zero amounts are accepted here but skipped by
        /// ToReportDataSet.
        /// </summary>
        public decimal Amount
        {
            get => amount;
            set
            {
                if (amount == value)
                    return;
                amount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }

        public PredefinedCurrencyType Currency
        {
            get => currency;
            set
            {
                if (currency == value) return;
                currency = value;
                OnPropertyChanged(nameof(Currency));   
            }
        }


       public  PaymentTransactionSubject Payee
        {
            get => payee;
            set
            {
                if (payee == value)
                    return;
                payee = value;
                OnPropertyChanged(nameof(Payee));
            }
        }
        /// <summary>
        /// Required makes validation fail when no payer is set, which is the same condition under
        /// which Clone and Equals throw.
        /// </summary>
        [Required]
        public PaymentTransactionSubject Payer
        {
            get => payer;
            set
            {
                if (payer == value)
                    return;
                payer = value;
                OnPropertyChanged(nameof(Payer));
            }
        }

        [IsPositive]
        public PredefinedPaymentCode Code
        {
            get => code;
            set
            {
                if (code == value)
                    return;
                code = value;
                OnPropertyChanged(nameof(Code));
            }
        }

        public string Description
        {
            get => description;
            set
            {
                if (description == value)
                    return;
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        /// <summary>
        /// Payee is cloned only when present, while Payer is cloned unconditionally, so cloning a
        /// transaction with no payer throws NullReferenceException.
        /// </summary>
        public override object Clone()
        {
            return new PaymentTransaction
            {
                Amount = Amount,
                Currency = Currency,
                Payee = (PaymentTransactionSubject)Payee?.Clone(),
                Payer = (PaymentTransactionSubject)Payer.Clone(),
                Code = Code,
                Description = Description
            }.Apply(this);
        }

        /// <summary>
        /// Payee equality handles null on both sides: two null payees match, and a single null does
        /// not. Payer.Equals is called on this side's payer, so this payer must be set. A null
        /// payer on the other side simply compares unequal.
        /// </summary>
        public override bool Equals(PaymentTransaction other)
        {
            return other != null &&
                   BaseEqual(other) &&
                   Amount == other.Amount &&
                   Currency == other.Currency &&
                   Code == other.Code &&
                   Description == other.Description &&
                   (Payee == null ? other.Payee == null : Payee.Equals(other.Payee)) &&
                   Payer.Equals(other.Payer);
        }
    }
}
