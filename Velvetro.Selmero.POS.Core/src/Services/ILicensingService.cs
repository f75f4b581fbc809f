/*
 * Declares fetching a tenant's SubscriptionTicket, a type taken from the Data namespace.
 */
using Velvetro.Selmero.POS.Data;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Services;

public interface ILicensingService
{
    Task<SubscriptionTicket> GetSubscriptionTicketAsync(Guid tenantId, CancellationToken cancellationToken);
}
