/*
 * Builds a payment reference that starts with a mod-97 check number. The input is lowercased and
 * its slashes become dashes, and each character is kept for the reference and turned into digits:
 * 0–9 stay as they are, and letters a–z become 10–35. The digit string, with two zeros appended,
 * is reduced modulo 97, and the check is 98 minus that remainder. The result has the form
 * "check-REFERENCE", with the kept characters uppercased.
 */
namespace Velvetro;

public static class Mod97Generator
{
    /// <summary>
    /// A null value throws at ToLowerInvariant. Input that yields no digits, or more digits than a
    /// long can hold, makes Convert.ToInt64 throw.
    /// </summary>
    public static string GetMod97(this string value)
    {
        var reference = "";
        var digits = "";

        value = value.ToLowerInvariant();
        // Slashes and backslashes become dashes before the loop, so they stay in the reference
        // without adding digits.
        value = value.Replace("/", "-")
            .Replace("\\", "-");

        foreach (var character in value)
        {
            // Every character is appended first; the cases below decide whether it also adds
            // digits or is trimmed back out.
            reference += character;
            switch (character)
            {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                {
                    digits += character;
                    break;
                }
                // Letters map to two-digit values, so 'a' adds "10" and 'z' adds "35"; for
                // example, "ab" gives the digits 1011.
                case 'a':
                    digits += "10";
                    break;
                case 'b':
                {
                    digits += "11";
                    break;
                }
                case 'c':
                {
                    digits += "12";
                    break;
                }
                case 'd':
                {
                    digits += "13";
                    break;
                }
                case 'e':
                {
                    digits += "14";
                    break;
                }
                case 'f':
                {
                    digits += "15";
                    break;
                }
                case 'g':
                {
                    digits += "16";
                    break;
                }
                case 'h':
                {
                    digits += "17";
                    break;
                }
                case 'i':
                {
                    digits += "18";
                    break;
                }
                case 'j':
                {
                    digits += "19";
                    break;
                }
                case 'k':
                {
                    digits += "20";
                    break;
                }
                case 'l':
                {
                    digits += "21";
                    break;
                }
                case 'm':
                {
                    digits += "22";
                    break;
                }
                case 'n':
                {
                    digits += "23";
                    break;
                }
                case 'o':
                {
                    digits += "24";
                    break;
                }
                case 'p':
                {
                    digits += "25";
                    break;
                }
                case 'q':
                {
                    digits += "26";
                    break;
                }
                case 'r':
                {
                    digits += "27";
                    break;
                }
                case 's':
                {
                    digits += "28";
                    break;
                }
                case 't':
                {
                    digits += "29";
                    break;
                }
                case 'u':
                {
                    digits += "30";
                    break;
                }
                case 'v':
                {
                    digits += "31";
                    break;
                }
                case 'w':
                {
                    digits += "32";
                    break;
                }
                case 'x':
                {
                    digits += "33";
                    break;
                }
                case 'y':
                {
                    digits += "34";
                    break;
                }
                case 'z':
                {
                    digits += "35";
                    break;
                }
                // Dashes stay in the reference but add nothing to the number.
                case '-':
                    break;
                case '.':
                case '/':
                default:
                {
                    // Any other character adds no digits and removes itself from the reference
                    // again.
                    if (reference.Length >= 1)
                    {
                        reference = reference[..^1];
                    }

                    break;
                }
            }
        }

        // Multiplying by 100 appends two zeros, which leave room for the check digits; 1011
        // becomes 101100.
        var number = (decimal) Convert.ToInt64(digits) * 100;
        var quotient = number / 97;
        // The fractional part of number/97, times 97 and rounded, gives number mod 97 using
        // decimal arithmetic. For 101100 that is 26, since 97 × 1042 = 101074.
        var fraction = quotient - Math.Floor(quotient);
        // 98 minus the remainder gives a check from 2 to 98; for "ab" this is 72, so the result is
        // "72-AB".
        var checkSum = 98 - Math.Round(fraction * 97, 0);

        // The check is padded to two digits, so a value below 10 gets a leading zero.
        return $"{checkSum:00}-{reference.ToUpperInvariant()}";
    }
}
