/*
 * Header of one receipt of a business unit, kept per tenant partition. An invoice without an
 * InvoiceResponseId is a draft; once the fiscal processor has signed it, it carries the response
 * id and the fiscal number (PfrNumber). Payments have no key of their own, so PaymentsJson is the
 * stored form of the Payments collection, as TaxItemsJson is for InvoiceResponse.TaxItems.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;

using Newtonsoft.Json;

using Velvetro.Esir.Enums;
using Velvetro.Framework.Documents;
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Enums;

namespace Velvetro.Esir.Invoices;

/// <summary>
/// Every property stores through SetProperty into its own backing field. CopyTo and Equals each
/// list the properties by hand, so a new property must be added to both, or clones will lose it and
/// Equals will ignore it.
/// </summary>
public class Invoice : PartitionedEntity<Invoice>, IDocumentDescribable
{
    private Guid businessUnitId;
    public Guid BusinessUnitId { get => businessUnitId; set => SetProperty(ref businessUnitId, value); }

    private string cashier;
    public string Cashier { get => cashier; set => SetProperty(ref cashier, value); }

    private Guid cashierId;
    public Guid CashierId { get => cashierId; set => SetProperty(ref cashierId, value); }

    private PredefinedEsirInvoiceType esirInvoiceType;
    public PredefinedEsirInvoiceType EsirInvoiceType { get => esirInvoiceType; set => SetProperty(ref esirInvoiceType, value); }

    private PredefinedTransactionType transactionType;
    public PredefinedTransactionType TransactionType { get => transactionType; set => SetProperty(ref transactionType, value); }

    private string buyerId;
    public string BuyerId { get => buyerId; set => SetProperty(ref buyerId, value); }

    private string buyerCostCenterId;
    public string BuyerCostCenterId { get => buyerCostCenterId; set => SetProperty(ref buyerCostCenterId, value); }

    private string referentDocumentNumber;
    public string ReferentDocumentNumber { get => referentDocumentNumber; set => SetProperty(ref referentDocumentNumber, value); }

    private DateTime? referentDocumentDT;
    public DateTime? ReferentDocumentDT { get => referentDocumentDT; set => SetProperty(ref referentDocumentDT, value); }

    /// <summary>
    ///     Fiscal number of the refund issued for this invoice.
    /// </summary>
    private string refundingDocumentNumber;
    public string RefundingDocumentNumber { get => refundingDocumentNumber; set => SetProperty(ref refundingDocumentNumber, value); }

    /// <summary>
    ///     Invoice that took this advance invoice over.
    /// </summary>
    private Guid? referringInvoiceId;
    public Guid? ReferringInvoiceId { get => referringInvoiceId; set => SetProperty(ref referringInvoiceId, value); }

    private string pfrNumber;
    public string PfrNumber { get => pfrNumber; set => SetProperty(ref pfrNumber, value); }

    private Guid? invoiceResponseId;
    public Guid? InvoiceResponseId { get => invoiceResponseId; set => SetProperty(ref invoiceResponseId, value); }

    /// <summary>
    /// Together with EsirInvoiceType this is unique in the Invoices table through
    /// IX_Invoices_DocumentId_EsirInvoiceType, so two rows may share a DocumentId only if their
    /// types differ.
    /// </summary>
    private Guid? documentId;
    public Guid? DocumentId { get => documentId; set => SetProperty(ref documentId, value); }

    private DateTime? dateAndTimeOfIssue;
    public DateTime? DateAndTimeOfIssue { get => dateAndTimeOfIssue; set => SetProperty(ref dateAndTimeOfIssue, value); }

    /// <summary>
    /// This is not mapped to a column; PaymentsJson below is what the database reads and writes.
    /// Setting Payments replaces the collection instance rather than filling the old one.
    /// </summary>
    private ObservableCollection<InvoicePayment> payments = new ObservableCollection<InvoicePayment>();
    [NotMapped]
    public ObservableCollection<InvoicePayment> Payments { get => payments; set => SetProperty(ref payments, value); }

    /// <summary>
    ///     Internal storage for complex property
    /// </summary>
    [JsonIgnore]
    public string PaymentsJson
    {
        // The value is serialized afresh from the current Payments on every read, so what gets
        // saved is whatever the collection holds at that moment.
        get => JsonConvert.SerializeObject(Payments);
        set
        {
            // A null column value and the JSON literal null both end as an empty collection, so
            // Payments is not left null after loading.
            Payments = value != null
                           ? JsonConvert.DeserializeObject<ObservableCollection<InvoicePayment>>(value) ?? new ObservableCollection<InvoicePayment>()
                           : new ObservableCollection<InvoicePayment>();
            // PaymentsJson is passed to OnPropertyChanged only after Payments has been replaced,
            // so the notification comes once the new collection is in place.
            OnPropertyChanged(nameof(PaymentsJson));
        }
    }

    /// <summary>
    /// This starts as an empty instance, not null. The Init migration stores its four amounts as
    /// nullable AdvancePaymentInfo_ columns on the Invoices row rather than in a table of their
    /// own.
    /// </summary>
    private InvoiceAdvancePayment advancePaymentInfo = new InvoiceAdvancePayment();
    public InvoiceAdvancePayment AdvancePaymentInfo { get => advancePaymentInfo; set => SetProperty(ref advancePaymentInfo, value); }

    private decimal changeAmount;
    public decimal ChangeAmount { get => changeAmount; set => SetProperty(ref changeAmount, value); }

    /// <summary>
    ///     Payload sent to the fiscal processor.
    /// </summary>
    private string request;
    public string Request { get => request; set => SetProperty(ref request, value); }

    private string tags;
    public string Tags { get => tags; set => SetProperty(ref tags, value); }

    /// <summary>
    /// TypeId is the sale type chosen by EsirInvoiceType plus TransactionType's numeric value. For
    /// example, an ADVANCE invoice whose TransactionType is 0 gets ESIR_ADVANCE_SALE, and with 1 it
    /// gets the member after it. Any type not listed falls back to ESIR_INVOICE_SALE. Month is cast
    /// to byte, which holds 1 to 12, and DateUtc receives DateAndTimeOfIssue as it is, with no
    /// conversion here.
    /// </summary>
    public DocumentDescription ToDocumentDescription()
    {
        // DateAndTimeOfIssue must be set. Each invoice type has a sale document type, and its
        // refund is the next value.
        return new DocumentDescription
        {
            DocumentId = DocumentId,
            BusinessUnitId = BusinessUnitId,
            DocumentNumber = PfrNumber,
            Month = (byte)DateAndTimeOfIssue.Value.Month,
            Year = DateAndTimeOfIssue.Value.Year,
            DateUtc = DateAndTimeOfIssue.Value,
            Tags = Tags,
            TypeId = EsirInvoiceType switch
            {
                PredefinedEsirInvoiceType.PROFORMA => PredefinedDocumentType.ESIR_QUOTE_SALE,
                PredefinedEsirInvoiceType.COPY => PredefinedDocumentType.ESIR_COPY_SALE,
                PredefinedEsirInvoiceType.TRAINING => PredefinedDocumentType.ESIR_TRAINING_SALE,
                PredefinedEsirInvoiceType.ADVANCE => PredefinedDocumentType.ESIR_ADVANCE_SALE,
                _ => PredefinedDocumentType.ESIR_INVOICE_SALE
            } + (int)TransactionType
        };
    }

    /// <summary>
    /// A fresh Invoice is filled through CopyTo, so it gets the same new payment and advance
    /// payment instances as InvoiceInfo.Create produces.
    /// </summary>
    public override object Clone()
    {
        return CopyTo(new Invoice());
    }

    /// <summary>
    /// Copies every property, with new payment and advance payment instances, onto target.
    /// </summary>
    internal Invoice CopyTo(Invoice target)
    {
        // A null AdvancePaymentInfo is copied as null, replacing the empty instance that a new
        // target starts with.
        target.AdvancePaymentInfo = (InvoiceAdvancePayment)AdvancePaymentInfo?.Clone();
        target.BusinessUnitId = BusinessUnitId;
        target.BuyerCostCenterId = BuyerCostCenterId;
        target.BuyerId = BuyerId;
        target.Cashier = Cashier;
        target.CashierId = CashierId;
        target.ChangeAmount = ChangeAmount;
        target.DateAndTimeOfIssue = DateAndTimeOfIssue;
        target.DocumentId = DocumentId;
        target.EsirInvoiceType = EsirInvoiceType;
        target.InvoiceResponseId = InvoiceResponseId;
        // The target gets its own collection built from Payments.Clone(), so adding or removing
        // payments on the copy does not change this invoice's collection.
        target.Payments = new ObservableCollection<InvoicePayment>(Payments.Clone());
        target.PfrNumber = PfrNumber;
        target.ReferentDocumentDT = ReferentDocumentDT;
        target.ReferentDocumentNumber = ReferentDocumentNumber;
        target.ReferringInvoiceId = ReferringInvoiceId;
        target.RefundingDocumentNumber = RefundingDocumentNumber;
        target.Request = Request;
        target.Tags = Tags;
        target.TransactionType = TransactionType;
        // Id and partition are not assigned above, so they can reach the copy only through this
        // Apply call. It runs after all of this class's properties are set.
        target.Apply(this);
        return target;
    }

    /// <summary>
    /// AdvancePaymentInfo goes through the static object.Equals, so two nulls count as equal.
    /// Payments must match item by item in the same order, using InvoicePayment's own equality.
    /// </summary>
    public override bool Equals(Invoice other)
    {
        // Decimal == ignores scale, so a ChangeAmount of 1.0 equals 1.00. String == is ordinal and
        // case-sensitive, so Tags differing only in case make two invoices unequal.
        return other != null && BaseEqual(other) && Equals(AdvancePaymentInfo, other.AdvancePaymentInfo) &&
               BusinessUnitId == other.BusinessUnitId && BuyerCostCenterId == other.BuyerCostCenterId && BuyerId == other.BuyerId &&
               Cashier == other.Cashier && CashierId == other.CashierId && ChangeAmount == other.ChangeAmount &&
               DateAndTimeOfIssue == other.DateAndTimeOfIssue && DocumentId == other.DocumentId && EsirInvoiceType == other.EsirInvoiceType &&
               InvoiceResponseId == other.InvoiceResponseId && PfrNumber == other.PfrNumber &&
               ReferentDocumentDT == other.ReferentDocumentDT && ReferentDocumentNumber == other.ReferentDocumentNumber &&
               ReferringInvoiceId == other.ReferringInvoiceId && RefundingDocumentNumber == other.RefundingDocumentNumber &&
               Request == other.Request && Tags == other.Tags && TransactionType == other.TransactionType &&
               Payments.SequenceEqual(other.Payments);
    }
}
