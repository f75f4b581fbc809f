/*
 * A partitioned cashier store that adds a lookup of all cashiers of one business unit within a
 * tenant.
 */
using Velvetro.Framework.Domain.Partitions;

namespace Velvetro.Esir;

public interface IEsirCashierRepository : IPartitionedRepository<Cashier>
{
    Task<IList<Cashier>> GetAllAsync(Guid businessUnitId, Guid tenantId, CancellationToken cancellationToken);
}
