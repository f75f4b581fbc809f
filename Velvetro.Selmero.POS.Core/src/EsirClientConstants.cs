/*
 * Holds shared settings: a page size, configuration key names, timeouts and download paths. All
 * except TIMEOUT_PFR_HEALTH_CHECK are mutable static fields that any code can change at runtime.
 */
namespace Velvetro.Selmero.POS
{
    public static class EsirClientConstants
    {
        public static int PRODUCTS_PAGE_COUNT = 200;
        public static string ESIR_ENDPOINT_KEY = "esir";
        public static string TELEMETRY_DEBUG_ENABLED = "tx-debug";
        public static byte CLOUD_SYNC_TIMEOUT = 10;
        public static string ESIR_SETUP_PATH = "https://cdn.pos-vendor.example/esir/esir-setup.exe";
        public static string ESIR_VERSION_PATH = "https://cdn.pos-vendor.example/esir/version.txt";

        /// <summary>
        /// The only compile-time constant here, so its value is copied into any code that
        /// references it.
        /// </summary>
        public const int TIMEOUT_PFR_HEALTH_CHECK = 10;
    }
}
