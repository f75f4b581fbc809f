/*
 * Registers the HTTP telemetry sender with the dependency container as a transient, so each
 * resolution gets a new instance.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Velvetro.Tx;

public class TxBootstrapper:Framework.Bootstrapper
{
    public TxBootstrapper(IServiceCollection services, IConfiguration configuration) : base(services, configuration)
    {
    }

    public override void RegisterMappings()
    {
        Services.AddTransient<HttpTelemetryServiceProvider>();
    }
}
