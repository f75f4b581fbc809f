/*
 * Class marker that makes LightEntityValidator accept an entity whose own checks fail.
 */
namespace Velvetro.Framework.Validation
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class AllwaysValidAttribute : System.Attribute
    {
    }
}
