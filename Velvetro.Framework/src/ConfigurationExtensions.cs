/*
 * Reads a required string setting by key; a missing, empty or whitespace-only value throws
 * InvalidOperationException naming the key.
 */
using Microsoft.Extensions.Configuration;

namespace Velvetro;

public static class ConfigurationExtensions
{
    public static string SafeGetValue(this IConfiguration configuration, string key)
    {
        var result = configuration.GetValue<string>(key);
        if (string.IsNullOrWhiteSpace(result))
        {
            throw new InvalidOperationException("No configuration value found for key:" + key);
        }

        return result;
    }
}
