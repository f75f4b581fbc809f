/*
 * The till's built-in settings, added before appsettings.json so that the file overrides them:
 * telemetry debugging is off unless the file turns it on.
 */
using Microsoft.Extensions.Configuration;

namespace Velvetro.Selmero.POS.Config;

public static class ConfigurationBuilderExtensions
{
    public static IConfigurationBuilder AddConfiguration(this IConfigurationBuilder builder)
    {
        return builder.AddInMemoryCollection(new Dictionary<string, string>
        {
            [EsirClientConstants.TELEMETRY_DEBUG_ENABLED] = "false"
        });
    }
}
