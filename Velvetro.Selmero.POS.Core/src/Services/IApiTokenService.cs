/*
 * Declares one per-tenant initialization call that returns only a Task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Services;

public interface IApiTokenService
{
    Task InitAsync(Guid tenantId, CancellationToken cancellationToken);
}
