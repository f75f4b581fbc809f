/*
 * Resolves banks from a fixed in-code table keyed by a three-character code, without touching the
 * database. GetByBankAccountNumber takes the first three characters of an account number as that
 * code and hands it to GetBank. Every call builds a new Bank object, so changing a returned
 * instance affects no other caller.
 */
namespace Velvetro.Atlas.Banks;

/// <summary>
/// Unlike the other repositories it has no base class and no IServiceProvider constructor, so
/// dependency injection builds it with the default constructor.
/// </summary>
public class BankRepository : IBankRepository
{
  public Bank GetByBankAccountNumber(string bankAccountNumber) 
  {
    // Null, empty or whitespace-only input returns null instead of throwing.
    if(string.IsNullOrWhiteSpace(bankAccountNumber)) {
      return null;
    }
    // An account beginning "160" yields code "160". Input shorter than three characters makes
    // Substring throw ArgumentOutOfRangeException. Leading spaces are kept, so " 160…" yields "
    // 16" and GetBank then throws.
    var bankCode = bankAccountNumber.Substring(0,3);

    return GetBank(bankCode);
  }

  public Bank GetBank(string code)
  {
    // The switch compares strings exactly, so "160" matches while "16" or " 160" falls to the
    // default arm and throws InvalidOperationException naming the code. Code is copied from the
    // input, which always equals the matched key. Two codes share one bank name and differ only in
    // City, so the code, not the name, identifies an entry.
    return code switch {
      "105" => new Bank {
        Code = code,
        Name = "AIK BANKA, Niš",
        City = "NIŠ"
      },
      "115" => new Bank {
        Code = code,
        Name = "MOBI BANKA",
        City = "BEOGRAD"
      },
      "125" => new Bank {
        Code = code,
        Name = "PIRAEUS BANK",
        City = "BEOGRAD"
      },
      "145" => new Bank {
        Code = code,
        Name = "EXPOBANK",
        City = "BEOGRAD"
      },
      "150" => new Bank {
        Code = code,
        Name = "DIREKTNA BANKA",
        City = "KRAGUJEVAC"
      },
      "155" => new Bank {
        Code = code,
        Name = "HALKBANK",
        City = "BEOGRAD"
      },
      "160" => new Bank {
        Code = code,
        Name = "BANCA INTESA",
        City = "BEOGRAD"
      },
      "165" => new Bank {
        Code = code,
        Name = "ADDIKO BANK",
        City = "BEOGRAD"
      },
      "170" => new Bank {
        Code = code,
        Name = "UNICREDIT BANK SRBIJA",
        City = "BEOGRAD"
      },
      "180" => new Bank {
        Code = code,
        Name = "JUBANKA",
        City = "BEOGRAD"
      },
      "190" => new Bank {
        Code = code,
        Name = "JUBMES BANKA",
        City = "BEOGRAD"
      },
      "200" => new Bank {
        Code = code,
        Name = "BANKA POŠTANSKA ŠTEDIONICA",
        City = "BEOGRAD"
      },
      "205" => new Bank {
        Code = code,
        Name = "KOMERCIJALNA BANKA ",
        City = "BEOGRAD"
      },
      "220" => new Bank {
        Code = code,
        Name = "PROCREDIT BANK",
        City = "BEOGRAD"
      },
      "250" => new Bank {
        Code = code,
        Name = "EUROBANK",
        City = "BEOGRAD"
      },
      "265" => new Bank {
        Code = code,
        Name = "RAIFFEISEN BANKA",
        City = "BEOGRAD"
      },
      "275" => new Bank {
        Code = code,
        Name = "OTP BANKA SRBIJA",
        City = "BEOGRAD"
      },
      "285" => new Bank {
        Code = code,
        Name = "SBERBANK SRBIJA",
        City = "BEOGRAD"
      },
      "295" => new Bank {
        Code = code,
        Name = "SRPSKA BANKA",
        City = "BEOGRAD"
      },
      "310" => new Bank {
        Code = code,
        Name = "NLB BANKA",
        City = "BEOGRAD"
      },
      "325" => new Bank {
        Code = code,
        Name = "OTP BANKA SRBIJA",
        City = "NOVI SAD"
      },
      "330" => new Bank {
        Code = code,
        Name = "CRÉDIT AGRICOLE BANKA SRBIJA",
        City = "BEOGRAD"
      },
      "340" => new Bank {
        Code = code,
        Name = "ERSTE BANK",
        City = "NOVI SAD"
      },
      "355" => new Bank {
        Code = code,
        Name = "VOJVOĐANSKA BANKA",
        City = "NOVI SAD"
      },
      "360" => new Bank {
        Code = code,
        Name = "MTS BANKA",
        City = "BEOGRAD"
      },
      "370" => new Bank {
        Code = code,
        Name = "OPPORTUNITY BANKA",
        City = "NOVI SAD"
      },
      "375" => new Bank {
        Code = code,
        Name = "API BANK",
        City = "BEOGRAD"
      },
      "380" => new Bank {
        Code = code,
        Name = "MIRABANK",
        City = "BEOGRAD"
      },
      "385" => new Bank {
        Code = code,
        Name = "BANK OF CHINA SRBIJA",
        City = "BEOGRAD"
      },
      "840" => new Bank {
        Code = code,
        Name = "Republika Srbija - kons.rač.trezora",
        City = "BEOGRAD"
      },
      _ => throw new InvalidOperationException("No Bank found for code:" + code),
    };

  }
}
