/*
 * Base of the application's telemetry service. It sends each event to every provider type added
 * with Add, resolving the provider from the service provider at each send; the log provider is
 * always there. A provider that fails is logged and handed to the exception handling service, and
 * the remaining providers still get the event, so telemetry never breaks the caller's work.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Velvetro.Framework.Logging;

namespace Velvetro.Framework.Telemetry;

public abstract class TelemetryService : ITelemetryService
{
    private readonly IServiceProvider serviceProvider;
    private readonly IExceptionHandlingService exceptionHandlingService;
    private readonly ILogger logger;
    private readonly List<Type> providerTypes = new();

    protected TelemetryService(IServiceProvider serviceProvider, IExceptionHandlingService exceptionHandlingService, ILogger logger)
    {
        this.serviceProvider = serviceProvider;
        this.exceptionHandlingService = exceptionHandlingService;
        this.logger = logger;
        Add<LoggerTelemetryServiceProvider>();
    }

    protected void Add<TProvider>() where TProvider : ITelemetryServiceProvider
    {
        providerTypes.Add(typeof(TProvider));
    }

    public abstract TelemetryContext GetDefaultTelemetryContext(string correlationId = null);

    public async Task SendTelemetryEventAsync<T>(T eventData, CancellationToken cancellationToken) where T : TelemetryEvent
    {
        foreach (var providerType in providerTypes)
        {
            try
            {
                var provider = (ITelemetryServiceProvider)serviceProvider.GetRequiredService(providerType);
                await provider.SendTelemetryEventAsync(eventData, cancellationToken);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "[TelemetryService]::SendTelemetryEventAsync>> {Provider} failed for {Event}", providerType.Name, eventData.Name);
                exceptionHandlingService.HandleException(ex);
            }
        }
    }
}
