/*
 * Names of custom HTTP request headers, all with the nt- prefix so that senders and readers share
 * one spelling.
 */
namespace Velvetro.Framework;

public static class PredefinedHeader
{
    public const string INCLUDE_DELETED = "nt-deleted";
    public const string TIMESTAMP_LAST_SYNCED = "nt-sync-last";
    public const string PRESERVE_TIMESTAMPS = "nt-timestamps-preserve";
    public const string APP_VERSION = "nt-version";
    public const string SERVER_NAME = "nt-machine";
    public const string ENVIRONMENT = "nt-env";
}
