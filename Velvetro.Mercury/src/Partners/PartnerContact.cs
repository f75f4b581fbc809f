/*
 * Stores one contact of a partner: name, email, telephone, contact type, tags and note. Setters
 * skip equal values and raise OnPropertyChanged otherwise. Clone copies the six fields into a new
 * contact, and Equals compares those six fields by value without any base comparison.
 */
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Validation;
using Velvetro.Mercury.Enums;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Mercury.Partners
{
    public class PartnerContact : PartitionedEntity<PartnerContact>
    {
        private PredefinedContactType contactType;
        private string email;
        private string name = null;
        private string note;
        private string tags;
        private string telephone;

        [Required(AllowEmptyStrings = false)]
        public string Name
        {
            get => name;
            set
            {
                if (name == value) return;
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// EmailAddress accepts null and checks only for a single @ that is neither first nor last,
        /// so a contact may have no email.
        /// </summary>
        [EmailAddress]
        public string Email
        {
            get => email;
            set
            {
                if (email == value) return;
                email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        /// <summary>
        /// Telephone has no format attribute, so any string is accepted.
        /// </summary>
        public string Telephone
        {
            get => telephone;
            set
            {
                if (telephone == value) return;
                telephone = value;
                OnPropertyChanged(nameof(Telephone));
            }
        }

        [IsPositive]
        public PredefinedContactType ContactType
        {
            get => contactType;
            set
            {
                if (contactType == value) return;
                contactType = value;
                OnPropertyChanged(nameof(ContactType));
            }
        }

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
        /// The copy is built from the six contact fields alone, with no call to Apply.
        /// </summary>
        public override object Clone()
        {
            return new PartnerContact
            {
                ContactType = ContactType,
                Email = Email,
                Name = Name,
                Note = Note,
                Tags = Tags,
                Telephone = Telephone
            };
        }

        /// <summary>
        /// With no BaseEqual call, two distinct contacts with the same six fields are equal.
        /// Partner.Equals uses this comparison when it compares contact lists in order.
        /// </summary>
        public override bool Equals(PartnerContact other)
        {
            return other != null &&
                   ContactType == other.ContactType &&
                   Email == other.Email &&
                   Name == other.Name &&
                   Note == other.Note &&
                   tags == other.tags &&
                   Telephone == other.Telephone;
        }
    }
}
