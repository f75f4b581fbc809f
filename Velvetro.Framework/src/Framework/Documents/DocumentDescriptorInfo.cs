/*
 * Where and under which file name a described document is archived, with its description.
 */
namespace Velvetro.Framework.Documents;

public class DocumentDescriptorInfo
{
    public string Folder { get; set; }

    public string FileName { get; set; }

    public DocumentDescription Description { get; set; }
}
