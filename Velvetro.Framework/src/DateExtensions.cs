/*
 * Date helpers built on DateTime and NodaTime for time-zone conversion, calendar differences,
 * fixed-format strings, working-day counts, month names, lenient parsing across cultures and Unix
 * epoch milliseconds. Most methods use the DateTime fields as given and do not convert between
 * local time and UTC. Only ToTimeZoneDateTime and ToUniversalTime shift the clock.
 */
using System.Globalization;
using NodaTime;
using Velvetro.Framework;
using Velvetro.Framework.Extensions;

namespace Velvetro;

public static class DateExtensions
{
    private static readonly DateTime _unixEpoch = new(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// The input must have Kind Utc, or Instant.FromDateTimeUtc throws, and an unknown IANA id
    /// throws from the Tzdb lookup. The result is the wall-clock time in that zone, with Kind
    /// Unspecified.
    /// </summary>
    public static DateTime ToTimeZoneDateTime(this DateTime date, string ianaId)
    {
        var timeZone = DateTimeZoneProviders.Tzdb[ianaId];
        return Instant.FromDateTimeUtc(date).InZone(timeZone).ToDateTimeUnspecified();
    }

    /// <summary>
    /// The order of the arguments does not matter; the earlier value is swapped into start.
    /// </summary>
    public static DateDiff Diff(this DateTime end, DateTime start)
    {
        if (start > end)
        {
            var tmp = start;
            start = end;
            end = tmp;
        }

        // Whole years and months are counted first, and the remaining days are measured from start
        // shifted by them. Take Jan 31 to Mar 15 of the next, non-leap year: years is 1 and months
        // is 2, reduced to 1 because 15 < 31. The shifted start is Feb 28, because AddMonths
        // clamps, so days is 15.
        var years = end.Year - start.Year;
        if (years > 0 && (end.Month < start.Month || (end.Month == start.Month && end.Day < start.Day))) years--;

        int months;
        if (end.Month < start.Month)
            months = end.Month + 12 - start.Month;
        else
            months = end.Month - start.Month;

        if (end.Day < start.Day) months = (months + 11) % 12;

        var tmpStart = start.AddYears(years).AddMonths(months);

        var days = end.Subtract(tmpStart).Days;

        return new DateDiff
        {
            Years = years,
            Months = months,
            Days = days
        };
    }

    /// <summary>
    /// Gives the zero-padded year, month and day of the value as it is; no UTC conversion happens.
    /// </summary>
    public static string ToIsoDate(this DateTime utcDateTime)
    {
        return $"{utcDateTime.Year:0000}-{utcDateTime.Month:00}-{utcDateTime.Day:00}";
    }

    /// <summary>
    /// Month and day are not padded, so single digits stay single.
    /// </summary>
    public static string ToShortDateUSFormat(this DateTime utcDateTime)
    {
        return $"{utcDateTime.Month}/{utcDateTime.Day}/{utcDateTime.Year}";
    }

    public static DateTime GetLastWorkingDay(this DateTime dateTime)
    {
        // The first of the month plus one month minus one day is the last calendar day, and the
        // time of day is dropped. Weekend days are then stepped back over, so a month that ends on
        // a Sunday returns the Friday before.
        var lastDay = new DateTime(dateTime.Year, dateTime.Month, 1).AddMonths(1).AddDays(-1);

        while (lastDay.DayOfWeek is DayOfWeek.Sunday or DayOfWeek.Saturday)
        {
            lastDay = lastDay.AddDays(-1);
        }

        return lastDay;
    }

    public static string ToIsoDateTimeUtc(this DateTime utcDateTime)
    {
        // Minute precision, with no seconds and no zone suffix; the year's "00" format still
        // prints all four digits.
        return $"{utcDateTime.Year.ToString("00")}-{utcDateTime.Month.ToString("00")}-{utcDateTime.Day.ToString("00")}T{utcDateTime.Hour.ToString("00")}:{utcDateTime.Minute.ToString("00")}";
    }

    public static string GetMonthNameInLocativeForm(this int month)
    {
        switch (month)
        {
            case 1: return "januaru";
            case 2: return "februaru";
            case 3: return "martu";
            case 4: return "aprilu";
            case 5: return "maju";
            case 6: return "junu";
            case 7: return "julu";
            case 8: return "avgustu";
            case 9: return "septembru";
            case 10: return "oktobru";
            case 11: return "novembru";
            // Both 0 and 12 map to December; any value outside 0–12 throws NotSupportedException.
            default: return month is 0 or 12 ? "decembru" : throw new NotSupportedException("Month not supported:" + month);
        }
    }

    public static string GetMonthName(this int month)
    {
        switch (month)
        {
            case 1: return "januar";
            case 2: return "februar";
            case 3: return "mart";
            case 4: return "april";
            case 5: return "maj";
            case 6: return "jun";
            case 7: return "jul";
            case 8: return "avgust";
            case 9: return "septembar";
            case 10: return "oktobar";
            case 11: return "novembar";
            default: return month is 0 or 12 ? "decembar" : throw new NotSupportedException("Month not supported:" + month);
        }
    }

    public static string GetMonthName(this byte month)
    {
        return GetMonthName((int)month);
    }

    /// <summary>
    /// Counts weekdays in the half-open range from start to end. The end day itself is excluded, so
    /// Monday to the next Monday gives 5, and equal inputs give 0. The time of day is kept while
    /// stepping.
    /// </summary>
    public static int GetNumberOfWorkingDays(this DateTime startDate, DateTime toDate)
    {
        if (startDate > toDate)
        {
            var tmp = startDate;
            startDate = toDate;
            toDate = tmp;
        }

        var numberOfWorkingDays = 0;

        for (; startDate < toDate; startDate = startDate.AddDays(1))
        {
            if (startDate.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday) continue;

            numberOfWorkingDays++;
        }

        return numberOfWorkingDays;
    }

    public static DateTime? ToUniversalTime(this DateTime? date)
    {
        // Null stays null; DateTime.ToUniversalTime treats an Unspecified value as local time.
        if (date.HasValue)
            return date.Value.ToUniversalTime();

        return null;
    }

    public static DateTime ForceUniversalTime(this DateTime date)
    {
        // A value that is not UTC is relabelled as UTC with the same clock fields, not shifted,
        // and its sub-second part is dropped.
        if (date.Kind == DateTimeKind.Utc) return date;

        return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second,
            DateTimeKind.Utc);
    }

