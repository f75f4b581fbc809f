/*
 * Declares listing a tenant's cashiers with an includeDeleted flag, upserting one cashier, and
 * deleting one cashier.
 */
using Velvetro.Esir;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Data;

public interface ICashiersDataService
{
    Task<IList<Cashier>> GetAllAsync(Guid tenantId, bool includeDeleted, CancellationToken cancellationToken);
    Task<Cashier> UpsertAsync(Cashier cashier, CancellationToken cancellationToken);
    Task DeleteAsync(Cashier cashier, CancellationToken cancellationToken);
}
