/*
 * Contract for HashingService: hex HMAC-SHA-256 and SHA-256 of a string payload.
 */
namespace Velvetro.Framework.Cryptography;

public interface IHashingService
{
    string GetHMACSha256(byte[] key, string payload);

    string GetSha256Hash(string payload);
}
