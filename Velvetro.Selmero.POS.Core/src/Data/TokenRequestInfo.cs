/*
 * Carry the client-credentials token request and its reply, with data-annotation rules that
 * validation can enforce.
 */
using System.ComponentModel.DataAnnotations;
using Velvetro.Framework.Validation;

namespace Velvetro.Selmero.POS.Data;

public class TokenRequestInfo
{
    /// <summary>
    /// The match is case-insensitive and must cover the whole value, so only client_credentials, in
    /// any letter case, passes.
    /// </summary>
    [RegularExpression("(?i)client_credentials")]
    public string grant_type { get; set; } = default!;

    [Required(AllowEmptyStrings = false)]
    public string client_key { get; set; } = default!;

    [Required(AllowEmptyStrings = false)]
    public string client_secret { get; set; } = default!;
}

public class TokenResponseInfo
{
    [Required(AllowEmptyStrings = false)]
    public string access_token { get; set; } = default!;

    [Required(AllowEmptyStrings = false)]
    public long expires_at { get; set; }

    [IsPositive]
    public Guid TenantId { get; set; }
}
