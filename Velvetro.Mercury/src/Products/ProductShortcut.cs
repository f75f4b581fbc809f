/*
 * Describes a shortcut to a product: a display name, group, colour and integer order, plus a link
 * to the product by id. Setters skip equal assignments and raise OnPropertyChanged otherwise.
 * Clone and Equals both cover the same five properties.
 */
using Velvetro.Framework.Domain.Partitions;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Velvetro.Mercury.Products
{
    public class ProductShortcut : PartitionedEntity<ProductShortcut>
    {
        private string color;
        private string group;
        private string name = null;
        private int order;
        private Guid productId;

        /// <summary>
        /// ForeignKey ties ProductId to the relation named Product; nothing in this class checks
        /// that the product exists.
        /// </summary>
        [ForeignKey("Product")]
        public Guid ProductId
        {
            get => productId;
            set
            {
                if (productId == value)
                    return;
                productId = value;
                OnPropertyChanged(nameof(ProductId));
            }
        }

        /// <summary>
        /// Order is a plain int with no range attribute, so this class accepts duplicates and
        /// negative values.
        /// </summary>
        public int Order
        {
            get => order;
            set
            {
                if (order == value)
                    return;
                order = value;
                OnPropertyChanged(nameof(Order));
            }
        }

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

        public string Group
        {
            // group is only a contextual keyword, so @group names the same field as group.
            get => @group;
            set
            {
                if (@group == value)
                    return;
                @group = value;
                OnPropertyChanged(nameof(Group));
            }
        }

        public string Color
        {
            get => color;
            set
            {
                if (color == value)
                    return;
                color = value;
                OnPropertyChanged(nameof(Color));
            }
        }

        public override object Clone()
        {
            return new ProductShortcut
            {
                Color = Color,
                Group = Group,
                Name = Name,
                Order = Order,
                ProductId = ProductId
            }.Apply(this);

        }

        /// <summary>
        /// Colour, group and name strings compare ordinally, so names that differ only in case
        /// count as different shortcuts.
        /// </summary>
        public override bool Equals(ProductShortcut other)
        {
            return other != null &&
                   BaseEqual(other) &&
                   other.Color == Color &&
                   other.Group == Group &&
                   other.Name == Name &&
                   other.Order == Order &&
                   other.ProductId == ProductId;
        }
    }
}
