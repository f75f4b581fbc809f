/*
 * Computes SHA-256 and keyed HMAC-SHA-256 digests of a string's UTF-8 bytes and returns them as
 * lowercase hexadecimal text. Each call creates and disposes its own hash object, so calls share
 * no hashing state.
 */
using Microsoft.Extensions.Logging;
using System.Security.Cryptography;
using System.Text;

namespace Velvetro.Framework.Cryptography;

public class HashingService : IHashingService
{
    private readonly ILogger<HashingService> logger;

    public HashingService(ILogger<HashingService> logger)
    {
        this.logger = logger;
    }

    public string GetHMACSha256(byte[] key, string payload)
    {
        using (var hmac = new HMACSHA256(key))
        {
            var stringBuilder = new StringBuilder();

            // A null payload makes the UTF-8 encoder throw before any hashing happens.
            var encodedPayloadBytes = Encoding.UTF8.GetBytes(payload);
            var hashBytes = hmac.ComputeHash(encodedPayloadBytes);

            foreach (var hashByte in hashBytes)
            {
                // x2 gives two lowercase hex digits per byte, so byte 10 becomes 0a and a 32-byte
                // digest becomes a 64-character string.
                stringBuilder.Append(hashByte.ToString("x2"));
            }

            return stringBuilder.ToString();
        }
    }

    public string GetSha256Hash(string payload)
    {
        using (SHA256 hash = SHA256.Create())
        {
            var stringBuilder = new StringBuilder();
            // The count passed is the byte length of the same encoded text, so the whole payload
            // is hashed.
            var hashBytes = hash.ComputeHash(Encoding.UTF8.GetBytes(payload), 0, Encoding.UTF8.GetByteCount(payload));

            foreach (var hashByte in hashBytes)
            {
                stringBuilder.Append(hashByte.ToString("x2"));
            }

            return stringBuilder.ToString();
        }
    }
}
