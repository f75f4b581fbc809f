/*
 * Carry the confirmation code of a registration to the cloud and its reply. A reply with Error
 * set refused the code; otherwise it holds the tenant, its first cashier, its settings and its
 * store.
 */
using Velvetro.Esir;
using Velvetro.Mercury.Auxiliary.BusinessUnits;

namespace Velvetro.Selmero.POS.Data;

public class EsirConfirmationRequest
{
    public Guid RegistrationId { get; set; }

    public string SessionId { get; set; } = default!;

    public string CorrelationId { get; set; } = default!;

    public string Code { get; set; } = default!;
}

public class EsirConfirmationResponse
{
    public string Error { get; set; }

    public Guid TenantId { get; set; }

    public bool ExistingRegistration { get; set; }

    public Cashier EsirCashier { get; set; }

    public Settings EsirSettings { get; set; }

    public BusinessUnit StoreInfo { get; set; }
}
