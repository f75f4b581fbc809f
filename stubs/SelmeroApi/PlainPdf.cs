/*
 * Writes a one-page PDF that shows the given lines in Helvetica: the stand-in's A4 invoices and
 * reports, in place of the cloud's renderer. Characters outside ASCII print as '?'.
 */
using System.Text;

namespace SelmeroApi;

public static class PlainPdf
{
    public static byte[] Create(IEnumerable<string> lines)
    {
        var text = string.Join(" T* ", lines.Select(p => "(" + new string(p.Select(c => c < 128 ? c : '?').ToArray())
                                                                  .Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj"));
        var stream = $"BT /F1 11 Tf 14 TL 50 790 Td {text} ET";
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {stream.Length} >>\nstream\n{stream}\nendstream",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }

        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        offsets.ForEach(p => pdf.Append($"{p:D10} 00000 n \n"));
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }
}
