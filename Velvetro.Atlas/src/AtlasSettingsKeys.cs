/*
 * Holds the configuration key under which the Atlas SQLite connection string is read.
 */
using System.Numerics;

namespace Velvetro.Atlas;

public class AtlasSettingsKeys
{
    public const string SQL_CONNECTION_KEY = "sql-atlas-db";
}
