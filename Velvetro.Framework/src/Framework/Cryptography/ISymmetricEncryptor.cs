/*
 * Password-based string encryption, with base64 text as the encrypted form.
 */
namespace Velvetro.Framework.Cryptography;

public interface ISymmetricEncryptor
{
    string EncryptString(string toEncrypt, string password);

    string DecryptToString(string base64EncryptedData, string password);
}
