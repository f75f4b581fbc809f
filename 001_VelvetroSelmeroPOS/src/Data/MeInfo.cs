/*
 * The signed-in account as the cloud API's me call returns it. The till keeps it whole in
 * AppContext.Me and reads no member of it.
 */
namespace Velvetro.Selmero.POS.Data;

public class MeInfo
{
}
