/*
 * Data-annotation rule that accepts a value only when its text parses as a date on or before
 * today's local date. Null values and contexts without a member name fail.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Framework.Validation;

public class InPastAttribute : ValidationAttribute
{

    public InPastAttribute()
        : base() {
        ErrorMessage = "Morate uneti pozitivnu vrednost";
    }

    protected override ValidationResult IsValid(object? value, ValidationContext validationContext) {
        if (validationContext.MemberName == null) {
            return new ValidationResult("Null member name");
        }

        if (value == null) {
            return new ValidationResult("Null value can not be validated", new List<string> { validationContext.MemberName });
        }

        // The value goes through ToString, so both DateTime values and date strings are accepted,
        // parsed with the current culture.
        var result = DateTime.TryParse(value.ToString(), out var valueDateTime);

        if (!result) {
            return new ValidationResult("Morate uneti ispravni datum.", new List<string> { validationContext.MemberName });
        }

        // Only the date parts are compared, so any time today passes, e.g. 23:59 tonight.
        return valueDateTime.Date <= DateTime.Now.Date ? ValidationResult.Success : new ValidationResult("Morate uneti pozitivnu vrednost", new List<string> { validationContext.MemberName });
    }
}