    public static DateTime SmartDateParse(this string value)
    {
        // A slash suggests month/day order, so the invariant and current cultures are tried before
        // the Serbian forms; without a slash the Serbian d.M.yyyy forms come first. The first
        // attempt that succeeds wins.
        var containsSlash = value.IndexOf("/") > -1;

        if (containsSlash)
        {
            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result)) return result;
            if (DateTime.TryParse(value, out result)) return result;

            if (DateTime.TryParseExact(value, "d.M.yyyy", FrameworkConstants.SerbianCultureInfo, DateTimeStyles.None, out result)) return result;
            if (DateTime.TryParse(value, FrameworkConstants.SerbianCultureInfo, DateTimeStyles.None, out result)) return result;
        }
        else
        {
            if (DateTime.TryParseExact(value, "d.M.yyyy", FrameworkConstants.SerbianCultureInfo, DateTimeStyles.None, out var result)) return result;
            if (DateTime.TryParse(value, FrameworkConstants.SerbianCultureInfo, DateTimeStyles.None, out result)) return result;
            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result)) return result;
            if (DateTime.TryParse(value, out result)) return result;
        }

        throw new ArgumentException("Unparsable date:" + value, value);
    }

    public static long ToEpochMillis(this DateTime dateTime)
    {
        // DateTime subtraction ignores Kind, so a local value is measured as if it were UTC;
        // fractional milliseconds are truncated.
        return (long)(dateTime - _unixEpoch).TotalMilliseconds;
    }

    public static DateTime FromEpochMillis(this long epochMillis)
    {
        // The result has Kind Utc, taken from the epoch.
        return _unixEpoch.AddMilliseconds(epochMillis);
    }
}
