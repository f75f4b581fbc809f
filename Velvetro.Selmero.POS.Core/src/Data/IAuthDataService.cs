/*
 * Declares the two cloud sign-in calls: registering an account by email and password, and
 * exchanging an API key and secret for a token. Connect returns a Task despite lacking the Async
 * suffix.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Data;

public interface IAuthDataService
{
    /// <summary>
    /// Processes user registration to the cloud
    /// </summary>
    Task<AuthCredentials> RegisterAsync(string email, string password, string sessionId, string correlationId, CancellationToken cancellationToken);

    /// <summary>
    /// Gets JWT token from the API by API key and API secret
    /// </summary>
    /// <returns>JWT token</returns>
    Task<TokenResponseInfo> Connect(string apiKey, string apiSecret, CancellationToken cancellationToken);
}
