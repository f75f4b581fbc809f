/*
 * Casing rules of a language's text.
 */
namespace Velvetro.Framework.i18n;

public interface ITextCasingService
{
}
