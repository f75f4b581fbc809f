/*
 * Pushes report and document state changes to clients, each call taking its info object and a
 * cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Framework.Events;

public interface IClientNotifyingService
{
    Task ReportStateChangedAsync(ReportInfo reportInfo, CancellationToken cancellationToken);

    Task DocumentStateChangedAsync(DocumentStateChangedInfo documentInfo, CancellationToken cancellationToken);
}
