/*
 * Cashier record stored per partition. Each setter stores the value and raises a change
 * notification only when the value differs from the current one, so setting an equal value is
 * silent. Clone rebuilds a fresh instance through those setters and then hands the source to
 * Apply. Equals pairs BaseEqual with a field-by-field comparison of the six cashier properties.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Velvetro.Esir.Enums;
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Validation;

namespace Velvetro.Esir
{
   public class Cashier : PartitionedEntity<Cashier>
   {

      private Guid? businessUnitId;
      private string email = null;
      private string? imageUrl;
      private string name = null;
      private string pin;

      // ReSharper disable once InconsistentNaming
      private PredefinedCashierRole role;

      [Required(AllowEmptyStrings = false)]
      public PredefinedCashierRole Role
      {
         get => role;
         set
         {
            // Enum comparison; the early return keeps OnPropertyChanged from firing when the role
            // is reassigned unchanged.
            if (role == value) return;
            role = value;
            OnPropertyChanged();
         }
      }

      public string Pin
      {
         get => pin;
         set
         {
            if (pin == value) return;
            pin = value;
            OnPropertyChanged();
         }
      }

      [Required(AllowEmptyStrings = false)]
      public string Name
      {
         get => name;
         set
         {
            if (name == value) return;
            name = value;
            OnPropertyChanged();
         }
      }

      public string? ImageUrl
      {
         get => imageUrl;
         set
         {
            if (imageUrl == value) return;
            imageUrl = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// EmailAddressAttribute accepts null, so a cashier without an email still validates; only a
      /// non-null malformed value fails.
      /// </summary>
      [EmailAddress]
      public string? Email
      {
         get => email;
         set
         {
            if (email == value) return;
            email = value;
            OnPropertyChanged();
         }
      }

      public Guid? BusinessUnitId
      {
         get => businessUnitId;
         set
         {
            if (businessUnitId == value) return;
            businessUnitId = value;
            OnPropertyChanged();
         }
      }


      public override object Clone()
      {
         return new Cashier
         {
            BusinessUnitId = BusinessUnitId,
            Email = Email,
            ImageUrl = ImageUrl,
            Name = Name,
            Pin = Pin,
            Role = Role
         }.Apply(this);
      }

      /// <summary>
      /// Strings compare with ordinal ==, so case differences make two cashiers unequal; two null
      /// BusinessUnitId values count as equal.
      /// </summary>
      public override bool Equals(Cashier other)
      {
         return other != null && BaseEqual(other) && BusinessUnitId == other.BusinessUnitId &&
                Email == other.Email && ImageUrl == other.ImageUrl && Name == other.Name && Pin == other.Pin &&
                Role == other.Role;
      }
   }
}
