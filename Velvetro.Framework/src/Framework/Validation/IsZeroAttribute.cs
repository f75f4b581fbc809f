/*
 * Rule that accepts a number equal to zero or an enum member whose underlying value is zero.
 * Numbers and numeric strings are handled by parsing their text as decimal. Enums are resolved by
 * looking up the member's name and reading its underlying value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace Velvetro.Framework.Validation
{
    public class IsZeroAttribute : ValidationAttribute
    {
        public IsZeroAttribute()
            : base()
        {
            this.ErrorMessage = "";
        }

        protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
        {
            if (validationContext.MemberName == null)
            {
                return new ValidationResult("Nullable validation member");
            }

            if (value == null)
             {
                return new ValidationResult("Null value can not be validated", new List<string> { validationContext.MemberName });
            }

            var numericResult = decimal.TryParse(value.ToString(), out var valueDecimal);

            if (numericResult)
            {
                return valueDecimal == decimal.Zero ? ValidationResult.Success : new ValidationResult("Vrednost mora biti nula.", new List<string> { validationContext.MemberName });
            }

            if (!value.GetType().GetTypeInfo().IsEnum)
            {
                return new ValidationResult("IsZero attribute can be applied only to numbers and enums.", new List<string> { validationContext.MemberName });
            }

            // The member's name is found in Enum.GetNames and the same index is read from the
            // values, which share that order; for { None = 0, Paid = 2 }, Paid gives index 1 and
            // value 2, which fails. Convert.ToInt64 widens any integral underlying type.
            var list = Enum.GetNames(value.GetType()).ToList();
            var index = list.IndexOf(value.ToString() ?? throw new InvalidOperationException());

            var values = Enum.GetValues(value.GetType());
            var enumList = values.Cast<object>().Select(v => Convert.ToInt64(v)).ToList();
            var val = index >= 0 ? enumList[index] : Convert.ToInt64(value);

            return val == 0L ? ValidationResult.Success : new ValidationResult("Vrednost mora biti nula.", new List<string> { validationContext.MemberName });
        }
    }
}
