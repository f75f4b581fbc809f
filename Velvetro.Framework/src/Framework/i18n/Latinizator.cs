/*
 * Converts Serbian text between its scripts. GetCyrilicText writes Latin script in Cyrillic, the
 * digraphs lj, nj and dž becoming one letter each. GetWebSafeString writes Cyrillic in Latin, drops
 * the diacritics (š to s, đ to dj...) and turns every character other than an ASCII letter or digit
 * into a dash, for names in paths and URLs. Characters without a counterpart stay as they are.
 */
using System.Text;

namespace Velvetro.Framework.i18n;

public static class Latinizator
{
    private static readonly string[] latin =
    {
        "dž", "lj", "nj", "a", "b", "v", "g", "d", "đ", "e", "ž", "z", "i", "j", "k", "l", "m", "n", "o", "p", "r", "s", "t", "ć", "u",
        "f", "h", "c", "č", "š"
    };

    private static readonly string[] cyrillic =
    {
        "џ", "љ", "њ", "а", "б", "в", "г", "д", "ђ", "е", "ж", "з", "и", "ј", "к", "л", "м", "н", "о", "п", "р", "с", "т", "ћ", "у",
        "ф", "х", "ц", "ч", "ш"
    };

    private static readonly Dictionary<char, string> webSafe = new()
    {
        { 'š', "s" }, { 'đ', "dj" }, { 'č', "c" }, { 'ć', "c" }, { 'ž', "z" },
        { 'Š', "S" }, { 'Đ', "Dj" }, { 'Č', "C" }, { 'Ć', "C" }, { 'Ž', "Z" }
    };

    public static string GetCyrilicText(string text)
    {
        if (text == null) return null;

        var result = new StringBuilder();
        for (var i = 0; i < text.Length; i++)
        {
            var index = Array.FindIndex(latin, p => string.Compare(text, i, p, 0, p.Length, StringComparison.OrdinalIgnoreCase) == 0);
            if (index < 0)
            {
                result.Append(text[i]);
                continue;
            }

            result.Append(char.IsUpper(text[i]) ? cyrillic[index].ToUpperInvariant() : cyrillic[index]);
            i += latin[index].Length - 1;
        }

        return result.ToString();
    }

    public static string GetWebSafeString(string text)
    {
        var result = new StringBuilder();
        foreach (var character in text)
        {
            var index = Array.IndexOf(cyrillic, char.ToLowerInvariant(character).ToString());
            var latinText = index < 0 ? character.ToString() : latin[index];
            if (index >= 0 && char.IsUpper(character)) latinText = char.ToUpperInvariant(latinText[0]) + latinText[1..];

            foreach (var latinCharacter in latinText)
            {
                if (webSafe.TryGetValue(latinCharacter, out var plain)) result.Append(plain);
                else result.Append(char.IsAsciiLetterOrDigit(latinCharacter) ? latinCharacter : '-');
            }
        }

        return result.ToString();
    }
}
