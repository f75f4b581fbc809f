/*
 * One document-level tax exemption: a reason id and an optional number of a referenced document.
 * Document stores these entries inside its TaxExemptionsJson, so the serialized property values,
 * not object identity, decide how Document copies and compares them. Clone and Equals use only
 * these two properties.
 */
using Velvetro.Framework.Domain;
using Velvetro.Framework.Validation;

namespace Velvetro.Mercury.Documents
{
	/// <summary>
	/// Object containing additional <see cref="Document"/> informations needed for sending the invoice to tax authorities.
	/// </summary>
	public class DocumentTaxExemption : BindableBase<DocumentTaxExemption>
	{
		#region Instance variables

		private string documentReference;

		private int taxReasonId;

		#endregion Instance variables

		#region Properties

		/// <summary>
		/// Tax exemption reason ID.
		/// </summary>
		[IsPositive]
		public int TaxReasonId
		{
			// The default of 0 fails IsPositive, so an entry needs an explicit reason id.
			get => taxReasonId;
			set
			{
				if (taxReasonId == value) return;
				taxReasonId = value;
				OnPropertyChanged(nameof(TaxReasonId));
			}
		}

		/// <summary>
		/// Number of referenced document.
		/// </summary>
		public string DocumentReference
		{
			get => documentReference;
			set
			{
				if (documentReference == value) return;
				documentReference = value;
				OnPropertyChanged(nameof(DocumentReference));
			}
		}

		#endregion Properties

		public override object Clone()
		{
			return new DocumentTaxExemption
			{
				DocumentReference = DocumentReference,
				TaxReasonId = TaxReasonId,
			};
		}

		public override bool Equals(DocumentTaxExemption other)
		{
			// DocumentReference is compared ordinally, and null differs from "".
			return other != null && TaxReasonId == other.TaxReasonId &&
				DocumentReference == other.DocumentReference;
		}
	}
}
