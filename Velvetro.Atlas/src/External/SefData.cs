/*
 * Holds e-invoice registry data for a company: an optional BugetCompanyNumber and a required
 * registration code, VAT registration code and name.
 */
using System.ComponentModel.DataAnnotations;
using Velvetro.Framework.Domain;

namespace Velvetro.Atlas.External;

public class SefData : Entity<SefData>
{
    /// <summary>
    /// These are plain auto-properties, so unlike the other records here, assigning them never
    /// calls OnPropertyChanged.
    /// </summary>
    public string BugetCompanyNumber { get; set; }

    /// <summary>
    /// The explicit null keeps the record invalid under Required until a value is set.
    /// </summary>
    [Required]
    public string RegistrationCode { get; set; } = null;

    [Required]
    public string VatRegistrationCode { get; set; } = null;

    [Required]
    public string Name { get; set; } = null;

    public override object Clone()
    {
        return new SefData
        {
            BugetCompanyNumber = BugetCompanyNumber,
            RegistrationCode = RegistrationCode,
            Name = Name,
            VatRegistrationCode = VatRegistrationCode
        }.Apply(this);
    }

    public override bool Equals(SefData other)
    {
        return other != null &&
               BaseEqual(other) &&
               BugetCompanyNumber == other.BugetCompanyNumber &&
               RegistrationCode == other.RegistrationCode &&
               Name == other.Name &&
               VatRegistrationCode == other.VatRegistrationCode;
    }
}
