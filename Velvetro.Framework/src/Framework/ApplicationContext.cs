/*
 * Process-wide facts about the running program: its environment, read from the
 * ASPNETCORE_ENVIRONMENT variable (PRODUCTION when unset or unknown), the entry assembly's version
 * and the machine name.
 */
using System.Reflection;
using Velvetro.Framework.Enums;

namespace Velvetro.Framework;

public static class ApplicationContext
{
    public static PredefinedEnvironment Environment =>
        System.Enum.TryParse(System.Environment.GetEnvironmentVariable(FrameworkAppSettingKeys.APP_ENVIRONMENT), true, out PredefinedEnvironment environment)
        && environment != PredefinedEnvironment.UNDEFINED
            ? environment
            : PredefinedEnvironment.PRODUCTION;

    public static string MachineName => System.Environment.MachineName;

    public static string GetAppVersion()
    {
        return Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "N/A";
    }
}
