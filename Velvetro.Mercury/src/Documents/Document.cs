using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Velvetro.Framework.Documents;
using Velvetro.Framework.Domain;
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Validation;
using Newtonsoft.Json;

namespace Velvetro.Mercury.Documents
{
	/// <summary>
	/// Generic document entity.
	/// </summary>
	public class Document : PartitionedEntity<Document>, IPartnerAware, IDocumentDescribable
	{
		#region Instance variables

		private Guid businessUnitId;

		private DateTime dateDue;

		private DateTime dateIssued;

		private PredefinedDocumentType documentTypeId;

		private DocumentIntegrationInfo integrationInfo;

		/// <summary>
		/// Starts as an empty collection, so a new document has items to clone and compare without
		/// extra setup.
		/// </summary>
		private ObservableCollection<DocumentItem> items = new ObservableCollection<DocumentItem>();

		private string note;

		private string number = null;

		private Guid? parentDocumentId;

		private Guid partnerId;

		private PredefinedDocumentStatus status;

		private string tags;

		/// <summary>
		/// Both TaxExemptions and TaxExemptionsJson read and write this field, so whichever setter
		/// runs last wins. It starts empty, so the JSON getter returns "[]", a non-empty string
		/// that passes the Required check.
		/// </summary>
		private IList<DocumentTaxExemption> taxExemptions = new ObservableCollection<DocumentTaxExemption>();

		#endregion Instance variables

		#region Properties

		/// <summary>
		/// Invoice payment due date.
		/// </summary>
		///
		/// <value>Document payment due date.</value>
		[Required]
		public DateTime DateDue
		{
			get => dateDue;
			set
			{
				if (dateDue == value) return;
				dateDue = value;
				OnPropertyChanged(nameof(DateDue));
			}
		}

		/// <summary>
		/// Invoice issuing date.
		/// </summary>
		///
		/// <value>Document issuing date.</value>
		[Required]
		public DateTime DateIssued
		{
			get => dateIssued;
			set
			{
				if (dateIssued == value) return;
				dateIssued = value;
				OnPropertyChanged(nameof(DateIssued));
			}
		}

		/// <summary>
		/// Document type ID.
		/// </summary>
		[IsPositive]
		public PredefinedDocumentType DocumentTypeId
		{
			get => documentTypeId;
			set
			{
				if (documentTypeId == value) return;
				documentTypeId = value;
				OnPropertyChanged(nameof(DocumentTypeId));
			}
		}

		/// <summary>
		/// Collection of <see cref="DocumentItem"/> objects for this invoice.
		/// </summary>
		[Required]
		public ObservableCollection<DocumentItem> Items
		{
			get => items;
			set
			{
				// This setter has no equality guard, so assigning the same collection again still
				// raises a notification.
				items = value;
				OnPropertyChanged(nameof(Items));
			}
		}

		/// <summary>
		/// Document number.
		/// </summary>
		///
		/// <value>Document number.</value>
		[StringLength(50)]
		[Required]
		public string Number
		{
			get => number;
			set
			{
				if (number == value) return;
				number = value;
				OnPropertyChanged(nameof(Number));
			}
		}

		/// <summary>
		/// Parent document ID
		/// </summary>
		[ForeignKey(nameof(Document))]
		public Guid? ParentDocumentId
		{
			get => parentDocumentId;
			set
			{
				if (parentDocumentId == value) return;
				parentDocumentId = value;
				OnPropertyChanged(nameof(ParentDocumentId));
			}
		}

		[ForeignKey("BusinessUnit")]
		[IsPositive]
		public Guid BusinessUnitId
		{
			get => businessUnitId;
			set
			{
				if (businessUnitId == value) return;
				businessUnitId = value;
				OnPropertyChanged(nameof(BusinessUnitId));
			}
		}

		/// <summary>
		/// Document note.
		/// </summary>
		///
		/// <value>Document note.</value>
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

		/// <summary>
		/// Comma separated list of tags.
		/// </summary>
		///
		/// <value><see cref="IDocument.Tags"/> list value</value>
		public string Tags
		{
			get => tags;
			set
			{
				if (tags == value) return;
				tags = value;
				OnPropertyChanged(nameof(Tags));
			}
		}

