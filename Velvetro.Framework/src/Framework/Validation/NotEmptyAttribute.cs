/*
 * Rule that requires a non-null IList with at least one element. Arrays and List<T> qualify. Other
 * enumerables, such as HashSet<T> or a LINQ query, fail with a message naming their runtime type.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Framework.Validation
{
    public class NotEmptyAttribute : ValidationAttribute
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

            if (value is not IList list)
            {
                return new ValidationResult("This attribute can be applied only on IEnumerable types. Current:" + value.GetType(), new List<string> { validationContext.MemberName });
            }

            return list.Count > 0 ? ValidationResult.Success : new ValidationResult("Kolekcija ne sme biti prazna.", new List<string> { validationContext.MemberName });
        }
    }
}
