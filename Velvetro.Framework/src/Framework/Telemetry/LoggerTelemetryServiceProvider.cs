/*
 * Telemetry provider that hands each event to the logger at Information level, along with the
 * event's indented JSON. It completes without awaiting anything and never reads the cancellation
 * token.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Velvetro.Framework.Telemetry
{
    public class LoggerTelemetryServiceProvider: ITelemetryServiceProvider
    {
        private readonly ILogger logger;
        public LoggerTelemetryServiceProvider(ILogger<LoggerTelemetryServiceProvider> logger)
        {
            this.logger = logger;
        }

        public async Task SendTelemetryEventAsync<T>(T eventData, CancellationToken cancellationToken) where T : TelemetryEvent
        {
            logger.LogInformation("{EventName} TX:>> \n {EventData}", eventData.Name, JsonConvert.SerializeObject(eventData,
                                                      Formatting.Indented));
            await Task.CompletedTask;

        }
    }
}
