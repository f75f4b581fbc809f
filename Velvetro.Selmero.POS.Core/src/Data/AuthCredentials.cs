/*
 * The cloud API's answer to an account registration by e-mail and password. No caller reads a
 * member of it.
 */
namespace Velvetro.Selmero.POS.Data;

public class AuthCredentials
{
}
