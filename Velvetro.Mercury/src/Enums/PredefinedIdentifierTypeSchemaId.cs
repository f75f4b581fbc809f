/*
 * Declares an int enum in which VAT_SERBIA is fixed explicitly at 9948, so its value does not
 * depend on position.
 */
namespace Velvetro.Mercury.Enums
{
    public enum PredefinedIdentifierTypeSchemaId
    {
        UNDEFINED = 0,
        VAT_SERBIA = 9948
    }
}
