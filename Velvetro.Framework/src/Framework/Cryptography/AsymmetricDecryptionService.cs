/*
 * Decrypts data that was encrypted with an RSA private key, using the matching public key in the
 * XML key format. The cipher text is a row of blocks of the modulus length, each an unsigned
 * big-endian number c; each block gives the plain bytes c^e mod n, and the joined bytes are read
 * as UTF-8 text. Cipher text whose length is not a whole number of blocks throws.
 */
using System.Numerics;

namespace Velvetro.Framework.Cryptography;

public class AsymmetricDecryptionService : IAsymmetricDecryptionService
{
    public string Decrypt(string base64EncodedCipherText, string publicKey)
    {
        var key = RsaCryptoData.LoadFromPublicKey(publicKey);
        var cipher = Convert.FromBase64String(base64EncodedCipherText);
        var blocks = cipher.Split(Enumerable.Repeat(key.RsaBlockSize, cipher.Length / key.RsaBlockSize));

        return blocks
            .Select(block => BigInteger.ModPow(new BigInteger(block, isUnsigned: true, isBigEndian: true), key.Exponent, key.Modulus)
                .ToByteArray(isUnsigned: true, isBigEndian: true))
            .ToList()
            .Merge()
            .Serialize();
    }
}
