/*
 * What an archive needs to know of a document: its id, number, type, date, period, owner ids,
 * tags and a description.
 */
using Velvetro.Framework.Enums;

namespace Velvetro.Framework.Documents;

public class DocumentDescription
{
    public Guid? DocumentId { get; set; }

    public Guid? BusinessUnitId { get; set; }

    public Guid? PartnerId { get; set; }

    public string Description { get; set; }

    public string DocumentNumber { get; set; }

    public PredefinedDocumentType TypeId { get; set; }

    public DateTime DateUtc { get; set; }

    public int Year { get; set; }

    public byte Month { get; set; }

    public string Tags { get; set; }
}
