/*
 * Request to report one payment order, named by PaymentOrderId, together with its payment
 * transactions on top of the inherited request ids.
 */
using Velvetro.Framework.Enums;
using Velvetro.Framework.Validation;
using Velvetro.Reporter.Shared.Chronos.Payments;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter
{
    public class PaymentOrderReportRequestMessage : ReportRequestMessage
    {
        [IsPositive]
        public Guid PaymentOrderId { get; set; }

        /// <summary>
        /// Starts as an empty list, so readers get no entries rather than null unless a caller
        /// assigns null.
        /// </summary>
        public IList<PaymentTransactionInfo> Transactions { get; set; } = new List<PaymentTransactionInfo>();
    }
}
