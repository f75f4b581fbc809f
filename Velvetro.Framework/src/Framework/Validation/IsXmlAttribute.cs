/*
 * Rule that accepts a value whose text parses as a single XML element through XElement.Parse.
 * Anything that makes parsing throw fails and echoes the value in the message, e.g. plain text or
 * two root elements. Setting AllowNull lets a null value pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Xml.Linq;

namespace Velvetro.Framework.Validation
{
    public class IsXmlAttribute : ValidationAttribute
    {
        public IsXmlAttribute()
            : base()
        {
            ErrorMessage = "Morate uneti ispravan xml";
        }

        public bool AllowNull { get; set; }
        protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
        {
            if (validationContext.MemberName == null)
            {
                return new ValidationResult("Null member name");
            }

            if (value == null)
            {
                if (this.AllowNull)
                {
                    return ValidationResult.Success;
                }

                return new ValidationResult("Null value can not be validated", new List<string> { validationContext.MemberName });
            }

            try
            {
                // A null ToString result is turned into an exception so it takes the same failure
                // path as bad XML.
                XElement.Parse(value.ToString() ?? throw new InvalidOperationException());

                return ValidationResult.Success;
            }
            catch (System.Exception)
            {
                return new ValidationResult("Unparsable XML value:" + value, new List<string> { validationContext.MemberName });
            }
        }
    }
}
