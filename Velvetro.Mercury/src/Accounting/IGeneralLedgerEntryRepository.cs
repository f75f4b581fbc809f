/*
 * General ledger entry data access with only the members of the partitioned repository.
 */
using Velvetro.Framework.Domain.Partitions;

namespace Velvetro.Mercury.Accounting
{
    public interface IGeneralLedgerEntryRepository : IPartitionedRepository<GeneralLedgerEntry>
    {
    }
}
