/*
 * Extends the describing contract with registering further describing services by type.
 */
namespace Velvetro.Framework.Documents;

public interface IDocumentDescriber : IDocumentDescribingService
{
    bool AddDescribingService<T>() where T : IDocumentDescribingService;
}
