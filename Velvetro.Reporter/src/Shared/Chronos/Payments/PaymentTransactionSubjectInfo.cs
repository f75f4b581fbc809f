/*
 * Describes one party of a payment slip: account, city, name, payment model and reference number,
 * each checked by validation attributes.
 */
using System.ComponentModel.DataAnnotations;
using Velvetro.Framework.Validation;

namespace Velvetro.Reporter.Shared.Chronos.Payments
{
    /// <summary>
    ///     Payment transaction party
    /// </summary>
    public class PaymentTransactionSubjectInfo
    {
        [IsValidBankAccount(false)]
        [Required]
        public string BankAccountNumber { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string City { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string Name { get; set; }

        /// <summary>
        /// The whole value must match, so "97" passes while "7" or "097" fail; Required rejects
        /// null and empty values, which the pattern alone accepts.
        /// </summary>
        [RegularExpression("[0-9]{2}", ErrorMessage = @"Neispravan broj modela")]
        [Required(AllowEmptyStrings = false)]
        public string PaymentModel { get; set; }

        [Required(AllowEmptyStrings = false)]
        public string VariableSymbol { get; set; }
    }
}
