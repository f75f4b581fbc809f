/*
 * Fixes which inputs Guard accepts for personal numbers, bank accounts, GTINs and blank values,
 * and fixes the check numbers produced by the Mod97 and Mod11 extensions.
 */
using Velvetro.Framework.Exceptions;

using Xunit;

namespace Velvetro.Tests.Framework;

public class GuardAndReferenceTests
{
    [Theory]
    [InlineData("0101990710008")]
    public void Valid_jmbg_passes(string jmbg) => Guard.CheckJMBG(jmbg);

    /// <summary>
    /// The three cases are a wrong last digit, only twelve digits, and a letter in the check
    /// position.
    /// </summary>
    [Theory]
    [InlineData("0101990710007")]
    [InlineData("010199071000")]
    [InlineData("010199071000A")]
    public void Invalid_jmbg_throws(string jmbg) => Assert.Throws<ArgumentException>(() => Guard.CheckJMBG(jmbg));

    /// <summary>
    /// Both valid forms are the same account: zero-padding the middle part to 13 digits gives the
    /// 18-digit form.
    /// </summary>
    [Theory]
    [InlineData("160-12345-95")]
    [InlineData("160000000001234595")]
    public void Valid_bank_account_passes(string account) => Guard.CheckBankAccountNumber(account);

    [Theory]
    [InlineData("160-12345-96")]
    [InlineData("160-12345")]
    [InlineData("16000000000123459")]
    public void Invalid_bank_account_throws(string account) => Assert.Throws<ArgumentException>(() => Guard.CheckBankAccountNumber(account));

    /// <summary>
    /// For 4006381333931, weights 1 and 3 alternating over the first twelve digits sum to 89, so
    /// the check digit is 1 and a final 2 fails. A null GTIN returns false instead of throwing.
    /// </summary>
    [Theory]
    [InlineData("4006381333931", true)]
    [InlineData("96385074", true)]
    [InlineData("4006381333932", false)]
    [InlineData("400638133393", false)]
    [InlineData(null, false)]
    public void Gtin_check_digit(string gtin, bool valid) => Assert.Equal(valid, Guard.IsValidGtin(gtin));

    [Fact]
    public void Empty_values_throw()
    {
        Assert.Throws<ArgumentException>(() => Guard.Check(" "));
        Assert.Throws<ArgumentException>(() => Guard.Check(Guid.Empty));
    }

    /// <summary>
    /// The results fit 98 minus (number × 100 mod 97). "2024/15" reads as 202415, and 20241500 mod
    /// 97 is 25, which gives 73. "ab" reads as 1011 and gives 72. "3.2" gives 2, padded to "02".
    /// The separators become hyphens and the letters are upper-cased.
    /// </summary>
    [Fact]
    public void Mod97_reference_has_check_number_first()
    {
        Assert.Equal("72-AB", "ab".GetMod97());
        Assert.Equal("73-2024-15", "2024/15".GetMod97());
        Assert.Equal("02-32", "3.2".GetMod97());
        Assert.Equal(76, 123456L.GetMod97Checksum());
    }

    [Fact]
    public void Mod11_check_digit()
    {
        Assert.Equal(7, 10000288L.GetMod11Checksum());
        Assert.Equal(8, 12345678L.GetMod11Checksum());
    }
}
