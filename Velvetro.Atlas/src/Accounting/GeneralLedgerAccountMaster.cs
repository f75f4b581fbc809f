/*
 * Describes one ledger account in a master chart: a code of up to 10 characters, a name of up to
 * 200 characters, a description of up to 400 characters, a ledger type and a read-only flag. Each
 * property raises a change notification only when its value changes. The constructor sets the type
 * to REGULAR before any caller assigns it. Clone copies all five values onto a new instance, and
 * Equals compares all of them except IsReadOnly.
 */
using System.ComponentModel.DataAnnotations;
using Velvetro.Atlas.Enums;
using Velvetro.Framework.Domain;
using Velvetro.Framework.Validation;

namespace Velvetro.Atlas.Accounting;

public class GeneralLedgerAccountMaster : Entity<GeneralLedgerAccountMaster>
{
    private string code = null;
    private string description;
    private bool isReadOnly;
    private string name = null;
    private PredefinedGeneralLedgerType typeId;

    /// <summary>
    /// Sets REGULAR through the property, so a new master starts as REGULAR rather than the zero
    /// value UNDEFINED; object initializers run afterwards and can still override it.
    /// </summary>
    public GeneralLedgerAccountMaster()
    {
        TypeId = PredefinedGeneralLedgerType.REGULAR;
    }

    [StringLength(10)]
    public string Code
    {
        get => code;
        set
        {
            if (code == value) return;
            code = value;
            OnPropertyChanged(nameof(Code));
        }
    }

    [StringLength(400)]
    public string Description
    {
        get => description;
        set
        {
            if (description == value) return;
            description = value;
            OnPropertyChanged(nameof(Description));
        }
    }

    [IsPositive]
    public PredefinedGeneralLedgerType TypeId
    {
        get => typeId;
        set
        {
            if (typeId == value) return;
            typeId = value;
            OnPropertyChanged(nameof(TypeId));
        }
    }

    [StringLength(200)]
    public string Name
    {
        get => name;
        set
        {
            if (name == value) return;
            name = value;
            OnPropertyChanged(nameof(Name));
        }
    }

    public bool IsReadOnly
    {
        get => isReadOnly;
        set
        {
            if (isReadOnly == value) return;
            isReadOnly = value;
            OnPropertyChanged(nameof(IsReadOnly));
        }
    }

    public override object Clone()
    {
        return new GeneralLedgerAccountMaster
        {
            Code = Code,
            Description = Description,
            IsReadOnly = IsReadOnly,
            Name = Name,
            TypeId = TypeId,
        }.Apply(this);
    }

    /// <summary>
    /// IsReadOnly is not compared, so two accounts that differ only in that flag are equal.
    /// </summary>
    public override bool Equals(GeneralLedgerAccountMaster other)
    {
        return other != null &&
               BaseEqual(other) &&
               Code == other.Code &&
               Description == other.Description &&
               Name == other.Name &&
               TypeId == other.TypeId;
    }
}
