/*
 * ESIR_APP_VERSION is static, not const, and joins both constants as "1164/1.0.19".
 */
namespace Velvetro.Esir
{
   public class EsirConstants
   {
      public const string EFU_IB_ID = "1164";
      public const string EFU_VERSION = "1.0.19";
      public static string ESIR_APP_VERSION = $"{EFU_IB_ID}/{EFU_VERSION}";

   }
}
