/*
 * Base of every part's registration class: it holds the service collection and the configuration
 * it was built with. RegisterMappings adds the part's services; InitAsync runs after all parts are
 * registered and does nothing unless a part overrides it.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Velvetro.Framework;

public abstract class Bootstrapper
{
    protected Bootstrapper(IServiceCollection services, IConfiguration configuration)
    {
        Services = services;
        Configuration = configuration;
    }

    protected IServiceCollection Services { get; }

    protected IConfiguration Configuration { get; }

    public abstract void RegisterMappings();

    public virtual Task InitAsync(CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }
}
