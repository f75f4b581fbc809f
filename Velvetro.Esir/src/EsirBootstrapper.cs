/*
 * Hooks the invoice document describer into the framework. RegisterMappings adds it to the service
 * collection, and InitAsync later resolves the shared describer and hands it that service type, so
 * RegisterMappings must run first.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Framework;
using Velvetro.Framework.Documents;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Esir
{
   public class EsirBootstrapper : Bootstrapper
   {
      public EsirBootstrapper(IServiceCollection services, IConfiguration configuration) : base(services, configuration)
      {
      }

      public override void RegisterMappings()
      {
         Services.AddTransient<EsirDocumentDescribingService>();
      }

      public override async Task InitAsync(CancellationToken cancellationToken)
      {
         // Builds a new provider from the collection as it stands at this point.
         var provider = Services.BuildServiceProvider();
         var documentDescriber = provider.GetRequiredService<IDocumentDescriber>();
         documentDescriber.AddDescribingService<EsirDocumentDescribingService>();

         await Task.CompletedTask;
      }
   }
}
