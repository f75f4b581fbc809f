/*
 * Lets an object produce its own DocumentDescription synchronously, without a service.
 */
using Velvetro.Framework.Enums;

namespace Velvetro.Framework.Documents;

public interface IDocumentDescribable
{
    DocumentDescription ToDocumentDescription();
}
