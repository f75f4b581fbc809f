/*
 * Binds one predefined account role to a ledger account code. It also holds a name, an optional
 * partition key and three flags for object, partner and tax group dimensions. Every property
 * raises a change notification only on a real change. Clone copies all seven values onto a new
 * instance and then runs Apply(this) on it. Equals compares all seven after the base comparison,
 * so two schemas that differ only in one dimension flag are not equal.
 */
using Velvetro.Atlas.Enums;
using Velvetro.Framework.Domain;
using Velvetro.Framework.Validation;

namespace Velvetro.Atlas.Accounting;

public class GeneralLedgerAccountSchema : Entity<GeneralLedgerAccountSchema>
{
    private string code = null;
    private bool hasObjectDimension;
    private bool hasPartnerDimension;
    private bool hasTaxGroupDimension;
    private string name;
    /// <summary>
    /// Nullable, so a schema may have no partition key; Equals treats two null keys as equal, and a
    /// null key and a set key as different.
    /// </summary>
    private Guid? partitionKey;
    /// <summary>
    /// Starts at the zero value UNDEFINED, because, unlike GeneralLedgerAccountMaster, this class
    /// has no constructor that sets a default.
    /// </summary>
    private PredefinedGeneralLedgerAccountSchema schema;

    [IsPositive]
    public PredefinedGeneralLedgerAccountSchema Schema
    {
        get => schema;
        set
        {
            if (schema == value) return;
            schema = value;
            OnPropertyChanged(nameof(Schema));
        }
    }

    public Guid? PartitionKey
    {
        get => partitionKey;
        set
        {
            if (partitionKey == value) return;
            partitionKey = value;
            OnPropertyChanged(nameof(PartitionKey));
        }
    }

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

    public bool HasObjectDimension
    {
        get => hasObjectDimension;
        set
        {
            if (hasObjectDimension == value) return;
            hasObjectDimension = value;
            OnPropertyChanged(nameof(HasObjectDimension));
        }
    }

    public bool HasPartnerDimension
    {
        get => hasPartnerDimension;
        set
        {
            if (hasPartnerDimension == value) return;
            hasPartnerDimension = value;
            OnPropertyChanged(nameof(HasPartnerDimension));
        }
    }

    public bool HasTaxGroupDimension
    {
        get => hasTaxGroupDimension;
        set
        {
            if (hasTaxGroupDimension == value) return;
            hasTaxGroupDimension = value;
            OnPropertyChanged(nameof(HasTaxGroupDimension));
        }
    }

    /// <summary>
    /// Free text with no length or format check, unlike Code on GeneralLedgerAccountMaster, which
    /// allows at most 10 characters.
    /// </summary>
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

    /// <summary>
    /// The three dimension flags are copied one by one, so a cloned schema keeps the same set of
    /// dimensions.
    /// </summary>
    public override object Clone()
    {
        return new GeneralLedgerAccountSchema
        {
            Code = Code,
            HasObjectDimension = HasObjectDimension,
            HasPartnerDimension = HasPartnerDimension,
            HasTaxGroupDimension = HasTaxGroupDimension,
            Name = Name,
            PartitionKey = PartitionKey,
            Schema = Schema
        }.Apply(this);
    }

    public override bool Equals(GeneralLedgerAccountSchema other)
    {
        return other != null &&
               BaseEqual(other) &&
               Code == other.Code &&
               HasObjectDimension == other.HasObjectDimension &&
               HasPartnerDimension == other.HasPartnerDimension &&
               HasTaxGroupDimension == other.HasTaxGroupDimension &&
               Name == other.Name &&
               PartitionKey == other.PartitionKey &&
               Schema == other.Schema;
    }
}
