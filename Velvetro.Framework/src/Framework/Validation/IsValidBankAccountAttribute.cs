/*
 * Rule that passes a value when Guard.CheckBankAccountNumber accepts its text and fails when that
 * call throws any exception. A null value passes when the constructor flag is set or when
 * the type of the validated member is a Nullable<T>; otherwise it fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Velvetro.Framework.Exceptions;

namespace Velvetro.Framework.Validation
{
    public class IsValidBankAccountAttribute : ValidationAttribute
    {
        /// <summary>
        /// When true, a null value passes regardless of the context's type.
        /// </summary>
        private readonly bool nullable;

        public IsValidBankAccountAttribute(bool nullable = false) 
        {
            this.nullable = nullable;
        }

        protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
        {
            if (string.IsNullOrWhiteSpace(validationContext.MemberName))
            {
                return new ValidationResult("Null member name");
            }

            if (value == null)
            {
                // Provera da li tip atributa na koji se prosledjuje ovaj dozvoljava null vrednost
                var memberType = validationContext.ObjectType.GetProperty(validationContext.MemberName)?.PropertyType;
                if ((memberType != null && Nullable.GetUnderlyingType(memberType) != null) || nullable)
                {
                    return ValidationResult.Success;
                }

                return new ValidationResult("Null value can not be validated", new List<string> { validationContext.MemberName });
            }

            try
            {
                Guard.CheckBankAccountNumber(value.ToString());
            }
            catch
            {
                return new ValidationResult("Neispravan broj tekućeg računa banke", new List<string> { validationContext.MemberName });
            }

            return ValidationResult.Success;
        }
    }
}
