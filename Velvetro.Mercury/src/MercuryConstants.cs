/*
 * Holds a fixed six-digit partner code string used across the domain.
 */
namespace Velvetro.Mercury
{
    public static class MercuryConstants
    {
        #region PARTNER
        public const string OTHERS_PARTNER_CODE = "999999";
        #endregion
    }
}
