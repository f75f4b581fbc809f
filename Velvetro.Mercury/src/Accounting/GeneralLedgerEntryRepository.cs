/*
 * Saves ledger entries through the partitioned repository, sanitizing each entity before the base
 * add-or-update runs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Mercury.DBContexts;

namespace Velvetro.Mercury.Accounting
{
    public class GeneralLedgerEntryRepository :
        PartitionedRepository<GeneralLedgerEntry, MercuryDbContext>,
        IGeneralLedgerEntryRepository
    {
        public GeneralLedgerEntryRepository(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }

        public override Task AddOrUpdateAsync(GeneralLedgerEntry entity, CancellationToken cancellationToken)
        {
            // Sanitize must run before the base call, so whatever it alters is what gets stored.
            entity.Sanitize();
            return base.AddOrUpdateAsync(entity, cancellationToken);
        }
    }
}
