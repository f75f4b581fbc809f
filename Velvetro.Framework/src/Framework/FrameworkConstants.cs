/*
 * Values shared by the framework's helpers.
 */
using System.Globalization;

namespace Velvetro.Framework;

public static class FrameworkConstants
{
    public static readonly CultureInfo SerbianCultureInfo = new("sr-Latn-RS");
}
