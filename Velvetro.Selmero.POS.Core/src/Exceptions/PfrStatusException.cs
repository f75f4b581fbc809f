/*
 * Thrown when the fiscal processor answers with a status code or an error body; carries the called
 * action, the sent payload, the received content and the status that the caller puts on AppContext.
 */
namespace Velvetro.Selmero.POS.Exceptions;

public class PfrStatusException : Exception
{
    public string Action { get; set; }
    public string Payload { get; set; }
    public string Content { get; set; }
    public ConnectionStatus Status { get; set; }
}
