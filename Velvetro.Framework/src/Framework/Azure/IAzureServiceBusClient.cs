/*
 * Sends a typed message to a named Service Bus topic over a given connection.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Framework.Azure;

public interface IAzureServiceBusClient
{
    Task SendMessageAsync<T>(string connectionString, string topic, T message, CancellationToken cancellationToken);
}
