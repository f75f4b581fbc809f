/*
 * Models a ledger entry tied to a source document by type and id, with status, business unit,
 * partner, number, tags, note and a list of ledger transactions. Sanitize collapses the
 * transactions so each account appears once with summed credit and debit, then replaces the list
 * through the setter. Clone copies the fields and wraps the cloned transactions in a new
 * collection before calling Apply with the source. Equals adds an ordered comparison of the
 * transaction lists.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;

using Newtonsoft.Json;
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Extensions;
using Velvetro.Framework.Validation;
using Velvetro.Mercury.Accounting;

namespace Velvetro.Mercury.Accounting
{
    public class GeneralLedgerEntry : PartitionedEntity<GeneralLedgerEntry>
    {
        [IsPositive]
        public PredefinedDocumentStatus Status
        {
            get => status;
            set
            {
                if (status == value)
                    return;
                status = value;
                OnPropertyChanged(nameof(Status));
            }
        }
        [ForeignKey("BusinessUnit")]
        public Guid? BusinessUnitId
        {
            get => businessUnitId;
            set
            {
                if (businessUnitId == value)
                    return;
                businessUnitId = value;
                OnPropertyChanged(nameof(BusinessUnitId));
            }
        }

        [ForeignKey("Partner")]
        public Guid? PartnerId
        {
            get => partnerId;
            set
            {
                if (partnerId == value)
                    return;
                partnerId = value;
                OnPropertyChanged(nameof(PartnerId));
            }
        }

        [IsPositive]
        public PredefinedDocumentType DocumentType
        {
            get => documentType;
            set
            {
                if (documentType == value)
                    return;
                documentType = value;
                OnPropertyChanged(nameof(DocumentType));
            }
        }

        [IsPositive]
        public Guid DocumentId
        {
            get => documentId;
            set
            {
                if (documentId == value)
                    return;
                documentId = value;
                OnPropertyChanged(nameof(DocumentId));
            }
        }

        public ObservableCollection<GeneralLedgerTransaction> Transactions
        {
            get => transactions;
            set
            {
                // Unlike the other setters, this one has no equality check, so even reassigning
                // the same instance raises the notification. Handlers attached to the old
                // collection's change events do not follow the new one.
                transactions = value;
                OnPropertyChanged(nameof(Transactions));
            }
        }

        public string Tags
        {
            get => tags;
            set
            {
                if (tags == value)
                    return;
                tags = value;
                OnPropertyChanged(nameof(Tags));
            }
        }

        public string Note
        {
            get => note;
            set
            {
                if (note == value)
                    return;
                note = value;
                OnPropertyChanged(nameof(Note));
            }
        }

        public string Number
        {
            get => number;
            set
            {
                if (number == value)
                    return;
                number = value;
                OnPropertyChanged(nameof(Number));
            }
        }

        public void Sanitize()
        {
            // Merging into a fresh collection keeps the accounts in the order in which each first
            // appears.
            ObservableCollection<GeneralLedgerTransaction> collection = new();
            foreach (var transaction in Transactions)
            {
                // Accounts are matched with ==, and SingleOrDefault never finds two matches
                // because the collection receives at most one transaction per account.
                var record = collection.SingleOrDefault(p => p.Account == transaction.Account);
                if (record == null)
                {
                    // The first transaction for an account is kept as the same object, not a copy,
                    // so the later additions change that original transaction's Credit and Debit.
                    collection.Add(transaction);
                }
                else
                {
                    // Example: A credit 10, B debit 5, A debit 3 becomes A credit 10 debit 3, then
                    // B debit 5. The second A transaction is dropped.
                    record.Credit += transaction.Credit;
                    record.Debit += transaction.Debit;
                }
            }
            Transactions = collection;
        }

        public override object Clone()
        {
            return new GeneralLedgerEntry
            {
                BusinessUnitId = BusinessUnitId,
                DocumentId = DocumentId,
                DocumentType = DocumentType,
                Note = Note,
                Number = Number,
                PartnerId = PartnerId,
                Status = Status,
                Tags = Tags,
                Transactions = new(Transactions.Clone()),
            }.Apply(this);
        }

        public override bool Equals(GeneralLedgerEntry other)
        {
            return other is not null &&
                   BaseEqual(other) &&
                   BusinessUnitId == other.BusinessUnitId &&
                   DocumentId == other.DocumentId &&
                   DocumentType == other.DocumentType &&
                   Note == other.Note &&
                   Number == other.Number &&
                   PartnerId == other.PartnerId &&
                   Status == other.Status &&
                   Tags == other.Tags &&
                   Transactions.SequenceEqual(other.Transactions);
        }

        private Guid? businessUnitId;
        private Guid documentId;
        private PredefinedDocumentType documentType;
        private string note;
        private Guid? partnerId;
        private PredefinedDocumentStatus status;
        private string tags;
        private string number = null;
        /// <summary>
        /// Starts empty so Sanitize, Clone and Equals can enumerate it on a new entry.
        /// </summary>
        private ObservableCollection<GeneralLedgerTransaction> transactions = new();

        public GeneralLedgerEntry()
        {

        }

    }
}
