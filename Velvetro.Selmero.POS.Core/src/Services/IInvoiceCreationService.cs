/*
 * Declares invoice operations that run against a passed AppContext. They get or replace the
 * current invoice, add a product to it, and derive a copy, a refund or an advance-payment invoice
 * from an existing one. The current-invoice and add calls return no value, while copy, refund and
 * transform return an InvoiceInfo. The transform call alone takes an Invoice and no AppContext.
 */
using Velvetro.Esir.Invoices;
using Velvetro.Mercury.Products;
using Velvetro.Selmero.POS.Enums;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Services;

public interface IInvoiceCreationService
{
    /// <summary>
    /// Gets current invoice or creates a new one
    /// </summary>
    Task GetOrCreateCurrentInvoiceAsync(AppContext appContext, bool ignoreCache);

    /// <summary>
    /// (Re-)Creates a new invoice
    /// </summary>
    Task NewCurrentInvoiceAsync(AppContext appContext);

    /// <summary>
    /// Copies an existing invoice
    /// </summary>
    Task<InvoiceInfo> CopyInvoiceAsync(InvoiceInfo invoice, AppContext appContext);

    /// <summary>
    /// Refunds an existing invoice
    /// </summary>
    Task<InvoiceInfo> RefundInvoiceAsync(InvoiceInfo invoice, AppContext appContext, PredefinedRefundingType refundType);

    /// <summary>
    /// Transforms an existing invoice into an advance payment invoice
    /// </summary>
    Task<InvoiceInfo> TransformToAdvancePaymentInvoiceAsync(Invoice invoice);

    /// <summary>
    /// Adds product to invoice
    /// </summary>
    Task AddProductAsync(Product product, AppContext appContext);
}
