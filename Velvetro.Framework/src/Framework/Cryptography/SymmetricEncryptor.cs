/*
 * Password-based AES-GCM encryption of text. The key is derived from the password with PBKDF2
 * (SHA-256) over a random salt; the base64 result holds the salt, the nonce, the tag and the cipher
 * text, so the same password decrypts it. A wrong password or altered data fails the tag check
 * and throws a CryptographicException.
 */
using System.Security.Cryptography;
using System.Text;

namespace Velvetro.Framework.Cryptography;

public class SymmetricEncryptor : ISymmetricEncryptor
{
    private const int SaltSize = 16;
    private const int NonceSize = 12;
    private const int TagSize = 16;
    private const int KeySize = 32;
    private const int Iterations = 100_000;

    public string EncryptString(string toEncrypt, string password)
    {
        var salt = RandomNumberGenerator.GetBytes(SaltSize);
        var nonce = RandomNumberGenerator.GetBytes(NonceSize);
        var plain = Encoding.UTF8.GetBytes(toEncrypt);
        var cipher = new byte[plain.Length];
        var tag = new byte[TagSize];

        using var aes = new AesGcm(GetKey(password, salt), TagSize);
        aes.Encrypt(nonce, plain, cipher, tag);

        return Convert.ToBase64String(new List<byte[]> { salt, nonce, tag, cipher }.Merge());
    }

    public string DecryptToString(string base64EncryptedData, string password)
    {
        var data = Convert.FromBase64String(base64EncryptedData);
        var parts = data.Split(new[] { SaltSize, NonceSize, TagSize, data.Length - SaltSize - NonceSize - TagSize });
        var plain = new byte[parts[3].Length];

        using var aes = new AesGcm(GetKey(password, parts[0]), TagSize);
        aes.Decrypt(parts[1], parts[3], parts[2], plain);

        return plain.Serialize();
    }

    private static byte[] GetKey(string password, byte[] salt)
    {
        return Rfc2898DeriveBytes.Pbkdf2(password, salt, Iterations, HashAlgorithmName.SHA256, KeySize);
    }
}
