/*
 * Holds the names under which settings are looked up, not the settings themselves. Each constant
 * is a key name, so editing a value means a setting stored under the old name no longer matches.
 * Microsoft.Extensions.Configuration compares keys without regard to case, so the camel-cased
 * parts of some values do not change lookup there.
 */
namespace Velvetro.Framework;

/// <summary>
/// APP_ENVIRONMENT is the standard ASP.NET Core environment variable name, and the Key Vault value
/// uses underscores where the rest use hyphens, so it must be typed exactly as written.
/// </summary>
public static class FrameworkAppSettingKeys
{
    // base env keys
    public const string APP_ENVIRONMENT = "ASPNETCORE_ENVIRONMENT";

    // keyvault
    public const string AZURE_KEYVAULT_KEY = "azure_keyvault_host";

    // service bus
    public const string AZURE_BUS_NAMESPACES_KEY = "azure-bus-namespaces";
    public const string AZURE_BUS_CONNECTION_KEY = "azure-bus-host";

    // blob storage config
    public const string AZURE_BLOB_KEY = "azure-blob-host";

    // computer vision config
    public const string AZURE_VISION_KEY = "azure-vision-key";
    public const string AZURE_VISION_HOST = "azure-vision-host";
    public const string AZURE_VISION_REGION = "azure-vision-region";

    // content delivery network config
    public const string AZURE_CDN_HOST = "azure-cdn-host";

    // redis - cache config
    public const string AZURE_REDIS_KEY = "azure-redis-host";

    // azure storage local upload folder key
    public const string BLOB_STORAGE_UPLOAD_FOLDER_KEY = "azure-storage-localdir";

    // cors
    public const string AUTH_CORS_DOMAINS_KEY = "cors-host-list";

    // identity
    public const string AUTH_IDENTITY_SHOW_PII = "auth-identity-show-pii";

    // jwt
    public const string AUTH_JWT_SECRET_KEY = "auth-jwt-secret";
    public const string AUTH_JWT_VERIFY_LIFETIME_KEY = "auth-jwt-checklifetime";
    public const string AUTH_JWT_CLOCK_SKEW_KEY = "auth-jwt-clockSkew";

    // claims
    public const string AUTH_CLAIMS_VERSION_KEY = "auth-claims-version";

    // cookie
    public const string AUTH_COOKIE_DOMAIN_KEY = "auth-cookie-domain";
    public const string AUTH_COOKIE_NAME_KEY = "auth-cookie-name";
    /// <summary>
    /// The constant name states minutes but the value does not, so the unit is known only from the
    /// name; the token expiration key works the same way.
    /// </summary>
    public const string AUTH_COOKIE_EXPIRATION_IN_MINUTES_KEY = "auth-cookie-expiration";

    // time
    public const string AUTH_TOKEN_EXPIRATION_IN_MINUTES_KEY = "auth-token-expiration";

    // social microsoft
    public const string AUTH_MICROSOFT_CLIENTID_KEY = "auth-microsoft-clientId";
    /// <summary>
    /// Each social provider has a client id key and a secret key, and the constant says
    /// CLIENTSECRET while the value ends in -secret.
    /// </summary>
    public const string AUTH_MICROSOFT_CLIENTSECRET_KEY = "auth-microsoft-secret";

    // social google
    public const string AUTH_GOOGLE_CLIENTID_KEY = "auth-google-clientId";
    public const string AUTH_GOOGLE_CLIENTSECRET_KEY = "auth-google-secret";

    // social facebook
    public const string AUTH_FACEBOOK_CLIENTID_KEY = "auth-facebook-clientId";
    public const string AUTH_FACEBOOK_CLIENTSECRET_KEY = "auth-facebook-secret";

    // data protection
    public const string AUTH_DATAPROTECTION_BLOB_URI_KEY = "auth-dataprotection-blob";

    // host name keys
    // auth host endpoint
    public const string HOST_AUTH_CONFIG_KEY = "host-auth-endpoint";

    // chronos host endpoint
    public const string HOST_CHRONOS_CONFIG_KEY = "host-chronos-endpoint";

    // web host endpoint
    public const string HOST_WEB_CONFIG_KEY = "host-web-endpoint";

    // xp host endpoint
    public const string HOST_XP_CONFIG_KEY = "host-xp-endpoint";

    // tx host endpoint
    public const string HOST_TX_CONFIG_KEY = "host-tx-endpoint";

    // azure bus topic names
    public const string AZURE_BUS_TOPIC_SCHEDULER = "azure-bus-topic-scheduler";
    /// <summary>
    /// These values name the keys that hold topic settings and are not topic names themselves.
    /// </summary>
    public const string AZURE_BUS_TOPIC_TX_REPORT = "azure-bus-topic-txreport";

    // signalr
    public const string AZURE_SIGNALR_SERVICE_ENABLED = "azure-signalr-enabled";
    public const string AZURE_SIGNALR_HOST = "azure-signalr-host";
    public const string AZURE_SIGNALR_CSP = "azure-signalr-csp";

    // mail (emails settings)
    public const string MAIL_SENDBLUE_APIKEY = "mail-sendblue-apikey";
    public const string MAIL_SENDING_ENABLED = "mail-sending-enabled";

    // xp settings
    public const string XP_CACHE_BUSTER = "xp-cache-buster";
    public const string XP_CACHE_ENABLED = "xp-cache-enabled";

    // security csp keys
    public const string CSP_ENABLED_KEY = "csp-enabled";
    public const string CSP_FRAME_ANCESTORS = "csp-frame-ancestors";
    public const string CSP_CONNECT_SRC = "csp-connect-src";
    public const string CSP_MEDIA_SRC = "csp-media-src";
    public const string CSP_SCRIPT_SRC = "csp-script-src";
    /// <summary>
    /// The constant says SRC but the value ends in -uri, so use the constant rather than rebuilding
    /// the string from its name.
    /// </summary>
    public const string CSP_REPORT_SRC = "csp-report-uri";

    /// <summary>
    /// These values start with azuremaps- rather than the azure- prefix used above.
    /// </summary>
    public const string MAPS_HOST_URL = "azuremaps-service-url";
    public const string MAPS_CLIENT_KEY = "azuremaps-service-key";

    // Report settings
    public const string REPORTING_REQUEST_KEY = "reporting-topic-request";
    /// <summary>
    /// The three reporting keys differ only in their last word: request, result and cleanup.
    /// </summary>
    public const string REPORTING_RESULT_KEY = "reporting-topic-result";
    public const string REPORTING_CLEANUP_KEY = "reporting-topic-cleanup";

    // nbs key
    public const string NBS_USER_NAME = "nbs-user-name";
    public const string NBS_USER_PASSWORD = "nbs-user-password";
    public const string NBS_USER_LICENSE = "nbs-user-license";

    // blob storage container keys
    public const string ARCHIVE_BLOB_KEY = "archive-blob-host";
}
