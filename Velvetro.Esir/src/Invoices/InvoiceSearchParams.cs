/*
 * A plain holder of invoice search filters, each optional, passed to
 * IEsirInvoiceRepository.GetAllAsync; it has no validation or change notification.
 */
using Velvetro.Esir.Enums;

namespace Velvetro.Esir.Invoices;

public class InvoiceSearchParams
{
    public Guid? BusinessUnitId { get; set; }
    public Guid? CashierId { get; set; }
    public DateTime? From { get; set; }
    public DateTime? To { get; set; }
    public PredefinedEsirInvoiceType? InvoiceType { get; set; }
    public PredefinedTransactionType? TransactionType { get; set; }
    public string SearchCriteria { get; set; }
}
