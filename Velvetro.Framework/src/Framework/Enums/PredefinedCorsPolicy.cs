/*
 * Shared name of the credentials-allowing CORS policy, so registration and use agree.
 */
namespace Velvetro.Framework.Enums;

public static class PredefinedCorsPolicy
{
    public const string CORS_WITH_CREDENTIALS = "CorsWithCredentials";
}
