/*
 * Configuration key names: the SQL connection, plus development host and PIN.
 */
namespace Velvetro.Esir
{
   public class EsirSettingsKeys
   {
      public const string SQL_CONNECTION_KEY = "azure-sql-esir";
      public const string VPFR_DEV_HOST = "vpfr-dev-host";
      public const string VPFR_DEV_PIN = "vpfr-dev-pin";
   }
}
