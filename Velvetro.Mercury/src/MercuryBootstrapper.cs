/*
 * Plugs the Mercury document describer into startup. RegisterMappings puts the describing service
 * into the container as transient, and InitAsync later hands that type to the shared
 * IDocumentDescriber.
 */
using System;
using Velvetro.Framework;
using Velvetro.Framework.Documents;
using Velvetro.Mercury.Documents;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using System.Threading.Tasks;
using System.Threading;

namespace Velvetro.Mercury
{
    public class MercuryBootstrapper : Bootstrapper
    {
        public MercuryBootstrapper(IServiceCollection services, IConfiguration configuration) 
            : base(services, configuration)
        {
        }
        public override void RegisterMappings()
        {
            Services.AddTransient<MercuryDocumentDescribingService>();
        }
        public override async Task InitAsync(CancellationToken cancellationToken)
        {
            // A provider is built from the collection as it stands, so IDocumentDescriber must
            // already be registered there or GetRequiredService throws.
            var serviceProvider = Services.BuildServiceProvider();
            var documentDescriber = serviceProvider.GetRequiredService<IDocumentDescriber>();
            documentDescriber.AddDescribingService<MercuryDocumentDescribingService>();

            await Task.CompletedTask;
        }
    }
}
