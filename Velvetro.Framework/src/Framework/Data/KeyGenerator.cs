/*
 * Random keys drawn from a cryptographic random source: digits and upper-case letters, and
 * lower-case letters too unless mixedCase is false.
 */
using System.Security.Cryptography;

namespace Velvetro.Framework.Data;

public static class KeyGenerator
{
    private const string UpperCaseCharacters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    private const string MixedCaseCharacters = UpperCaseCharacters + "abcdefghijklmnopqrstuvwxyz";

    public static string GetUniqueKey(int size = 32, bool mixedCase = true)
    {
        return RandomNumberGenerator.GetString(mixedCase ? MixedCaseCharacters : UpperCaseCharacters, size);
    }
}
