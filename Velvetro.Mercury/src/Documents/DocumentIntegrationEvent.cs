/*
 * Records one status change of a document: which document, when, the new status, an optional user
 * and a note. Setters notify only on real changes. Clone copies the five values onto a new
 * instance, and Equals requires equal base fields plus all five values.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Validation;

namespace Velvetro.Mercury.Documents
{
	/// <summary>
	/// Status change event of a document.
	/// </summary>
	public class DocumentIntegrationEvent : PartitionedEntity<DocumentIntegrationEvent>
    {
        #region Instance variables

        private Guid documentId;
        private string note;
        private PredefinedDocumentStatus status;
        private DateTime timestamp;
        /// <summary>
        /// Null when no user is recorded for the change.
        /// </summary>
        private Guid? userId;

        #endregion Instance variables

        #region Properties

        /// <summary>
        /// Document ID.
        /// </summary>
        ///
        /// <value>Document ID.</value>
        [IsPositive]
        [ForeignKey(nameof(Document))]
        public Guid DocumentId
        {
            get => documentId;
            set
            {
                if (documentId == value) return;
                documentId = value;
                OnPropertyChanged(nameof(DocumentId));
            }
        }

        /// <summary>
        /// Timestamp of the status change.
        /// </summary>
        ///
        /// <value>Timestamp of the status change.</value>
        [RequiredDate]
        public DateTime Timestamp
        {
            get => timestamp;
            set
            {
                // DateTime equality compares ticks and ignores Kind. A value with the same ticks
                // but a different Kind is therefore treated as unchanged and not stored.
                if (timestamp == value) return;
                timestamp = value;
                OnPropertyChanged(nameof(Timestamp));
            }
        }

        /// <summary>
        /// Document's new status.
        /// </summary>
        ///
        /// <value>Document's new status.</value>
        [IsPositive]
        public PredefinedDocumentStatus Status
        {
            get => status;
            set
            {
                if (status == value) return;
                status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        /// <summary>
        /// The user that has changed the status of the document.
        /// </summary>
        ///
        /// <value>The user that has changed the status of the document.</value>
        public Guid? UserId
        {
            get => userId;
            set
            {
                if (userId == value) return;
                userId = value;
                OnPropertyChanged(nameof(UserId));
            }
        }

        /// <summary>
        /// The reason for the status change.
        /// </summary>
        ///
        /// <value>The reason for the status change.</value>
        public string Note
        {
            get => note;
            set
            {
                if (note == value) return;
                note = value;
                OnPropertyChanged(nameof(Note));
            }
        }

        #endregion Properties

        /// <summary>
        /// Copies the five properties. Guid, enum and DateTime values are value types, and the note
        /// string is immutable, so the copy shares nothing mutable with the source.
        /// </summary>
        public override object Clone()
        {
            return new DocumentIntegrationEvent
            {
                DocumentId = DocumentId,
                Note = Note,
                Status = Status,
                Timestamp = Timestamp,
                UserId = UserId
            }.Apply(this);
        }

        public override bool Equals(DocumentIntegrationEvent other)
        {
            // String comparison is ordinal, and null differs from "", so an event with no note is
            // unequal to one with an empty note.
            return other != null && BaseEqual(other) && DocumentId == other.DocumentId && Note == other.Note &&
                   Status == other.Status && Timestamp == other.Timestamp && UserId == other.UserId;
        }
    }
}
