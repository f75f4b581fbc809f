/*
 * Models a ledger account as a partitioned entity whose code, name, description, master id, tags,
 * note and read-only flag each raise a property-change notification only when the stored value
 * actually changes. Clone builds a new instance from these fields and then calls Apply with the
 * source. Equals compares the same fields after BaseEqual. A new field must therefore be added to
 * the properties, the backing fields, Clone and Equals together. Validate runs the base checks
 * before checking PartitionKey.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using Newtonsoft.Json;
using Velvetro.Framework.Validation;
using Velvetro.Framework.Exceptions;
using Velvetro.Framework.Domain.Partitions;

namespace Velvetro.Mercury.Accounting
{
    public class GeneralLedgerAccount : PartitionedEntity<GeneralLedgerAccount>
    {
        /// <summary>
        /// The 10-character limit is metadata read by DataAnnotations validation; the setter itself
        /// accepts longer strings.
        /// </summary>
        [StringLength(10)]
        public string Code
        {
            get => code;
            set
            {
                // Returning early on an equal value keeps OnPropertyChanged from firing for no-op
                // assignments; string == compares content ordinally, so assigning an equal but
                // distinct string instance raises nothing.
                if (code == value)
                    return;
                code = value;
                OnPropertyChanged(nameof(Code));
            }
        }

        [StringLength(400)]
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

        public Guid? GeneralLedgerAccountMasterId
        {
            get => generalLedgerAccountMasterId;
            set
            {
                // Nullable Guid equality treats two nulls as equal, so clearing a master id that
                // is already null raises no notification.
                if (generalLedgerAccountMasterId == value)
                    return;
                generalLedgerAccountMasterId = value;
                OnPropertyChanged(nameof(GeneralLedgerAccountMasterId));
            }
        }

        [StringLength(200)]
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

        public bool IsReadOnly
        {
            get => isReadOnly;
            set
            {
                if (isReadOnly == value)
                    return;
                isReadOnly = value;
                OnPropertyChanged(nameof(IsReadOnly));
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
        public override object Clone()
        {
            // The object initializer runs every setter on the fresh instance, so notifications
            // fire on the copy before Apply is called with this source.
            return new GeneralLedgerAccount
            {
                Code = Code,
                Description = Description,
                GeneralLedgerAccountMasterId = GeneralLedgerAccountMasterId,
                IsReadOnly = IsReadOnly,
                Note = Note,
                Name = Name,
                Tags = Tags,
            }.Apply(this);
        }

        public override bool Equals(GeneralLedgerAccount other)
        {
            // The null check comes first, so a null argument returns false instead of throwing.
            // Strings match by content, and the nullable master id matches when both sides are
            // null.
            return other is not null &&
                   BaseEqual(other) &&
                   Code == other.Code &&
                   Description == other.Description &&
                   GeneralLedgerAccountMasterId == other.GeneralLedgerAccountMasterId &&
                   IsReadOnly == other.IsReadOnly &&
                   Name == other.Name &&
                   Note == other.Note &&
                   Tags == other.Tags;
        }

        public override void Validate()
        {
            base.Validate();

            Guard.Check(PartitionKey);

        }
        private string code = null;
        private string description;
        private Guid? generalLedgerAccountMasterId;
        private string name = null;
        private bool isReadOnly;
        private string note;
        private string tags;

        public GeneralLedgerAccount()
        {
        }
    }
}
