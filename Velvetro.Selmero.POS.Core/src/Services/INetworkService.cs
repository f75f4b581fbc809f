/*
 * Declares a void start-up call and an API ping that returns a bool.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Services;

public interface INetworkService
{
    void InitAsync(CancellationToken cancellationToken);
    Task<bool> PingApiAsync(CancellationToken cancellationToken);
}
