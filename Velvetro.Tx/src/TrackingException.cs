/*
 * Raised to report a failed telemetry delivery to the exception handling service.
 */
namespace Velvetro.Tx;

public class TrackingException : Exception
{
    public TrackingException(string message) : base(message)
    {
    }
}
