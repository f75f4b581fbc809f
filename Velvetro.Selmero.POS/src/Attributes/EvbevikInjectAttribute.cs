/*
 * Marks a class with the lifetime and service type it is registered under in the container.
 */
namespace Velvetro.Selmero.POS.Attributes;

[AttributeUsage(AttributeTargets.Class)]
public class EvbevikInjectAttribute : Attribute
{
    public EvbevikInjectAttribute(InjectionType injectionType)
    {
        InjectionType = injectionType;
    }

    public InjectionType InjectionType { get; }

    public Type RegistrationType { get; set; }
}
