/*
 * Reads user, session and tenant values from a ClaimsPrincipal by short claim type names. Each
 * getter takes the first matching claim. Required values throw InvalidOperationException when
 * their claim is absent, while optional ones return null or a fallback (MinValue, true, "N/A" or
 * Guid.Empty). Values are parsed as stored, so a malformed GUID, tick count or boolean throws from
 * the parse call.
 */
using System.Security.Claims;
using Velvetro.Framework.Enums;

namespace Velvetro;

public static class ClaimsPrincipalExtensions
{
    /// <summary>
    /// Uses the standard NameIdentifier claim, which must hold a GUID; otherwise Guid.Parse throws
    /// FormatException.
    /// </summary>
    public static Guid GetUserId(this ClaimsPrincipal principal)
    {
        var claim = principal.FindFirst(ClaimTypes.NameIdentifier);
        if (claim == null) throw new InvalidOperationException("No session claim found");

        return Guid.Parse(claim.Value);
    }

    public static string GetVersion(this ClaimsPrincipal principal)
    {
        var claim = principal.FindFirst("ver");
        if (claim == null) throw new InvalidOperationException("No session claim found");

        return claim.Value;
    }

    /// <summary>
    /// The claim holds a DateTime tick count, read as UTC. A missing claim yields DateTime.MinValue
    /// instead of throwing.
    /// </summary>
    public static DateTime GetGrantedAtUtc(this ClaimsPrincipal principal)
    {
        var claim = principal.FindFirst("gat");
        if (claim == null) return DateTime.MinValue;
        var asLongTicks = long.Parse(claim.Value);
        var result = new DateTime(asLongTicks, DateTimeKind.Utc);
        return result;
    }

    public static string GetEmail(this ClaimsPrincipal principal)
    {
        var claim = principal.FindFirst("eml");
        if (claim == null) throw new InvalidOperationException("No session claim found");

        return claim.Value;
    }

    /// <summary>
    /// Culture and color are optional and come back null when absent.
    /// </summary>
    public static string? GetCulture(this ClaimsPrincipal principal)
    {
        var claim = principal.FindFirst("i18n");

        return claim?.Value;
    }

    public static string? GetColor(this ClaimsPrincipal principal)
    {
        var claim = principal.FindFirst("clr");

        return claim?.Value;
    }

    public static string GetFirstName(this ClaimsPrincipal principal)
    {
        var claim = principal.FindFirst("fnme");
        if (claim == null) throw new InvalidOperationException("No first name claim found");

        return claim.Value;
    }

    public static string GetLastName(this ClaimsPrincipal principal)
    {
        var claim = principal.FindFirst("lnme");
        if (claim == null) throw new InvalidOperationException("No last name claim found");

        return claim.Value;
    }

    /// <summary>
    /// A principal without this claim counts as a guest. bool.Parse accepts "true" or "false" in
    /// any letter case and throws on anything else.
    /// </summary>
    public static bool IsGuest(this ClaimsPrincipal principal)
    {
        var claim = principal.FindFirst("ugst");
        if (claim == null) return true;

        return bool.Parse(claim.Value);
    }

    public static string GetSessionId(this ClaimsPrincipal principal)
    {
        var claim = principal.FindFirst("sid");
        if (claim == null) throw new InvalidOperationException("No session claim found");

        return claim.Value;
    }

    /// <summary>
    /// A missing cohort returns the literal "N/A" rather than null.
    /// </summary>
    public static string GetCohort(this ClaimsPrincipal principal)
    {
        var claim = principal.FindFirst("cht");

        return claim != null ? claim.Value : "N/A";
    }

    public static PredefinedResourceType GetResourceType(this ClaimsPrincipal principal)
    {
        var claim = principal.FindFirst("rtp");
        if (claim == null) throw new InvalidOperationException("No resource type claim found");

        // Parsing ignores case, and its return value is not checked, so an unrecognised value
        // yields the enum's default value instead of throwing.
        Enum.TryParse(claim.Value, true, out PredefinedResourceType resourceType);

        return resourceType;
    }

    public static string GetResourceId(this ClaimsPrincipal principal)
    {
        var claim = principal.FindFirst("rid");
        if (claim == null) throw new InvalidOperationException("No resource id claim found");

        return claim.Value;
    }

    public static string GetRole(this ClaimsPrincipal principal)
    {
        var claim = principal.FindFirst("rle");
        if (claim == null) throw new InvalidOperationException("No role claim found");

        return PredefinedRole.Normalize(claim.Value);
    }

    public static Guid GetTenantId(this ClaimsPrincipal principal)
    {
        // An absent tenant claim returns Guid.Empty, so callers must check for that value rather
        // than catch an exception.
        var claim = principal.FindFirst("tnt");

        return claim != null ? Guid.Parse(claim.Value) : Guid.Empty;
    }

    public static string GetAuthProvider(this ClaimsPrincipal principal)
    {
        var claim = principal.FindFirst("pvd");
        if (claim == null) throw new InvalidOperationException("No auth provider claim found");

        return claim.Value;
    }
}
