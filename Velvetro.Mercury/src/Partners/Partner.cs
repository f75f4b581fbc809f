/*
 * Holds a business partner for a partition: identity codes, a link to a company or a person,
 * contacts, dates, a default bank account and tax-exemption data. Setters skip equal values and
 * raise OnPropertyChanged, except Contacts, which always notifies. Validate adds the rule that a
 * company id or a person id is set. Clone and Equals cover all thirteen properties, including the
 * contact list.
 */
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Validation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Velvetro.Mercury.Partners
{
    public class Partner : PartitionedEntity<Partner>, IValidatableObject
    {
        private string budgetCompanyContract;
        private Guid? companyId;
        private string code = null;
        /// <summary>
        /// The list starts empty, so a new Partner has contacts to enumerate without any
        /// assignment.
        /// </summary>
        private ObservableCollection<PartnerContact> contacts = new ObservableCollection<PartnerContact>();
        private DateTime customerFrom;
        private string defaultBankAccount;
        private DateTime lastVisit;
        private string name = null;
        private string note;
        private Guid? personId;
        private string tags;
        private string taxExemptionReason;
        private int? taxExemptionReasonId;

        /// <summary>
        /// The pattern must match the whole value, so Code needs at least six word characters:
        /// ABC123 passes, while AB12 and AB-123 fail.
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        [RegularExpression(@"\w{6,}")]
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

        /// <summary>
        /// Required with AllowEmptyStrings false rejects null, empty and whitespace-only names.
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

        /// <summary>
        /// CompanyId and PersonId are both nullable. Validate treats null and Guid.Empty alike, and
        /// nothing here stops both from being set.
        /// </summary>
        public Guid? CompanyId
        {
            get => companyId;
            set
            {
                if (companyId == value)
                    return;
                companyId = value;
                OnPropertyChanged(nameof(CompanyId));
            }
        }

        public Guid? PersonId
        {
            get => personId;
            set
            {
                if (personId == value)
                    return;
                personId = value;
                OnPropertyChanged(nameof(PersonId));
            }
        }

        public ObservableCollection<PartnerContact> Contacts
        {
            get => contacts;
            // There is no equality check, so every assignment, even of the same collection, raises
            // a change notification. A null value is stored as is, after which Equals and Clone
            // throw on the null list.
            set
            {
                contacts = value;
                OnPropertyChanged(nameof(Contacts));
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

        /// <summary>
        /// CustomerFrom and LastVisit are non-nullable, so an unset date reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime CustomerFrom
        {
            get => customerFrom;
            set
            {
                if (customerFrom == value)
                    return;
                customerFrom = value;
                OnPropertyChanged(nameof(CustomerFrom));
            }
        }

        public DateTime LastVisit
        {
            get => lastVisit;
            set
            {
                if (lastVisit == value)
                    return;
                lastVisit = value;
                OnPropertyChanged(nameof(LastVisit));
            }
        }

        /// <summary>
        /// IsValidBankAccount is applied with true here, unlike the false used for payment
        /// subjects.
        /// </summary>
        [IsValidBankAccount(true)]
        public string DefaultBankAccount
        {
            get => defaultBankAccount;
            set
            {
                if (defaultBankAccount == value)
                    return;
                defaultBankAccount = value;
                OnPropertyChanged(nameof(DefaultBankAccount));
            }
        }

        /// <summary>
        /// BudgetCompanyContract is free text with no validation attribute.
        /// </summary>
        public string BudgetCompanyContract
        {
            get => budgetCompanyContract;
            set
            {
                if (budgetCompanyContract == value)
                    return;
                budgetCompanyContract = value;
                OnPropertyChanged(nameof(BudgetCompanyContract));
            }
        }

        public string TaxExemptionReason
        {
            get => taxExemptionReason;
            set
            {
                if (taxExemptionReason == value)
                    return;
                taxExemptionReason = value;
                OnPropertyChanged(nameof(TaxExemptionReason));
            }
        }

        /// <summary>
        /// TaxExemptionReason and TaxExemptionReasonId are set independently; nothing in this class
        /// keeps them consistent.
        /// </summary>
        public int? TaxExemptionReasonId
        {
            get => taxExemptionReasonId;
            set
            {
                if (taxExemptionReasonId == value)
                    return;
                taxExemptionReasonId = value;
                OnPropertyChanged(nameof(TaxExemptionReasonId));
            }
        }

        /// <summary>
        /// Returns an empty list when the company-or-person rule holds, and one result otherwise.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            var result = new List<ValidationResult>();

            // GetValueOrDefault turns null into Guid.Empty. A null CompanyId with PersonId set to
            // Guid.Empty fails, while a non-empty CompanyId alone passes.
            if (CompanyId.GetValueOrDefault() == Guid.Empty && PersonId.GetValueOrDefault() == Guid.Empty)
            {
                result.Add(new ValidationResult("Either companyId or personId have to be set"));
            }

            return result;
        }

        /// <summary>
        /// Contacts must match in the same order, compared with the default equality comparer.
        /// </summary>
        public override bool Equals(Partner other)
        {
            return other != null &&
                   BaseEqual(other) &&
                   BudgetCompanyContract == other.BudgetCompanyContract &&
                   CompanyId == other.CompanyId &&
                   Code == other.Code &&
                   CustomerFrom == other.CustomerFrom &&
                   DefaultBankAccount == other.DefaultBankAccount &&
                   LastVisit == other.LastVisit &&
                   Name == other.Name &&
                   Note == other.Note &&
                   PersonId == other.PersonId &&
                   Tags == other.Tags &&
                   TaxExemptionReason == other.TaxExemptionReason &&
                   TaxExemptionReasonId == other.TaxExemptionReasonId &&
                   Contacts.SequenceEqual(other.Contacts);
        }

        /// <summary>
        /// Contacts are copied into a new ObservableCollection, so list changes on the clone do not
        /// reach the original. Assigning Contacts in the initializer always raises a notification.
        /// </summary>
        public override object Clone()
        {
            return new Partner()
            {
                BudgetCompanyContract = BudgetCompanyContract,
                CompanyId = CompanyId,
                Code = Code,
                CustomerFrom = CustomerFrom,
                DefaultBankAccount = DefaultBankAccount,
                LastVisit = LastVisit,
                Name = Name,
                Note = Note,
                PersonId = PersonId,
                Tags = Tags,
                TaxExemptionReason = TaxExemptionReason,
                TaxExemptionReasonId = TaxExemptionReasonId,
                Contacts = new ObservableCollection<PartnerContact>(Contacts.Clone())
            }.Apply(this);
        }
    }
}
