/*
 * Byte-array helpers for GZip compression and decompression through in-memory streams, for joining
 * several arrays into one, for splitting one back by a list of chunk sizes, and for decoding bytes
 * as text. Merge and Split undo each other when Split gets the lengths of the merged arrays in
 * order.
 */
using System.IO.Compression;

namespace Velvetro;

public static class ArraysExtensions
{
    public static async Task<byte[]> CompressAsync(this byte[] buffer, CancellationToken cancellationToken)
    {
        await using var compressStream = new MemoryStream();

        // The GZip stream is disposed before ToArray so that its final block and trailer are
        // written; ToArray still works after the MemoryStream is closed.
        await using (var zipStream = new GZipStream(compressStream, CompressionMode.Compress))
        {
            await zipStream.WriteAsync(buffer, cancellationToken);
        }

        return compressStream.ToArray();
    }

    public static async Task<byte[]> DecompressAsync(this byte[] compressedArray, CancellationToken cancellationToken)
    {
        await using var memoryStream = new MemoryStream(compressedArray);

        await using var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress);

        await using var memory = new MemoryStream();

        // Decompressed data is copied in 4096-byte chunks until ReadAsync returns 0; data that is
        // not valid GZip throws here.
        var writeData = new byte[4096];
        while (true)
        {
            var size = await gZipStream.ReadAsync(writeData, cancellationToken);
            if (size > 0)
                await memory.WriteAsync(writeData.AsMemory(0, size), cancellationToken);
            else
                break;
        }

        return memory.ToArray();
    }

    public static byte[] Merge(this IList<byte[]> arrays)
    {
        // The result size is the sum of all lengths; arrays of 3 and 5 bytes give 8 bytes, with
        // the second copied at offset 3.
        var rv = new byte[arrays.Sum(p => p.Length)];
        var offset = 0;
        foreach (var array in arrays)
        {
            Buffer.BlockCopy(array, 0, rv, offset, array.Length);
            offset += array.Length;
        }

        return rv;
    }

    public static IList<byte[]> Split(this byte[] mergedArray, IEnumerable<int> offsets)
    {
        var offsetList = offsets.ToList();
        var offsetTotal = offsetList.Sum(p => p);
        // The offsets are chunk sizes, not positions, and must add up to the array length. For 8
        // bytes, [3, 5] yields a 3-byte and a 5-byte array, while [3, 4] throws.
        if (offsetTotal != mergedArray.Length) throw new InvalidOperationException($"Invalid offsets. Array size:{mergedArray.Length}, offset total size:{offsetTotal}");

        IList<byte[]> arrays = new List<byte[]>();

        var offset = 0;

        foreach (var splitSize in offsetList)
        {
            var array = new byte[splitSize];
            Buffer.BlockCopy(mergedArray, offset, array, 0, splitSize);
            offset += splitSize;
            arrays.Add(array);
        }

        return arrays;
    }

    public static string Serialize(this byte[] array, System.Text.Encoding? encoding = null)
    {
        // UTF-8 is used when no encoding is passed.
        encoding ??= System.Text.Encoding.UTF8;
        return encoding.GetString(array, 0, array.Length);
    }
}
