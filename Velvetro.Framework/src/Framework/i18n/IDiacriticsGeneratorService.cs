/*
 * Restores diacritics in text typed without them.
 */
namespace Velvetro.Framework.i18n;

public interface IDiacriticsGeneratorService
{
}
