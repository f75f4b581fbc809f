/*
 * Reads an RSA key in the XML key format through RSACryptoServiceProvider and keeps the modulus,
 * the public exponent and, for private keys, the private exponent D, each read as the unsigned
 * big-endian number that the XML key format holds. The constructor is private, so instances come
 * only from the two static loaders, and both set the block size to the modulus length.
 */
using System.Numerics;
using System.Security.Cryptography;
using Velvetro.Framework.Exceptions;

namespace Velvetro.Framework.Cryptography;

public class RsaCryptoData
{
    private RsaCryptoData()
    {
        // 128 is only a starting value, since both loaders overwrite it.
        this.RsaBlockSize = 128;
    }

    public int RsaBlockSize { get; set; }

    public BigInteger D { get; set; }

    public BigInteger Exponent { get; set; }

    public BigInteger Modulus { get; set; }

    public static RsaCryptoData LoadFromPublicKey(string publicKey)
    {
        Guard.Check(publicKey);

#pragma warning disable CA1416 // This call site is reachable on all platforms. '...' is unsupported on: 'ios', 'maccatalyst', 'tvos'
        using var provider = new RSACryptoServiceProvider();
#pragma warning restore CA1416

        provider.FromXmlString(publicKey);

        // Exporting without the private part leaves D unset, so a public-key instance keeps D at
        // its default.
        var xmlParams = provider.ExportParameters(false);

        // just a sanity check
        if (xmlParams.Modulus == null || xmlParams.Exponent == null)
        {
            throw new NeverShouldHappenException();
        }

        // RsaBlockSize takes the modulus length in bytes: a 2048-bit key has a 256-byte modulus,
        // which gives 256.
        return new RsaCryptoData
        {
            Exponent = new BigInteger(xmlParams.Exponent, isUnsigned: true, isBigEndian: true),
            Modulus = new BigInteger(xmlParams.Modulus, isUnsigned: true, isBigEndian: true),
            RsaBlockSize = xmlParams.Modulus.Length
        };
    }

    public static RsaCryptoData LoadFromPrivateKey(string privateKey)
    {
        Guard.Check(privateKey);

#pragma warning disable CA1416 // This call site is reachable on all platforms. '...' is unsupported on: 'ios', 'maccatalyst', 'tvos'
        using var provider = new RSACryptoServiceProvider();
#pragma warning restore CA1416

        provider.FromXmlString(privateKey);

        // Asking for private parameters throws a CryptographicException when the XML held only a
        // public key.
        var xmlParams = provider.ExportParameters(true);

        // just a sanity check
        if (xmlParams.Modulus == null || xmlParams.Exponent == null || xmlParams.D == null)
        {
            throw new NeverShouldHappenException();
        }

        return new RsaCryptoData
        {
            D = new BigInteger(xmlParams.D, isUnsigned: true, isBigEndian: true),
            Exponent = new BigInteger(xmlParams.Exponent, isUnsigned: true, isBigEndian: true),
            Modulus = new BigInteger(xmlParams.Modulus, isUnsigned: true, isBigEndian: true),
            RsaBlockSize = xmlParams.Modulus.Length
        };
    }
}
