/*
 * Describes a unit of measure by its predefined Code, a Symbol, names in English and in Serbian
 * Latin and Cyrillic script, and a short-list flag. Setters call OnPropertyChanged only on a real
 * change. Clone copies all six properties, and Equals compares the code, the three names and the
 * symbol.
 */
using System.ComponentModel.DataAnnotations;
using Velvetro.Framework.Domain;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Validation;

namespace Velvetro.Atlas.MeasurementUnits;

public class MeasurementUnit : Entity<MeasurementUnit>
{
    private PredefinedMeasurementUnit code;

    private bool isOnShortList;

    private string nameEng;

    private string nameSrbCyr;
    private string nameSrbLtn;

    private string symbol;

    public MeasurementUnit() { }

    [IsPositive]
    public PredefinedMeasurementUnit Code
    {
        get => code;
        set
        {
            if (code == value) return;
            code = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Symbol has no validation attribute, so a unit may be saved without one, while all three
    /// names must be non-blank.
    /// </summary>
    public string Symbol
    {
        get => symbol;
        set
        {
            if (symbol == value) return;
            symbol = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string NameEng
    {
        get => nameEng;
        set
        {
            if (nameEng == value) return;
            nameEng = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string NameSrbLtn
    {
        get => nameSrbLtn;
        set
        {
            if (nameSrbLtn == value) return;
            nameSrbLtn = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string NameSrbCyr
    {
        get => nameSrbCyr;
        set
        {
            if (nameSrbCyr == value) return;
            nameSrbCyr = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// A plain flag; the setter calls OnPropertyChanged only when the value actually flips.
    /// </summary>
    public bool IsOnShortList
    {
        get => isOnShortList;
        set
        {
            if (isOnShortList == value) return;
            isOnShortList = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Copies through the setters, then passes the copy to Apply with this instance.
    /// </summary>
    public override object Clone()
    {
        return new MeasurementUnit
        {
            Code = Code,
            IsOnShortList = IsOnShortList,
            NameEng = NameEng,
            NameSrbCyr = NameSrbCyr,
            NameSrbLtn = NameSrbLtn,
            Symbol = Symbol
        }.Apply(this);
    }

    /// <summary>
    /// Uses ordinal string ==, so names that differ only in letter case make two units unequal.
    /// </summary>
    public override bool Equals(MeasurementUnit other)
    {
        return other != null &&
               Code == other.Code &&
               NameEng == other.NameEng &&
               NameSrbCyr == other.NameSrbCyr &&
               NameSrbLtn == other.NameSrbLtn &&
               Symbol == other.Symbol;
    }
}
