/*
 * Named comparison wrappers that test the sign of IComparable<T>.CompareTo. If current is a null
 * reference, the call throws NullReferenceException.
 */
namespace Velvetro;

public static class ComparableExtensions
{
    public static bool IsGreaterThen<T>(this T current, T given) where T : IComparable<T>
    {
        return current.CompareTo(given) > 0;
    }

    public static bool IsGreaterOrEqualThen<T>(this T current, T given) where T : IComparable<T>
    {
        return current.CompareTo(given) >= 0;
    }

    public static bool IsEqualTo<T>(this T current, T given) where T : IComparable<T>
    {
        // Equality here means CompareTo returns 0, which can differ from what Equals reports.
        return current.CompareTo(given) == 0;
    }

    public static bool IsLesserThen<T>(this T current, T given) where T : IComparable<T>
    {
        return current.CompareTo(given) < 0;
    }

    public static bool IsLesserOrEqualThen<T>(this T current, T given) where T : IComparable<T>
    {
        return current.CompareTo(given) <= 0;
    }
}
