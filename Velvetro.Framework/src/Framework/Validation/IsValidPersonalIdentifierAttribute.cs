/*
 * Rule that accepts a value when Guard.CheckJMBG accepts its text; any exception from that call
 * becomes a failure naming the member. Unlike the bank account rule, a null value always fails.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Velvetro.Framework.Exceptions;

namespace Velvetro.Framework.Validation
{
    public class IsValidPersonalIdentifierAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
        {
            if (validationContext.MemberName == null)
            {
                return new ValidationResult("Null member name");
            }

            if (value == null)
            {
                return new ValidationResult("Null value can not be validated", new List<string> { validationContext.MemberName });
            }

            try
            {
                Guard.CheckJMBG(value.ToString());
            }
            catch
            {
                return new ValidationResult("Neispravan JMBG", new List<string> { validationContext.MemberName });
            }

            return ValidationResult.Success;
        }
    }
}
