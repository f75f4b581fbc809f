/*
 * Receipt paper widths of 58 mm or 80 mm, with UNDEFINED at 0 when unset.
 */
namespace Velvetro.Esir.Enums;

public enum PredefinedPaperWidth
{
    UNDEFINED = 0,
    NARROW_58MM = 1,
    WIDE_80MM = 2
}
