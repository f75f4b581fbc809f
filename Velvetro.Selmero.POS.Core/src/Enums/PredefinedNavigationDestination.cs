/*
 * Destinations that INavigationService navigates to. The values are explicit and gapped, with zero
 * as UNDEFINED and 99 as UNKNOWN.
 */
namespace Velvetro.Selmero.POS.Enums;

public enum PredefinedNavigationDestination
{
    UNDEFINED = 0,
    POS = 1,
    SETTINGS = 3,
    CASHIER_REGISTER = 5,
    CASHIER_VERIFY = 6,
    CASHIER_LOGIN = 7,
    PAYMENT = 8,
    ADVANCE_PAYMENT = 9,
    ADVANCE_INVOICE = 10,
    API_CONNECT = 20,
    API_REGISTER = 21,
    API_LOGIN = 22,
    DOCUMENTS = 30,
    PRODUCTS = 40,
    UNKNOWN = 99,
}
