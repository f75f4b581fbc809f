/*
 * Settings sections; zero is GENERAL rather than UNDEFINED, so an unset value selects GENERAL.
 */
namespace Velvetro.Selmero.POS.Enums;

public enum PredefinedSettingsSection
{
    GENERAL = 0,
    PRINT = 1,
    STORES = 2,
    CASHIERS = 3,
    PFR = 4,
    SELMERO = 5,
    COMPANY = 6,
    ABOUT = 7,
}
