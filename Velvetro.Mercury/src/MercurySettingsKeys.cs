/*
 * Holds the configuration key used to look up the Mercury SQLite connection string.
 */
namespace Velvetro.Mercury;

public class MercurySettingsKeys
{
    public const string SQL_CONNECTION_KEY = "sql-mercury-db";
}
