/*
 * Declares asynchronous key-value get and set, alongside a synchronous Remove that returns a bool.
 */
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Services;

public interface ISecureStorage
{
    Task<string> GetAsync(string key);
    Task SetAsync(string key, string value);
    bool Remove(string key);
}
