/*
 * Keeps small secrets per Windows user: each value is encrypted with DPAPI (current user scope)
 * into its own file under the local application data folder; the file name is the key in hex.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Velvetro.Selmero.POS.Services;

public class SecureStorage : ISecureStorage
{
    private static readonly string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Velvetro", "SecureStorage");

    public async Task<string> GetAsync(string key)
    {
        var path = GetPath(key);
        if (!File.Exists(path))
        {
            return null;
        }

        var value = ProtectedData.Unprotect(await File.ReadAllBytesAsync(path), null, DataProtectionScope.CurrentUser);
        return Encoding.UTF8.GetString(value);
    }

    public async Task SetAsync(string key, string value)
    {
        Directory.CreateDirectory(folder);
        var data = ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser);
        await File.WriteAllBytesAsync(GetPath(key), data);
    }

    public bool Remove(string key)
    {
        var path = GetPath(key);
        if (!File.Exists(path))
        {
            return false;
        }

        File.Delete(path);
        return true;
    }

    private static string GetPath(string key) => Path.Combine(folder, Convert.ToHexString(Encoding.UTF8.GetBytes(key)));
}
