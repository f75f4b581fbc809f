/*
 * States of a company bank account; UNDEFINED is zero and so is the value of an unset status.
 */
namespace Velvetro.Atlas.Enums;

public enum PredefinedBankAccountStatus
{
    UNDEFINED = 0,
    ACTIVE = 1
}
