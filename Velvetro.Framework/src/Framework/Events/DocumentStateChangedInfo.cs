/*
 * Notice that a document's state changed, pushed to clients by IClientNotifyingService.
 */
namespace Velvetro.Framework.Events;

public class DocumentStateChangedInfo
{
}
