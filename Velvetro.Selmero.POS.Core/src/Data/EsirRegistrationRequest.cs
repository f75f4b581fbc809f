/*
 * Carry a till registration to the cloud and its reply: the stored registration and the session
 * it belongs to.
 */
using Velvetro.Esir;

namespace Velvetro.Selmero.POS.Data;

public class EsirRegistrationRequest
{
    public string FirstName { get; set; } = default!;

    public string LastName { get; set; } = default!;

    public string Email { get; set; } = default!;

    public string CompanyIdentifier { get; set; } = default!;

    public bool VatCompany { get; set; }

    public string SessionId { get; set; } = default!;

    public string CorrelationId { get; set; } = default!;
}

public class EsirRegistrationResponse
{
    public Registration RegistrationInfo { get; set; } = default!;

    public string SessionId { get; set; } = default!;
}
