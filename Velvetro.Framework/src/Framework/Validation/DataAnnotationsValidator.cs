/*
 * Validates any object against all of its data-annotation attributes and returns the failures in a
 * new list alongside the overall result.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Framework.Validation
{
    public static class DataAnnotationsValidator
    {
        public static bool TryValidate(object @object,
            out ICollection<ValidationResult> results)
        {
            var context = new ValidationContext(@object);
            results = new List<ValidationResult>();
            // With true, every attribute is checked, not just [Required], but nested objects are
            // not visited.
            return Validator.TryValidateObject(@object, context, results, true);
        }
    }
}
