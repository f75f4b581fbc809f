/*
 * Container lifetimes that EvbevikInjectAttribute names.
 */
namespace Velvetro.Selmero.POS.Attributes;

public enum InjectionType
{
    Transient = 1
}
