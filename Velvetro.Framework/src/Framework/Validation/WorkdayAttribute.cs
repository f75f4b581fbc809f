/*
 * Rule that accepts a DateTime falling on Monday to Friday in the machine's local time zone. On
 * failure, the message reports the local time, the original value, its Kind and the time-zone
 * details.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Framework.Validation;

public class WorkdayAttribute : ValidationAttribute
{
	protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
    {
        ErrorMessage = "Morate uneti datum.";
        if (validationContext.MemberName == null)
        {
            return new ValidationResult("Nullable member name");
        }

        if (value == null)
        {
            return new ValidationResult("Null value can not be validated", new List<string> { validationContext.MemberName });
        }

        try
        {
	        // A value that is not a DateTime makes this cast throw and lands in the catch below.
	        var date = (DateTime)value;
	        // ToLocalTime would treat an Unspecified Kind as UTC and move a midnight date to the
	        // previous day in zones behind UTC, so such a value is read as local time already.
	        var localDateTime = date.Kind == DateTimeKind.Unspecified ? date : date.ToLocalTime();
	        var timeZone = TimeZoneInfo.Local.DisplayName+"-"+TimeZoneInfo.Local.BaseUtcOffset.ToString();
			var errorMessage = $"Morate uneti datum koji se pada u radne dane (pon-pet). Local time:{localDateTime}, utc:{date}, kind:{date.Kind}, sto je:{date.DayOfWeek} - local time zone info:{timeZone}";

			var isWorkday = localDateTime.DayOfWeek is not (DayOfWeek.Saturday or DayOfWeek.Sunday);
			if (!isWorkday && date.TimeOfDay == TimeSpan.Zero) {
				// A weekend result for a midnight value is retried 12 hours later. Monday 00:00 UTC
				// seen as Sunday 19:00 in UTC-5 becomes Monday 07:00 and passes. Other times of
				// day are not retried.
				localDateTime = localDateTime.AddHours(12d);
				isWorkday = localDateTime.DayOfWeek is not (DayOfWeek.Saturday or DayOfWeek.Sunday);
			}

			return isWorkday ? ValidationResult.Success : new ValidationResult(errorMessage, new List<string> { validationContext.MemberName });

		}
        catch (Exception)
        {
            return new ValidationResult("Morate uneti ispravni datum. Uneli ste:" + value, new List<string> { validationContext.MemberName });
        }
    }
}
