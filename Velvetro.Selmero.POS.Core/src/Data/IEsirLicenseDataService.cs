/*
 * Declares a single renewal call that returns a SubscriptionLicense.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Data;

public interface IEsirLicenseDataService
{
    Task<SubscriptionLicense> RenewAsync(CancellationToken cancellationToken);
}
