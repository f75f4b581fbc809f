/*
 * Argument checks that throw ArgumentException for a value that is missing or fails its rule:
 * text that is null or blank, an empty Guid, a Serbian bank account number whose two last digits
 * are not its mod-97 control number, and a personal identification number (JMBG) whose last digit
 * is not its mod-11 control digit. IsValidGtin answers instead of throwing.
 */
namespace Velvetro.Framework.Exceptions;

public static class Guard
{
    public static void Check(string value)
    {
        if (string.IsNullOrWhiteSpace(value)) throw new ArgumentException("Value is null or empty", nameof(value));
    }

    public static void Check(Guid value)
    {
        if (value == Guid.Empty) throw new ArgumentException("Guid is empty", nameof(value));
    }

    /// <summary>
    /// Accepts 18 digits, or bank code, account and control number separated by dashes, where the
    /// account is padded with leading zeros to 13 digits ("160-12345-67" is "160000000001234567").
    /// </summary>
    public static void CheckBankAccountNumber(string bankAccountNumber)
    {
        Check(bankAccountNumber);

        var parts = bankAccountNumber.Trim().Split('-');
        var digits = parts.Length switch
        {
            1 => parts[0],
            3 when parts[0].Length == 3 && parts[1].Length is > 0 and <= 13 && parts[2].Length == 2 => parts[0] + parts[1].PadLeft(13, '0') + parts[2],
            _ => throw new ArgumentException("Invalid bank account format:" + bankAccountNumber, nameof(bankAccountNumber))
        };

        if (digits.Length != 18 || !digits.All(char.IsAsciiDigit))
        {
            throw new ArgumentException("Invalid bank account format:" + bankAccountNumber, nameof(bankAccountNumber));
        }

        if (long.Parse(digits[..16]).GetMod97Checksum() != int.Parse(digits[16..]))
        {
            throw new ArgumentException("Invalid bank account control number:" + bankAccountNumber, nameof(bankAccountNumber));
        }
    }

    /// <summary>
    /// Thirteen digits whose weighted sum (weights 7 to 2, twice) gives the last digit as 11 minus
    /// the sum modulo 11, where 10 and 11 become 0.
    /// </summary>
    public static void CheckJMBG(string jmbg)
    {
        Check(jmbg);

        if (jmbg.Length != 13 || !jmbg.All(char.IsAsciiDigit))
        {
            throw new ArgumentException("JMBG must have 13 digits:" + jmbg, nameof(jmbg));
        }

        var sum = 0;
        for (var i = 0; i < 12; i++)
        {
            sum += (7 - i % 6) * (jmbg[i] - '0');
        }

        var control = 11 - sum % 11;
        if (control > 9) control = 0;

        if (control != jmbg[12] - '0')
        {
            throw new ArgumentException("Invalid JMBG control digit:" + jmbg, nameof(jmbg));
        }
    }

    /// <summary>
    /// GTIN-8, -12, -13 or -14: digits only, with the GS1 check digit last (weights 3 and 1
    /// alternating from the right of the other digits).
    /// </summary>
    public static bool IsValidGtin(string gtin)
    {
        if (gtin == null || gtin.Length is not (8 or 12 or 13 or 14) || !gtin.All(char.IsAsciiDigit))
        {
            return false;
        }

        var sum = 0;
        for (var i = gtin.Length - 2; i >= 0; i--)
        {
            sum += (gtin[i] - '0') * ((gtin.Length - 2 - i) % 2 == 0 ? 3 : 1);
        }

        return (10 - sum % 10) % 10 == gtin[^1] - '0';
    }
}
