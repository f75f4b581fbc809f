/*
 * Declares one call that finishes a quote, taking an invoice and its item list as separate
 * arguments.
 */
using Velvetro.Esir.Invoices;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Services;

public interface IQuoteFinishingService
{
    /// <summary>
    /// Enqueues updates for the database for the quote's finalization process
    /// </summary>
    Task FinishAsync(Invoice invoice, IList<InvoiceItem> items, CancellationToken cancellationToken);
}
