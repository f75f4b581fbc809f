/*
 * State of a connection (API or fiscal processor) with its status code, message and the tag of
 * whoever reported it. Two statuses are equal when all four values are equal.
 */
using Velvetro.Selmero.POS.Enums;

namespace Velvetro.Selmero.POS;

public class ConnectionStatus
{
    public PredefinedConnectionState State { get; set; }
    public string Code { get; set; }
    public string Message { get; set; }
    public string Tag { get; set; }

    public override bool Equals(object obj)
    {
        return obj is ConnectionStatus other && State == other.State && Code == other.Code && Message == other.Message && Tag == other.Tag;
    }

    public override int GetHashCode() => HashCode.Combine(State, Code, Message, Tag);
}
