/*
 * One line of a Document: a product; two parallel sets of price, discount, quantity and tax named
 * input and output; an output profit; an optional tax exemption reason; and a tax percentage. All
 * of these are stored values, and nothing here computes one from another. Callers must therefore
 * keep, for example, OutputTax consistent with OutputPrice and TaxPercentage themselves. Document
 * keeps items in order and relies on this Clone and Equals for its own.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Validation;

namespace Velvetro.Mercury.Documents
{
	/// <summary>
	/// Line items entity.
	/// </summary>
	[Table("DocumentItems")]
	public class DocumentItem : PartitionedEntity<DocumentItem>
	{
		#region Instance variables

		/// <summary>
		/// The decimal fields default to 0, so a new item has zero prices, quantities and taxes
		/// until they are set.
		/// </summary>
		private decimal inputDiscount;

		private decimal inputPrice;

		private decimal inputQuantity;

		private decimal inputTax;

		private decimal outputDiscount;

		private decimal outputPrice;

		private decimal outputProfit;

		private decimal outputQuantity;

		private decimal outputTax;

		private Guid productId;
		/// <summary>
		/// Null means this line has no exemption reason.
		/// </summary>
		private int? taxExemptionReasonId;
		private decimal taxPercentage;

		#endregion Instance variables

		#region Properties

		/// <summary>
		/// Product that is part of this document line.
		/// </summary>
		///
		/// <value>Product that is part of this document line.</value>
		[ForeignKey("Product")]
		[IsPositive]
		public Guid ProductId
		{
			get => productId;
			set
			{
				if (productId == value) return;
				productId = value;
				OnPropertyChanged(nameof(ProductId));
			}
		}

		/// <summary>
		/// Line item unit input discount.
		/// </summary>
		///
		/// <value>Line item unit input discount.</value>
		[Required]
		public decimal InputDiscount
		{
			get => inputDiscount;
			set
			{
				// Decimal equality compares value, not scale. Setting 1.00 over 1.0 is therefore
				// no change: nothing is raised, and the old scale stays, which shows when the
				// number is formatted.
				if (inputDiscount == value) return;
				inputDiscount = value;
				OnPropertyChanged(nameof(InputDiscount));
			}
		}

		/// <summary>
		/// Line item input quantity.
		/// </summary>
		///
		/// <value>Line item input quantity.</value>
		[Required]
		public decimal InputQuantity
		{
			get => inputQuantity;
			set
			{
				if (inputQuantity == value) return;
				inputQuantity = value;
				OnPropertyChanged(nameof(InputQuantity));
			}
		}

		/// <summary>
		/// Line item unit input tax (das PDV)
		/// </summary>
		///
		/// <value>Line item unit input tax (das PDV)</value>
		[Required]
		public decimal InputTax
		{
			get => inputTax;
			set
			{
				if (inputTax == value) return;
				inputTax = value;
				OnPropertyChanged(nameof(InputTax));
			}
		}

		/// <summary>
		/// Line item unit input price (bez poreza)
		/// </summary>
		///
		/// <value>Line item unit input cost (without tax)</value>
		[Required]
		public decimal InputPrice
		{
			get => inputPrice;
			set
			{
				if (inputPrice == value) return;
				inputPrice = value;
				OnPropertyChanged(nameof(InputPrice));
			}
		}

		/// <summary>
		/// Line item unit output discount.
		/// </summary>
		///
		/// <value>Line item unit output discount.</value>
		[Required]
		public decimal OutputDiscount
		{
			get => outputDiscount;
			set
			{
				if (outputDiscount == value) return;
				outputDiscount = value;
				OnPropertyChanged(nameof(OutputDiscount));
			}
		}

		/// <summary>
		/// Line item output quantity.
		/// </summary>
		///
		/// <value>Line item output quantity.</value>
		[Required]
		public decimal OutputQuantity
		{
			get => outputQuantity;
			set
			{
				if (outputQuantity == value) return;
				outputQuantity = value;
				OnPropertyChanged(nameof(OutputQuantity));
			}
		}

		/// <summary>
		/// Line item unit output tax (das PDV)
		/// </summary>
		///
		/// <value>Line item unit output tax (das PDV)</value>
		[Required]
		public decimal OutputTax
		{
			get => outputTax;
			set
			{
				if (outputTax == value) return;
				outputTax = value;
				OnPropertyChanged(nameof(OutputTax));
			}
		}

		/// <summary>
		/// Stored as given; this class never derives it from the price, discount or quantity
		/// fields.
		/// </summary>
		[Required]
		public decimal OutputProfit
		{
			get => outputProfit;
			set
			{
				if (outputProfit == value) return;
				outputProfit = value;
				OnPropertyChanged(nameof(OutputProfit));
			}
		}

		/// <summary>
		/// Line item output unit price.
		/// </summary>
		///
		/// <value>Line item output unit price.</value>
		[Required]
		public decimal OutputPrice
		{
			get => outputPrice;
			set
			{
				if (outputPrice == value) return;
				outputPrice = value;
				OnPropertyChanged(nameof(OutputPrice));
			}
		}

		public int? TaxExemptionReasonId
		{
			get => taxExemptionReasonId;
			set
			{
				if (taxExemptionReasonId == value) return;
				taxExemptionReasonId = value;
				OnPropertyChanged(nameof(TaxExemptionReasonId));
			}
		}

		public decimal TaxPercentage
		{
			get => taxPercentage;
			set
			{
				if (taxPercentage == value) return;
				taxPercentage = value;
				OnPropertyChanged(nameof(TaxPercentage));
			}
		}

		#endregion Properties

		public override object Clone()
		{
			// Copies all twelve properties. They are all value types, so the clone shares nothing
			// with the source item.
			return new DocumentItem
			{
				InputDiscount = InputDiscount,
				InputPrice = InputPrice,
				InputQuantity = InputQuantity,
				InputTax = InputTax,
				OutputDiscount = OutputDiscount,
				OutputPrice = OutputPrice,
				OutputQuantity = OutputQuantity,
				OutputTax = OutputTax,
				OutputProfit = OutputProfit,
				ProductId = ProductId,
				TaxExemptionReasonId = TaxExemptionReasonId,
				TaxPercentage = TaxPercentage
			}.Apply(this);
		}

		public override bool Equals(DocumentItem other)
		{
			// Decimals are compared numerically, so 5.0 and 5.00 match.
			return other != null && BaseEqual(other) && InputDiscount == other.InputDiscount &&
				   InputPrice == other.InputPrice &&
				   InputQuantity == other.InputQuantity &&
				   InputTax == other.InputTax &&
				   OutputDiscount == other.OutputDiscount &&
				   OutputPrice == other.OutputPrice &&
				   OutputQuantity == other.OutputQuantity &&
				   OutputTax == other.OutputTax &&
				   OutputProfit == other.OutputProfit &&
				   ProductId == other.ProductId &&
				   TaxExemptionReasonId == other.TaxExemptionReasonId &&
				   TaxPercentage == other.TaxPercentage;
		}
	}
}
