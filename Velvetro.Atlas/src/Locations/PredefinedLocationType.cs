/*
 * Kinds of location, from settlement to country; COUNTRY stands apart at 10.
 */
namespace Velvetro.Atlas.Locations;

public enum PredefinedLocationType
{
    UNDEFINED = 0,
    SETTLEMENT = 1,
    MUNICIPALITY = 2,
    CITY = 3,
    DISTRICT = 4,
    COUNTRY = 10
}
