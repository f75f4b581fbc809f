/*
 * Calendar difference between two dates in whole years, months and remaining days, as
 * DateExtensions.Diff computes it.
 */
namespace Velvetro.Framework.Extensions;

public class DateDiff
{
    public int Years { get; set; }

    public int Months { get; set; }

    public int Days { get; set; }
}
