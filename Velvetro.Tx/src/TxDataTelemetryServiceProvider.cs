/*
 * Stores telemetry events through the repository instead of posting them. Each event becomes a
 * TxEvent that is passed to AddAsync with the caller's cancellation token.
 */
using Velvetro.Framework.Telemetry;

namespace Velvetro.Tx;

public class TxDataTelemetryServiceProvider : ITelemetryServiceProvider
{
    private readonly ITxEventRepository txEventRepository;

    public TxDataTelemetryServiceProvider(ITxEventRepository txEventRepository)
    {
        this.txEventRepository = txEventRepository;
    }

    public async Task SendTelemetryEventAsync<T>(T eventData, CancellationToken cancellationToken) where T : TelemetryEvent
    {
        TxEvent txEvent = new TxEvent(eventData);
        await txEventRepository.AddAsync(txEvent, cancellationToken);
    }
}
