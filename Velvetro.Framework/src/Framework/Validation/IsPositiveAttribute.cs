/*
 * Checks that a value is "positive" by trying readings of its text in a fixed order. A Guid must
 * be non-empty, a number must be above zero, and a date must be later than DateTime.MinValue. An
 * enum must differ from the first value Enum.GetValues returns. Any other type fails with a
 * message naming the member.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Velvetro.Framework.Validation
{
    public class IsPositiveAttribute : RequiredAttribute
    {
        public IsPositiveAttribute()
            : base()
        {
            ErrorMessage = "Value is undefined";
        }

        public override bool IsValid(object? value)
        {
            if (value == null)
            {
                ErrorMessage = "Null value can not be validated";
                return false;
            }

            var result = IsValid(value, new ValidationContext(value) { MemberName = value.GetType().Name });
            ErrorMessage = result?.ErrorMessage;
            return result == ValidationResult.Success;
        }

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

            // Guid is tried first, so Guid text never reaches the numeric or date branches, and
            // Guid.Empty fails.
            if (Guid.TryParse(value.ToString(), out var valueGuid))
            {
                if (valueGuid == Guid.Empty)
                {
                    return new ValidationResult("Guid is empty", new List<string> { validationContext.MemberName });
                }

                return ValidationResult.Success;
            }

            // Ints, decimals and numeric strings all land here through their text, e.g. 0 and -3.5
            // fail while 0.01 passes.
            var numericResult = decimal.TryParse(value.ToString(), out var valueDecimal);

            if (numericResult)
            {
                return valueDecimal > decimal.Zero ? ValidationResult.Success : new ValidationResult("Value is not greater then zero", new List<string> { validationContext.MemberName });
            }

            // Reached only when the text is not a number; a parsed date passes unless it equals
            // DateTime.MinValue.
            if (DateTime.TryParse(value.ToString(), out var valueDateTime))
            {
                return valueDateTime > DateTime.MinValue ? ValidationResult.Success : new ValidationResult("Value is min date", new List<string> { validationContext.MemberName });
            }

            if (!value.GetType().GetTypeInfo().IsEnum)
            {
                return new ValidationResult("IsPositive attribute can be applied to either numbers or enumerations!", new List<string> { validationContext.MemberName });
            }

            // A named enum member renders as its name, so it fails the parses above and arrives
            // here. Enum.GetValues is ordered by underlying value, so for { None = 0, A = 1 } the
            // value None fails and A passes.
            var values = Enum.GetValues(value.GetType());
            var compare = values.GetValue(0);
            return !Equals(value, compare) ? ValidationResult.Success : new ValidationResult("Enum Value is not greater then zero", new List<string> { validationContext.MemberName });
        }
    }
}
