/*
 * Synchronous lookup of a bank by its code or by a bank account number.
 */
namespace Velvetro.Atlas.Banks;

public interface IBankRepository 
{
    Bank GetByBankAccountNumber(string bankAccountNumber);
    Bank GetBank(string code);
}
