/*
 * Check-digit helpers that work on the decimal digits of a long. One gives a single mod-11 digit
 * from an iterative remainder; the other gives a two-digit mod-97 check, computed digit by digit
 * so that no large number is needed.
 */
using System.Globalization;

namespace Velvetro;

public static class ModExtensions
{
    public static int GetMod11Checksum(this long number)
    {
        var digits = number.ToString(CultureInfo.InvariantCulture);
        int result;
        var remainder = 0;
        for (var i = 0; i < digits.Length; i++)
        {
            var digit = byte.Parse(digits.Substring(i, 1));
            var sum = digit + remainder;
            var mod = sum % 10;
            if (mod == 0) mod = 10;
            remainder = mod * 2 % 11;
        }

        result = 11 - remainder;
        return result % 10;
    }

    public static int GetMod97Checksum(this long number, int coefficient = 100)
    {
        var digits = number.ToString(CultureInfo.InvariantCulture);
        var checksum = 0;
        for (var i = digits.Length - 1; i >= 0; i--)
        {
            var digit = int.Parse(digits.Substring(i, 1));
            // Weights start at coefficient, where the default 100 amounts to appending two zeros,
            // and each step multiplies the weight by 10 mod 97, starting from the rightmost digit.
            // For 12: 2 × 100 gives 6 and the weight becomes 30; then 6 + 30 = 36, so the check is
            // 98 − 36 = 62.
            checksum = (checksum + coefficient * digit) % 97;
            coefficient = coefficient * 10 % 97;
        }

        checksum = 98 - checksum;
        return checksum;
    }
}
