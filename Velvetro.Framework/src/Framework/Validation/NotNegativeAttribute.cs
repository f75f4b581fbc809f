/*
 * Rule that accepts a value whose text parses as a decimal of zero or more, using the current
 * culture. For example, 0 and 12.5 pass while -0.01 fails. Text that is not a number, such as an
 * enum name, fails with its own message.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Framework.Validation
{
    public class NotNegativeAttribute : ValidationAttribute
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

            var result = decimal.TryParse(value.ToString(), out var valueDecimal);

            if (!result)
            {
                return new ValidationResult("Invalid attribute value", new List<string> { validationContext.MemberName });
            }

            return valueDecimal >= decimal.Zero ? ValidationResult.Success : new ValidationResult("Morate uneti vrednost veću ili jednaku od nule.", new List<string> { validationContext.MemberName });
        }
    }
}
