/*
 * Role names as they travel in claims; Normalize gives the one spelling that comparisons use.
 */
namespace Velvetro.Framework.Enums;

public static class PredefinedRole
{
    public static string Normalize(string role)
    {
        return role.Trim().ToUpperInvariant();
    }
}