		/// <summary>
		/// Document status.
		/// </summary>
		///
		/// <value>Document status.</value>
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
		/// Tax exemption on document level (Porez i to oslobodjen za račun - gde je exemption kod 1000, a opis onog iz nacionalne liste, npr "POREZ NA CENU" )
		/// </summary>
		[Required(AllowEmptyStrings = false)]
		[JsonIgnore]
		public string TaxExemptionsJson
		{
			// Serializes on every read, so the string always reflects the current list. With no
			// exemptions it returns "[]", and if TaxExemptions was set to null it returns "null".
			get => JsonConvert.SerializeObject(TaxExemptions, Newtonsoft.Json.Formatting.None);
			set
			{
				// Null, empty and the JSON literal null all give an empty collection. Other input
				// gives the list Newtonsoft builds for IList, which is a List<T> rather than an
				// ObservableCollection. Malformed JSON throws before the assignment, so the field
				// keeps its old list.
				taxExemptions = string.IsNullOrEmpty(value)
					? new ObservableCollection<DocumentTaxExemption>()
					: JsonConvert.DeserializeObject<IList<DocumentTaxExemption>>(value) ??
					  new ObservableCollection<DocumentTaxExemption>();

				// Only TaxExemptionsJson is announced, not TaxExemptions, although both now read
				// the new list.
				OnPropertyChanged(nameof(TaxExemptionsJson));
			}
		}

		/// <summary>
		/// Tax exemptions on document level.
		/// </summary>
		[NotMapped]
		public IList<DocumentTaxExemption> TaxExemptions
		{
			get => taxExemptions;
			set
			{
				taxExemptions = value;
				OnPropertyChanged(nameof(TaxExemptions));
			}
		}

		public DocumentIntegrationInfo IntegrationInfo
		{
			get => integrationInfo;
			set
			{
				// Compares by reference, so assigning an equal but distinct instance still
				// replaces the value and notifies.
				if (ReferenceEquals(integrationInfo, value)) return;
				integrationInfo = value;
				OnPropertyChanged(nameof(IntegrationInfo));
			}
		}

		/// <summary>
		/// Partner / customer for this document.
		/// </summary>
		///
		/// <value>Partner / customer for this document.</value>
		[ForeignKey("Partner")]
		[IsPositive]
		public Guid PartnerId
		{
			get => partnerId;
			set
			{
				if (partnerId == value) return;
				partnerId = value;
				OnPropertyChanged(nameof(PartnerId));
			}
		}

		#endregion Properties

		public override object Clone()
		{
			// The exemptions pass through a JSON round trip, so the clone gets its own exemption
			// objects. IntegrationInfo is cloned only when present and otherwise stays null.
			return new Document
			{
				BusinessUnitId = BusinessUnitId,
				DateDue = DateDue,
				DateIssued = DateIssued,
				DocumentTypeId = DocumentTypeId,
				Note = Note,
				Number = Number,
				PartnerId = PartnerId,
				ParentDocumentId = ParentDocumentId,
				Status = Status,
				Tags = Tags,
				TaxExemptionsJson = TaxExemptionsJson,
				// Deep clone of collection!
				Items = new ObservableCollection<DocumentItem>(Items.Clone()),
				IntegrationInfo = (DocumentIntegrationInfo) IntegrationInfo?.Clone()
			}.Apply(this);
		}

		public override bool Equals(Document other)
		{
			// Exemptions are compared as serialized JSON, so the same entries in a different order
			// make documents unequal. Items are also compared in order, with SequenceEqual using
			// DocumentItem equality. Two null IntegrationInfo values count as equal.
			return other != null && BaseEqual(other) && BusinessUnitId == other.BusinessUnitId &&
				   DateDue == other.DateDue &&
				   DateIssued == other.DateIssued &&
				   DocumentTypeId == other.DocumentTypeId &&
				   Number == other.Number &&
				   Note == other.Note &&
				   ParentDocumentId == other.ParentDocumentId &&
				   PartnerId == other.PartnerId &&
				   Status == other.Status &&
				   Tags == other.Tags &&
				   TaxExemptionsJson == other.TaxExemptionsJson &&
				   Items.SequenceEqual(other.Items) &&
				   (IntegrationInfo == null ? other?.IntegrationInfo == null : IntegrationInfo.Equals(other?.IntegrationInfo));
		}

		public DocumentDescription ToDocumentDescription()
		{
			// DateTime.Month is always 1 to 12, so the byte cast cannot overflow. DateUtc takes
			// DateIssued as it is, with no time-zone conversion.
			return new DocumentDescription
			{
				DocumentId = Id,
				BusinessUnitId = BusinessUnitId,
				Description = "TODO: Add description",
				DocumentNumber = Number,
				Month = (byte) DateIssued.Month,
				Year = DateIssued.Year,
				DateUtc = DateIssued,
				Tags = Tags,
				TypeId = DocumentTypeId,
				PartnerId = PartnerId
			};
		}
	}
}
