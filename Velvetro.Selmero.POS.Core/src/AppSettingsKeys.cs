/*
 * Holds the configuration key name for the API base address.
 */
namespace Velvetro.Selmero.POS
{
    public class AppSettingsKeys
    {   
        public const string SELMERO_HOST_BASE_KEY = "selmero-api-base";
    }
}
