/*
 * One mail for IMailService to send.
 */
namespace Velvetro.Framework.Mail;

public class MailInfo
{
}
