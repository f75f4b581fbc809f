/*
 * Text helpers for fixed-width receipt lines.
 */
namespace Velvetro.Selmero.POS.Fx;

public static class StringExtensions
{
    /// <summary>
    /// Pads the text on both sides to the given width; longer text is returned as it is.
    /// </summary>
    public static string Center(this string text, int width)
    {
        if (text.Length >= width) return text;
        return text.PadLeft(text.Length + (width - text.Length) / 2).PadRight(width);
    }
}
