/*
 * Connection states that StatusErrorCode assigns to device codes; zero is UNDEFINED.
 */
namespace Velvetro.Selmero.POS.Enums;

public enum PredefinedConnectionState
{
    UNDEFINED = 0,
    CONNECTING = 1,
    CONNECTED_OK = 2,
    CONNECTED_ERR = 3,
}
