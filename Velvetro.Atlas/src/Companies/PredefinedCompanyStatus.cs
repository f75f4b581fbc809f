/*
 * Lifecycle states of a company; UNDEFINED is zero and so is the value of an unset status.
 */
namespace Velvetro.Atlas.Companies;

public enum PredefinedCompanyStatus
{
    UNDEFINED = 0,
    REGISTERING = 1,
    CHANGING_OWNER = 2,
    ACTIVE = 3,
    DELETED = 4,
    UNKNOWN = 5
}
