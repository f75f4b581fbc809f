/*
 * Declares an int enum of payment means whose values are set explicitly to the number each name
 * ends with, so reordering members changes no value.
 */
namespace Velvetro.Mercury.Enums
{
   public enum  PredefinedPaymentMeans
    {
        UNDEFINED = 0,
        IN_CASH_10 = 10,
        CREDIT_TRANSFER_30 = 30, 
        DEBIT_TRANSFER_31 = 31,
        BANK_CARD_48 = 48
    }
}
