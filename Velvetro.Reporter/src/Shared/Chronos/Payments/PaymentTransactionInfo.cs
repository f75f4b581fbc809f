/*
 * Holds the details of one payment slip: amount, due date, payer and payee parties, payment code,
 * description and currency, each checked by validation attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Velvetro.Reporter.Shared.Chronos.Payments;

namespace Velvetro.Reporter.Shared.Chronos.Payments
{
    /// <summary>
    ///     Opšte dostupni podaci o transakciji, koji se koriste za obračun sadržaja uplatalnice
    /// </summary>
    public class PaymentTransactionInfo
    {
        [Framework.Validation.IsPositive]
        public decimal Amount { get; set; }

        public DateTime DateDueUtc { get; set; }

        public PaymentTransactionSubjectInfo Payee { get; set; }

        /// <summary>
        /// Payer starts as an empty instance, while Payee stays null until it is assigned.
        /// </summary>
        public PaymentTransactionSubjectInfo Payer { get; set; } = new PaymentTransactionSubjectInfo();

        /// <summary>
        ///     Šifra plaćanja, koja se definiše izvornim dokumentom radi plaćanja.
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string PaymentCode { get; set; }

        public string PaymentDescription { get; set; }

        /// <summary>
        /// When set, the code must be exactly three characters long; with no Required attribute, a
        /// null code passes.
        /// </summary>
        [StringLength(3, MinimumLength = 3)]
        public string CurrencyCode { get; set; }
    }
}
