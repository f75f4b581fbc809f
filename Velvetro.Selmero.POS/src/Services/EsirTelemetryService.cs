/*
 * Sets up telemetry for the client. It adds the HTTP telemetry provider only when the debug
 * setting reads true, and it builds the default context from the current AppContext.
 */
using Microsoft.Extensions.Configuration;
using Velvetro.Framework.Logging;
using Velvetro.Framework.Telemetry;
using Velvetro.Tx;

namespace Velvetro.Selmero.POS.Services;

public class EsirTelemetryService : TelemetryService
{
    public EsirTelemetryService(
        IConfiguration configuration,
        IServiceProvider serviceProvider,
        IExceptionHandlingService exceptionHandlingService,
        ILogger<EsirTelemetryService> logger)
        : base(serviceProvider, exceptionHandlingService,logger)
    {
        // ToLower makes the check case-insensitive, so "True" and "TRUE" also enable the provider.
        if (configuration.SafeGetValue(EsirClientConstants.TELEMETRY_DEBUG_ENABLED).ToLower() == "true")
        {
            Add<HttpTelemetryServiceProvider>();
        }
    }

    public override TelemetryContext GetDefaultTelemetryContext(string correlationId = null)
    {
        // A missing correlation id is replaced by a generated six-character key, and when no
        // cashier is selected the user id becomes "N/A".
        return new TelemetryContext
        {
            CorrelationId = correlationId ?? Framework.Data.KeyGenerator.GetUniqueKey(6, false),
            SessionId = AppContext.Current.SessionId,
            TenantId = AppContext.Current.TenantId.ToString(),
            UserId = AppContext.Current.SelectedCashier?.Id.ToString() ?? "N/A",
            AppName = "Integra"
        };
    }
}
