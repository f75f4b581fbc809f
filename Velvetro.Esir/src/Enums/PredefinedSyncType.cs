/*
 * PERIODIC shares value 1 with START, so calling ToString on either may print either name.
 */
namespace Velvetro.Esir.Enums;

public enum PredefinedSyncType
{
    UNDEFINED = 0,
    START = 1,
    PERIODIC = START,
    MANUAL = 2,
    AD_HOC = 3
}
