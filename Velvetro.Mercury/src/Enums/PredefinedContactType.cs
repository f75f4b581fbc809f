/*
 * Fixed contact roles: 0 is undefined, 1 to 7 are named roles, and 99 covers any other.
 */
namespace Velvetro.Mercury.Enums
{
    public enum PredefinedContactType
    {
        UNDEFINED = 0,
        OWNER = 1,
        EXECUTIVE = 2,
        MANAGER = 3,
        SALES_REPRESENTATIVE = 4,
        CUSTOMER_SUPPORT = 5,
        TECHINCAL_SUPPORT = 6,
        ACCOUNTANT = 7,
        OTHER = 99
    }
}
