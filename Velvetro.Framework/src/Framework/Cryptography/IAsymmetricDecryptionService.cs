/*
 * Decrypts base64 cipher text with the key passed as publicKey and returns a string.
 */
namespace Velvetro.Framework.Cryptography;

public interface IAsymmetricDecryptionService
{
    string Decrypt(string base64EncodedCipherText, string publicKey);
}
