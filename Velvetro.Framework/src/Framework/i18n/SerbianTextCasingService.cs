/*
 * Casing rules of Serbian text.
 */
namespace Velvetro.Framework.i18n;

public class SerbianTextCasingService : ITextCasingService
{
}
