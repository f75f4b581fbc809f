/*
 * Sends one telemetry event to the telemetry web API over HTTP and reports a non-success reply
 * instead of throwing. Each call creates the TxApi named client, converts the event to a TxEvent,
 * posts it as JSON and reads the reply body. On a failed status, the event, body and elapsed time
 * go to the exception handling service, and the id it returns is logged with the event.
 */
using System.Diagnostics;
using System.Net.Http.Json;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Logging;
using Velvetro.Framework.Telemetry;

namespace Velvetro.Tx;

public class HttpTelemetryServiceProvider : ITelemetryServiceProvider
{
    private readonly IHttpClientFactory httpClientFactory;
    private readonly ILogger<HttpTelemetryServiceProvider> logger;
    private readonly IExceptionHandlingService exceptionHandlingService;

    public HttpTelemetryServiceProvider(IHttpClientFactory httpClientFactory,
        ILogger<HttpTelemetryServiceProvider> logger, IExceptionHandlingService exceptionHandlingService)
    {
        this.httpClientFactory = httpClientFactory;
        this.logger = logger;
        this.exceptionHandlingService = exceptionHandlingService;
    }

    public async Task SendTelemetryEventAsync<T>(T eventData, CancellationToken cancellationToken) where T:TelemetryEvent
    {
        // The factory creates a new client on each call, and the using declaration disposes it
        // when the method ends.
        using var client = httpClientFactory.CreateClient(PredefinedHttpClientConfig.TxApi.ToString());
        var txEvent = new TxEvent(eventData);
        // Started before the post, so the "ttc" value reported on failure covers both the post and
        // reading the body.
        var watch = Stopwatch.StartNew();
        var response = await client.PostAsJsonAsync("/v1/telemetry",txEvent,cancellationToken);
        var content = await response.Content.ReadAsStringAsync(cancellationToken);
        // A non-success status is reported and logged but never rethrown. Exceptions from the post
        // or the read themselves, such as cancellation, still reach the caller.
        if (!response.IsSuccessStatusCode)
        {
            var sentryId = exceptionHandlingService.HandleException(new TrackingException("HttpTelemetryServiceProvider send event failed")
            {
                Data =
                {
                    {"txEvent", JsonConvert.SerializeObject(txEvent, Formatting.Indented)},
                    {"response", JsonConvert.SerializeObject(content) },
                    {"ttc", watch.ElapsedMilliseconds}
                }
            });
            logger.LogError($"[HttpTelemetryServiceProvider]::SendTelemetryEventAsync>> report failed. SentryId:{sentryId}\n{JsonConvert.SerializeObject(txEvent)}");
        }
    }
}
