/*
 * Holds the identifiers and timestamps from submitting a Document to the tax authority. It is a
 * plain bindable object, not a partitioned entity, so Clone and Equals cover exactly its eight
 * properties and no base fields. Document owns one instance, copies it in its own Clone and
 * compares it in its own Equals.
 */
using System;

namespace Velvetro.Mercury.Documents
{
    public class DocumentIntegrationInfo : Framework.Domain.BindableBase<DocumentIntegrationInfo>
    {
        private string cirInvoiceId;
        /// <summary>
        /// Nullable, so it stays null until a signature download is recorded.
        /// </summary>
        private DateTime? dateSignatureDownloaded;
        /// <summary>
        /// Not nullable, so an upload date that was never set reads as DateTime.MinValue.
        /// </summary>
        private DateTime dateUploaded;
        private long individualVatId;
        /// <summary>
        /// This and the other int identifiers default to 0 until set.
        /// </summary>
        private int invoiceId;
        private int purchaseInvoiceId;
        private int salesInvoiceId;
        private string stornoNumber;

        public DateTime DateUploaded
        {
            get => dateUploaded;
            set
            {
                if (dateUploaded == value) return;
                dateUploaded = value;
                OnPropertyChanged(nameof(DateUploaded));
            }
        }

        public int InvoiceId
        {
            get => invoiceId;
            set
            {
                if (invoiceId == value) return;
                invoiceId = value;
                OnPropertyChanged(nameof(InvoiceId));
            }
        }

        public int PurchaseInvoiceId
        {
            get => purchaseInvoiceId;
            set
            {
                if (purchaseInvoiceId == value) return;
                purchaseInvoiceId = value;
                OnPropertyChanged(nameof(PurchaseInvoiceId));
            }
        }

        public int SalesInvoiceId
        {
            get => salesInvoiceId;
            set
            {
                if (salesInvoiceId == value) return;
                salesInvoiceId = value;
                OnPropertyChanged(nameof(SalesInvoiceId));
            }
        }

        public long IndividualVatId
        {
            get => individualVatId;
            set
            {
                if (individualVatId == value) return;
                individualVatId = value;
                OnPropertyChanged(nameof(IndividualVatId));
            }
        }

        public string CirInvoiceId
        {
            get => cirInvoiceId;
            set
            {
                if (cirInvoiceId == value) return;
                cirInvoiceId = value;
                OnPropertyChanged(nameof(CirInvoiceId));
            }
        }

        public DateTime? DateSignatureDownloaded
        {
            get => dateSignatureDownloaded;
            set
            {
                if (dateSignatureDownloaded == value) return;
                dateSignatureDownloaded = value;
                OnPropertyChanged(nameof(DateSignatureDownloaded));
            }
        }

        /// <summary>
        /// Null and "" are different values here, both for change notification and for Equals.
        /// </summary>
        public string StornoNumber
        {
	        get => stornoNumber;
	        set
	        {
		        if (stornoNumber == value) return;
		        stornoNumber = value;
		        OnPropertyChanged(nameof(StornoNumber));
	        }
        }

        public override object Clone()
        {
            // Every property is copied onto a fresh instance. The strings are immutable and the
            // rest are value types, so the copy is fully independent.
            return new DocumentIntegrationInfo
            {
                CirInvoiceId = CirInvoiceId,
                DateUploaded = DateUploaded,
                DateSignatureDownloaded = DateSignatureDownloaded,
                InvoiceId = InvoiceId,
                PurchaseInvoiceId = PurchaseInvoiceId,
                SalesInvoiceId = SalesInvoiceId,
                IndividualVatId = IndividualVatId,
                StornoNumber = StornoNumber
            };
        }

        public override bool Equals(DocumentIntegrationInfo other)
        {
            // Compares all eight properties with no base comparison, so any two instances holding
            // the same values are equal.
            return other != null &&
                   CirInvoiceId == other.CirInvoiceId &&
                   DateUploaded == other.DateUploaded &&
                   DateSignatureDownloaded == other.DateSignatureDownloaded &&
                   InvoiceId == other.InvoiceId &&
                   PurchaseInvoiceId == other.PurchaseInvoiceId &&
                   SalesInvoiceId == other.SalesInvoiceId &&
                   IndividualVatId == other.IndividualVatId &&
                   StornoNumber == other.StornoNumber;
        }
    }
}
