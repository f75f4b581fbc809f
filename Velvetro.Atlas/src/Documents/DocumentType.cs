/*
 * Describes a document type by a predefined TypeId, a numeric Code, an Acronym, a Schema string
 * and an optional PartitionKey. Setters call OnPropertyChanged only when a value changes, and
 * Clone and Equals cover all five properties.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Velvetro.Framework.Domain;
using Velvetro.Framework.Enums;

namespace Velvetro.Atlas.Documents;

public class DocumentType : Entity<DocumentType>
{
    private string acronym;

    private int code;
    private string schema;
    private Guid? partitionKey;
    private PredefinedDocumentType typeId;

    public PredefinedDocumentType TypeId
    {
        get => typeId;
        set
        {
            if (typeId == value) return;
            typeId = value;
            OnPropertyChanged();
        }

    }

    /// <summary>
    /// A null PartitionKey is a distinct value: Equals treats two types that differ only by a null
    /// versus a set key as unequal.
    /// </summary>
    public Guid? PartitionKey
    {
        get => partitionKey;
        set
        {
            if (partitionKey == value) return;
            partitionKey = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Acronym and Schema must both be non-blank; null, empty and whitespace-only text fail
    /// validation.
    /// </summary>
    [Required(AllowEmptyStrings = false)]
    public string Acronym
    {
        get => acronym;
        set
        {
            if (acronym == value) return;
            acronym = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Code has no validation attribute, so 0 and negative numbers are accepted.
    /// </summary>
    public int Code
    {
        get => code;
        set
        {
            if (code == value) return;
            code = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string Schema
    {
        get => schema;
        set
        {
            if (schema == value) return;
            schema = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Copies all five properties through the setters, then passes the copy to Apply with this
    /// instance.
    /// </summary>
    public override object Clone()
    {
        return new DocumentType
        {
            Acronym = Acronym,
            Code = Code,
            PartitionKey = PartitionKey,
            TypeId = TypeId,
            Schema = Schema
        }.Apply(this);
    }

    public override bool Equals(DocumentType other)
    {
        return other != null &&
               BaseEqual(other) &&
               Acronym == other.Acronym &&
               Code == other.Code &&
               PartitionKey == other.PartitionKey &&
               TypeId == other.TypeId &&
               Schema == other.Schema;
    }
}
