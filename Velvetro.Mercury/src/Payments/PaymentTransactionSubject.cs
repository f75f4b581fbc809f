/*
 * Identifies one side of a payment transaction by name, city, bank account, payment model and
 * variable symbol. Setters skip equal values and raise OnPropertyChanged otherwise. Clone copies
 * all five fields into a new subject, and Equals compares those five fields by value.
 */
using Velvetro.Framework.Domain;
using Velvetro.Framework.Validation;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Mercury.Payments
{
    public class PaymentTransactionSubject : BindableBase<PaymentTransactionSubject>
    {
        private string bankAccountNumber = null;
        private string city = null;
        private string name = null;
        private string paymentModel;
        private string variableSymbol;

        /// <summary>
        /// IsValidBankAccount is applied with false here, while Partner.DefaultBankAccount uses
        /// true.
        /// </summary>
        [IsValidBankAccount(false)]
        public string BankAccountNumber
        {
            get => bankAccountNumber;
            set
            {
                if (bankAccountNumber == value)
                    return;
                bankAccountNumber = value;
                OnPropertyChanged(nameof(BankAccountNumber));
            }
        }

        [Required]
        public string City
        {
            get => city;
            set
            {
                if (city == value)
                    return;
                city = value;
                OnPropertyChanged(nameof(City));
            }
        }

        [Required]
        public string Name
        {
            get => name;
            set
            {
                if (name == value)
                    return;
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// RegularExpression must match the whole value, so exactly two digits pass: 97 passes,
        /// while 7 and 097 fail. A null or empty value skips this check because the property is not
        /// required.
        /// </summary>
        [RegularExpression("[0-9]{2}", ErrorMessage = "Neispravan broj modela")]
        public string PaymentModel
        {
            get => paymentModel;
            set
            {
                if (paymentModel == value)
                    return;
                paymentModel = value;
                OnPropertyChanged(nameof(PaymentModel));
            }
        }

        public string VariableSymbol
        {
            get => variableSymbol;
            set
            {
                if (variableSymbol == value)
                    return;
                variableSymbol = value;
                OnPropertyChanged(nameof(VariableSymbol));
            }
        }
        /// <summary>
        /// The copy is built from the five properties alone. Its setters raise notifications only
        /// for values that differ from the field defaults, such as non-null strings.
        /// </summary>
        public override object Clone()
        {
            return new PaymentTransactionSubject
            {
                BankAccountNumber = BankAccountNumber,
                City = City,
                Name = Name,
                PaymentModel = PaymentModel,
                VariableSymbol = VariableSymbol
            };
        }

        /// <summary>
        /// Strings compare ordinally, so account numbers that differ only in spacing or case count
        /// as different subjects.
        /// </summary>
        public override bool Equals(PaymentTransactionSubject other)
        {
            return other != null &&
                   BankAccountNumber == other.BankAccountNumber &&
                   City == other.City &&
                   Name == other.Name &&
                   PaymentModel == other.PaymentModel &&
                   VariableSymbol == other.VariableSymbol;
               
        }
    }
}
