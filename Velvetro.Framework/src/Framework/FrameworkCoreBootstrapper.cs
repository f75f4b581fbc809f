/*
 * Registers the framework's core services into the dependency-injection container when the host
 * calls RegisterMappings, using the IServiceCollection passed to the base Bootstrapper. The
 * cryptography, validation, command-queue, online-awareness and text services are singletons, so
 * every consumer shares one instance. The telemetry command, the logger telemetry provider and the
 * document describer are transient, so each resolution builds a new instance.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Framework.Cryptography;
using Velvetro.Framework.Documents;
using Velvetro.Framework.i18n;
using Velvetro.Framework.Net;
using Velvetro.Framework.Scheduler;
using Velvetro.Framework.Telemetry;
using Velvetro.Framework.Validation;

namespace Velvetro.Framework
{
    public class FrameworkCoreBootstrapper : Bootstrapper
    {
        public FrameworkCoreBootstrapper(IServiceCollection services, IConfiguration configuration) : base(services, configuration)
        {
        }

        public override void RegisterMappings()
        {
            // The logging services are what the framework's services take their loggers from.
            Services.AddLogging();

            Services.AddSingleton<IHashingService, HashingService>();
            Services.AddSingleton<ISymmetricEncryptor, SymmetricEncryptor>();
            Services.AddSingleton<IAsymmetricDecryptionService, AsymmetricDecryptionService>();

            // LightEntityValidator has no instance fields, so one shared singleton keeps no state
            // between calls.
            Services.AddSingleton<IEntityValidator, LightEntityValidator>();
            Services.AddSingleton<ILocalCommandQueue, LocalCommandQueue>();
            Services.AddTransient<ReportTelemetryEventCommand>();
            Services.AddSingleton<IOnlineAwarenessService, OnlineAwarenessService>();

            Services.AddSingleton<ITextCasingService, SerbianTextCasingService>();
            Services.AddSingleton<IDiacriticsGeneratorService, DiacriticsGeneratorService>();


            Services.AddTransient<LoggerTelemetryServiceProvider>();
            Services.AddTransient<IDocumentDescriber, DocumentDescriber>();
        }
     }
}
