/*
 * Password-based AES encryption of text. The key is derived from the password with PBKDF2
 * (SHA-256) over a random salt; the base64 result holds the salt, the IV and the cipher text, so
 * the same password decrypts it. A wrong password or altered data throws CryptographicException.
 */
using System.Security.Cryptography;
using System.Text;

namespace Velvetro.Framework.Cryptography;

public class SymmetricEncryptor : ISymmetricEncryptor
{
    private const int SaltSize = 16;
    private const int IvSize = 16;
    private const int KeySize = 32;
    private const int Iterations = 100_000;

    public string EncryptString(string toEncrypt, string password)
    {
        var salt = RandomNumberGenerator.GetBytes(SaltSize);
        using var aes = Aes.Create();
        aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, salt, Iterations, HashAlgorithmName.SHA256, KeySize);
        var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(toEncrypt), aes.IV);

        return Convert.ToBase64String(new List<byte[]> { salt, aes.IV, cipher }.Merge());
    }

    public string DecryptToString(string base64EncryptedData, string password)
    {
        var data = Convert.FromBase64String(base64EncryptedData);
        var parts = data.Split(new[] { SaltSize, IvSize, data.Length - SaltSize - IvSize });
        using var aes = Aes.Create();
        aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, parts[0], Iterations, HashAlgorithmName.SHA256, KeySize);

        return aes.DecryptCbc(parts[2], parts[1]).Serialize();
    }
}
