/*
 * Rule that requires a value whose text parses as a date other than DateTime.MinValue. An unset
 * DateTime default fails, while any real date passes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Framework.Validation
{
    public class RequiredDateAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
        {
            if (validationContext.MemberName == null)
            {
                return new ValidationResult("Nullable member name");
            }

            if (value == null)
            {
                return new ValidationResult("Null value can not be validated", new List<string> { validationContext.MemberName });
            }

            // Both DateTime values and date strings go through ToString and current-culture
            // parsing; unparsable text fails with the value in the message.
            var result = DateTime.TryParse(value.ToString(), out var valueDateTime);

            if (!result)
            {
                return new ValidationResult("Incorrect date format:" + value, new List<string> { validationContext.MemberName });
            }

            return valueDateTime.Date > DateTime.MinValue ? ValidationResult.Success : new ValidationResult("You have to enter a date", new List<string> { validationContext.MemberName });
        }
    }
}
