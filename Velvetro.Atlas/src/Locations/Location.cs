/*
 * Describes a location by code, name, payment control code, a predefined type and a parent
 * location, with length limits on the text fields. Setters report changes through
 * OnPropertyChanged, and Clone and Equals cover all five properties.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Velvetro.Framework.Domain;
using Velvetro.Framework.Validation;

namespace Velvetro.Atlas.Locations;

public class Location : Entity<Location>
{
    private string code;

    private string name;

    private PredefinedLocationType type;
    private string paymentControlCode;
    private Guid parentLocationId;

    public Location() {}

    /// <summary>
    /// Required rejects null and blank text, and StringLength caps Code at 10 characters, so an
    /// 11-character code fails validation. PaymentControlCode and Name follow the same pattern with
    /// limits of 20 and 100.
    /// </summary>
    [Required]
    [StringLength(10)]
    public string Code
    {
        get => code;
        set
        {
            if (code == value) return;
            code = value;
            OnPropertyChanged();
        }
    }

    [Required]
    [StringLength(20)]
    public string PaymentControlCode
    {
        get => paymentControlCode;
        set
        {
            if (paymentControlCode == value) return;
            paymentControlCode = value;
            OnPropertyChanged();
        }
    }

    [Required]
    [StringLength(100)]
    public string Name
    {
        get => name;
        set
        {
            if (name == value) return;
            name = value;
            OnPropertyChanged();
        }
    }

    [IsPositive]
    public PredefinedLocationType Type
    {
        get => type;
        set
        {
            if (type == value) return;
            type = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// ForeignKey links this key to the navigation named Location. The property is a non-nullable
    /// Guid, so every location stores some parent value, which is Guid.Empty when never set.
    /// </summary>
    [ForeignKey("Location")]
    [IsPositive]
    public Guid ParentLocationId
    {
        get => parentLocationId;
        set
        {
            parentLocationId = value;
            OnPropertyChanged();
        }
    }

    public override bool Equals(Location other)
    {
        return other != null &&
               BaseEqual(other) &&
               Code == other.Code &&
               Name == other.Name &&
               ParentLocationId == other.ParentLocationId &&
               PaymentControlCode == other.PaymentControlCode &&
               Type == other.Type;
    }

    public override object Clone()
    {
        return new Location
        {
            Code = Code,
            Name = Name,
            ParentLocationId = ParentLocationId,
            PaymentControlCode = PaymentControlCode,
            Type = Type
        }.Apply(this);
    }
}
