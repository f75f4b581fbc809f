/*
 * Checks three cryptography services against fixed results: hashes of set inputs, a password-based
 * symmetric round trip, and RSA decryption of data made here with the raw private exponent. The
 * RSA test builds the cipher text by hand, with no padding scheme, so the decryptor's block
 * splitting and public-key arithmetic are what gets tested.
 */
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Logging.Abstractions;
using Velvetro.Framework.Cryptography;

using Xunit;

namespace Velvetro.Tests.Framework;

public class CryptographyTests
{
    [Fact]
    public void Hashes_match_known_digests()
    {
        var hashing = new HashingService(NullLogger<HashingService>.Instance);

        Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", hashing.GetSha256Hash("abc"));
        Assert.Equal("5bdcc146bf60754e6a042426089575c75a003f089d2739839dec58b964ec3843",
            hashing.GetHMACSha256(Encoding.UTF8.GetBytes("Jefe"), "what do ya want for nothing?"));
    }

    [Fact]
    public void Symmetric_round_trip_and_wrong_password()
    {
        var encryptor = new SymmetricEncryptor();

        var encrypted = encryptor.EncryptString("Račun 42", "lozinka");

        Assert.Equal("Račun 42", encryptor.DecryptToString(encrypted, "lozinka"));
        // The same cipher text under a different password must fail with a CryptographicException
        // or a subtype, not return altered text.
        Assert.ThrowsAny<CryptographicException>(() => encryptor.DecryptToString(encrypted, "pogrešna"));
    }

    [Fact]
    public void Decrypts_private_key_encrypted_data_with_public_key()
    {
        using var rsa = RSA.Create(2048);
        var key = RsaCryptoData.LoadFromPrivateKey(rsa.ToXmlString(true));
        var plain = string.Join(" ", Enumerable.Repeat("plain test data", 30));

        // Each chunk is one byte shorter than a block, which keeps it below the modulus when read
        // as an unsigned big-endian number. With a 256-byte block, the 479-byte text splits into
        // chunks of 255 and 224 bytes.
        var cipher = Encoding.UTF8.GetBytes(plain).Chunk(key.RsaBlockSize - 1)
            .SelectMany(chunk =>
            {
                var block = BigInteger.ModPow(new BigInteger(chunk, true, true), key.D, key.Modulus).ToByteArray(true, true);
                // ToByteArray returns the fewest bytes possible, so leading zeros pad each block
                // to the fixed size that the decryptor splits on.
                return new byte[key.RsaBlockSize - block.Length].Concat(block);
            })
            .ToArray();

        // Only the public part of the key (ToXmlString(false)) is passed in, so decryption must
        // raise each block to the public exponent.
        var decrypted = new AsymmetricDecryptionService().Decrypt(Convert.ToBase64String(cipher), rsa.ToXmlString(false));

        Assert.Equal(plain, decrypted);
    }
}
