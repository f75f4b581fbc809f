/*
 * Restores Serbian diacritics in text typed without them.
 */
namespace Velvetro.Framework.i18n;

public class DiacriticsGeneratorService : IDiacriticsGeneratorService
{
}
