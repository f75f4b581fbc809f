/*
 * The signed-in account as the cloud API's me call returns it. The till keeps it whole in
 * AppContext.Me; the profile screen shows its names and e-mail.
 */
namespace Velvetro.Selmero.POS.Data;

public class MeInfo
{
    public string FirstName { get; set; }

    public string LastName { get; set; }

    public string Email { get; set; }
}
