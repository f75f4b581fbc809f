/*
 * Represents one ledger posting: a debit and a credit amount against a required ledger account,
 * optionally linked by id to a business unit and a partner. Every setter returns early when the
 * new value equals the current one, so OnPropertyChanged is called only on a real change. Clone
 * and Equals cover the same five values and also defer to base members, Apply and BaseEqual.
 */
using Velvetro.Framework.Domain.Partitions;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Velvetro.Mercury.Accounting
{
    public class GeneralLedgerTransaction : PartitionedEntity<GeneralLedgerTransaction>
    {
        #region Fields

        private Guid? businessUnitId;
        private decimal credit;
        private decimal debit;
        private Guid? partnerId;

        #endregion

        #region Navigations

        /// <summary>
        /// Starts null; the Required attribute on Account makes DataAnnotations validation fail
        /// until an account is set.
        /// </summary>
        private GeneralLedgerAccount account = null;

        #endregion

        #region Properties

        [ForeignKey("BusinessUnit")]
        public Guid? BusinessUnitId
        {
            get { return businessUnitId; }
            set
            {
                // Nullable comparison: assigning null over null skips the call, while null to a
                // Guid counts as a change.
                if (businessUnitId == value) return;
                businessUnitId = value;

                OnPropertyChanged(nameof(BusinessUnitId));
            }
        }

        public decimal Credit
        {
            get { return credit; }
            set
            {
                // Decimal equality ignores scale: setting 5.00 over 5.0 counts as no change, so
                // 5.0 stays stored.
                if (credit == value) return;
                credit = value;

                OnPropertyChanged(nameof(Credit));
            }
        }

        public decimal Debit
        {
            get { return debit; }
            set
            {
                if (debit == value) return;
                debit = value;

                OnPropertyChanged(nameof(Debit));
            }
        }

        [Required]
        public GeneralLedgerAccount Account
        {
            get { return account; }
            set
            {
                if (account == value) return;
                account = value;

                OnPropertyChanged(nameof(Account));
            }
        }

        [ForeignKey("Partner")]
        public Guid? PartnerId
        {
            get { return partnerId; }
            set
            {
                if (partnerId == value) return;
                partnerId = value;

                OnPropertyChanged(nameof(PartnerId));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Account is copied by reference, so the clone and the original share one account object.
        /// </summary>
        public override object Clone() 
            => new GeneralLedgerTransaction()
            {
                BusinessUnitId = BusinessUnitId,
                Credit = Credit,
                Debit = Debit,
                Account = Account,
                PartnerId = PartnerId
            }.Apply(this as IPartitionedEntityBase);

        /// <summary>
        /// BaseEqual runs first; Account is compared last through its own Equals.
        /// </summary>
        public override bool Equals(GeneralLedgerTransaction other)
            => other != null
            && BaseEqual(other)
            && BusinessUnitId == other.BusinessUnitId
            && Credit == other.Credit
            && Debit == other.Debit
            && PartnerId == other.PartnerId
            && (Account == null ? other.Account == null : Account.Equals(other.Account));

        #endregion
    }
}
