/*
 * The filter of an invoice report that the cloud prints or offers for download; unset filters
 * are null.
 */
using Velvetro.Esir.Enums;

namespace Velvetro.Selmero.POS.Data;

public class EsirReportRequest
{
    public Guid BusinessUnitId { get; set; }

    public Guid? CashierId { get; set; }

    public DateTime? DateFrom { get; set; }

    public DateTime? DateTo { get; set; }

    public PredefinedEsirInvoiceType? InvoiceType { get; set; }

    public PredefinedTransactionType? TransactionType { get; set; }

    public string SearchCriteria { get; set; }

    public bool OnlyWithDiscounts { get; set; }
}
