/*
 * Holds a sellable product for a partition, with naming, pricing, stock thresholds and
 * classification ids. Every setter ignores an assignment equal to the current value and otherwise
 * raises OnPropertyChanged for that property, so observers see only real changes. Clone and Equals
 * cover the same eleven properties. A property added here must be added to both, or copies and
 * comparisons will silently leave it out.
 */
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Validation;
using Velvetro.Mercury.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Velvetro.Mercury.Products
{
    public class Product : PartitionedEntity<Product>
    {
        private Guid businessUnitId;
        /// <summary>
        /// code and name start explicitly null, the same as the default for reference fields, so an
        /// unset Product fails the Required checks on both.
        /// </summary>
        private string code = null;
        private string description;
        private PredefinedMeasurementUnit measurementUnitId;
        private string name = null;
        private string note;
        private decimal price;
        private decimal quantityCritical;
        private decimal? quantityMinimal;
        private string tags;
        private PredefinedProductTax taxId;

        /// <summary>
        /// Required with AllowEmptyStrings false rejects null, empty and whitespace-only names
        /// during validation; the setter itself accepts any value.
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string Name
        {
            get => name;
            set
            {
                if (name == value)
                    return;
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        [Required(AllowEmptyStrings = false)]
        public string Code
        {
            get => code;
            set
            {
                if (code == value)
                    return;
                code = value;
                OnPropertyChanged(nameof(Code));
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

        [IsPositive]
        public PredefinedMeasurementUnit MeasurementUnitId
        {
            get => measurementUnitId;
            set
            {
                if (measurementUnitId == value)
                    return;
                measurementUnitId = value;
                OnPropertyChanged(nameof(MeasurementUnitId));
            }
        }

        [IsPositive]
        public PredefinedProductTax TaxId
        {
            get => taxId;
            set
            {
                if (taxId == value)
                    return;
                taxId = value;
                OnPropertyChanged(nameof(TaxId));
            }
        }

        public string Description
        {
            get => description;
            set
            {
                if (description == value)
                    return;
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        /// <summary>
        /// Null means no minimal quantity is set. The lifted comparison treats null and 0 as
        /// different, so changing from null to 0 still raises a notification.
        /// </summary>
        public decimal? QuantityMinimal
        {
            get => quantityMinimal;
            set
            {
                if (quantityMinimal == value)
                    return;
                quantityMinimal = value;
                OnPropertyChanged(nameof(QuantityMinimal));
            }
        }

        /// <summary>
        /// QuantityCritical is non-nullable and defaults to 0, unlike QuantityMinimal, so it always
        /// has a value.
        /// </summary>
        public decimal QuantityCritical
        {
            get => quantityCritical;
            set
            {
                if (quantityCritical == value)
                    return;
                quantityCritical = value;
                OnPropertyChanged(nameof(QuantityCritical));
            }
        }

        /// <summary>
        /// Price carries no validation attribute, so this class accepts any decimal, including zero
        /// and negatives.
        /// </summary>
        public decimal Price
        {
            get => price;
            set
            {
                if (price == value)
                    return;
                price = value;
                OnPropertyChanged(nameof(Price));
            }
        }

        /// <summary>
        /// ForeignKey ties this id to the relation named BusinessUnit for the data mapping.
        /// </summary>
        [IsPositive]
        [ForeignKey("BusinessUnit")]
        public Guid BusinessUnitId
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

        /// <summary>
        /// The object initializer runs each setter on the fresh instance. A value equal to its
        /// field default, such as a Price of 0 or a null Note, returns early and raises nothing.
        /// Apply is then called with this instance as its argument.
        /// </summary>
        public override object Clone()
        { 


            return new Product
            {
                BusinessUnitId = BusinessUnitId,
                Code = Code,
                Description = Description,
                MeasurementUnitId = MeasurementUnitId,
                Name = Name,
                Note = Note,
                Price = Price,
                Tags = Tags,
                TaxId = TaxId,
                QuantityCritical = QuantityCritical,
                QuantityMinimal = QuantityMinimal
            }.Apply(this);
        }

        /// <summary>
        /// Strings compare by ordinal value, so a null Code and an empty Code differ. Decimals
        /// compare numerically, so a Price of 1.0 equals 1.00.
        /// </summary>
        public override bool Equals(Product other)
        {
            return other != null &&
                   BaseEqual(other) &&
                   BusinessUnitId == other.BusinessUnitId &&
                   Code == other.Code &&
                   Description == other.Description &&
                   MeasurementUnitId == other.MeasurementUnitId &&
                   Name == other.Name &&
                   Note == other.Note &&
                   Price == other.Price &&
                   Tags == other.Tags &&
                   TaxId == other.TaxId &&
                   QuantityCritical ==other.QuantityCritical &&
                   QuantityMinimal == other.QuantityMinimal;
        }
    }
}
