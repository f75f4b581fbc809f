/*
 * Claim type names as short strings; a claim stored under an old value stops matching if one
 * changes. CULTURE uses i18n instead of an abbreviation.
 */
namespace Velvetro.Framework.Enums;

public static class PredefinedClaimsKeys
{
    public const string SESSION_ID = "sid";
    public const string COHORT = "cht";
    public const string RESOURCE_TYPE = "rtp";
    public const string RESOURCE_ID = "rid";
    public const string TENANT_ID = "tnt";
    public const string ROLE = "rle";
    public const string FIRST_NAME = "fnme";
    public const string LAST_NAME = "lnme";
    public const string EMAIL = "eml";
    public const string CULTURE = "i18n";
    public const string VERSION = "ver";
    public const string GRANTED_AT = "gat";
    public const string PROVIDER = "pvd";
    public const string COLOR = "clr";
    public const string USER_GUEST = "ugst";
}
