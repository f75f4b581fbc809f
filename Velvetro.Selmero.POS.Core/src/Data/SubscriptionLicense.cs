/*
 * A renewed licence as the licence server sends it: the encrypted subscription ticket and the key
 * that decrypts it.
 */
namespace Velvetro.Selmero.POS.Data;

public class SubscriptionLicense
{
    public string Ticket { get; set; } = default!;

    public string Key { get; set; } = default!;
}
