/*
 * Fixed business unit types; OTHER sits at 99, apart from the sequential values.
 */
namespace Velvetro.Mercury.Enums
{
    public enum PredefinedBusinessUnitType
    {
        UNDEFINED = 0,
        WHOLESALE = 1,
        RETAIL = 2,
        WAREHOUSE = 3,
        SERVICES = 4,
        OTHER = 99,
    }
}
