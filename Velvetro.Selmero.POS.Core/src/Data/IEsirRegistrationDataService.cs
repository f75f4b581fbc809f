/*
 * Declares submitting a registration, resending the email for a registration id, and confirming a
 * registration with a confirmation request, each with its own response type.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Data;

public interface IEsirRegistrationDataService
{
    Task<EsirRegistrationResponse> RegisterAsync(EsirRegistrationRequest request, CancellationToken cancellationToken);
    Task ResendEmailAsync(Guid registrationId, CancellationToken cancellationToken);
    Task<EsirConfirmationResponse> ConfirmAsync(EsirConfirmationRequest request, CancellationToken cancellationToken);
}
