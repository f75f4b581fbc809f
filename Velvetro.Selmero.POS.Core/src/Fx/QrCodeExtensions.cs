/*
 * Renders a QR code as PNG image bytes for printing.
 */
using Net.Codecrete.QrCodeGenerator;

namespace Velvetro.Selmero.POS.Fx;

public static class QrCodeExtensions
{
    /// <summary>
    /// Each module is scale pixels wide, with a quiet zone of border modules around the code.
    /// </summary>
    public static byte[] ToPng(this QrCode qrCode, int scale, int border) => qrCode.ToPngBitmap(border, scale);
}
