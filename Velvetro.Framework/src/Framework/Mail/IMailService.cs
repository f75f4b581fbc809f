/*
 * Sends one mail described by MailInfo asynchronously, cancellable by token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Framework.Mail;

public interface IMailService
{
    Task SendAsync(MailInfo mailInfo, CancellationToken cancellationToken);
}
