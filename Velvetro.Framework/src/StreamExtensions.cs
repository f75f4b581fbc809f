/*
 * Detects GZip content by trial decompression, which is attempted only for MemoryStream input.
 * Also turns a string into a rewound MemoryStream ready for reading.
 */
namespace Velvetro;

public static class StreamExtensions
{
    public static async Task<bool> IsGzipStreamAsync(this Stream stream, CancellationToken cancellationToken)
    {
        if (stream is not MemoryStream ms) return false;

        // Position is reset to 0 as a side effect, and any decompression error counts as not GZip.
        stream.Position = 0;

        var compressedArray = ms.ToArray();

        try
        {
            await compressedArray.DecompressAsync(cancellationToken);
            return true;
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            return false;
        }
    }

    public static Stream ToStream(this string value)
    {
        var ms = new MemoryStream();

        // leaveOpen keeps the MemoryStream usable after the writer is disposed; flushing and
        // rewinding make the text readable from the start.
        using var writer = new StreamWriter(ms, leaveOpen: true);
        writer.Write(value);
        writer.Flush();
        ms.Position = 0;
        return ms;
    }
}
