/*
 * Compresses byte arrays through CompressionStream into memory, and decompresses image data into a
 * buffer that can start with a zeroed prefix, which gets a small header when hasPlaceableHeader is
 * set.
 */
using System;
using System.IO;

internal class PngHelper
{
    internal static byte[] Compress(byte[] data)
    {
        MemoryStream memoryStream = new MemoryStream();
        CompressionStream compressionStream = new CompressionStream(memoryStream, CompressionMode2.Compress, CompressionLevel2.BestCompression, true);
        compressionStream.Write(data, 0, data.Length);
        compressionStream.Close();
        data = memoryStream.ToArray();
        memoryStream.Close();
        return data;
    }
    internal static byte[] DecompressImage(bool hasPlaceableHeader, bool hasPictHeader, int width, int height, int dpi, byte[] data, int length)
    {
        MemoryStream memoryStream = new MemoryStream(data);
        CompressionStream compressionStream = new CompressionStream(memoryStream, CompressionMode2.Decompress);
        int num = 0;
        if (hasPlaceableHeader)
        {
            num = 22;
        }
        else
        {
            if (hasPictHeader)
            {
                num = 512;
            }
        }
        // The first num bytes stay zero as a prefix, and decompressed data fills the rest up to
        // length bytes; any bytes not produced also stay zero.
        byte[] array = new byte[num + length];
        int num2;
        while ((num2 = compressionStream.Read(array, num, array.Length - num)) > 0)
        {
            // Leaves the loop once the buffer is full, so Read is never called with a zero count.
            if (num + num2 >= array.Length)
            {
                break;
            }
            num += num2;
        }
        if (hasPlaceableHeader)
        {
            Array.Copy(BitConverter.GetBytes(2596720087u), 0, array, 0, 4);
            ushort num3 = 22289;
            num = 10;
            // Scales by dpi/96 and rounds to nearest: width 200 at dpi 144 gives 300.5, truncated
            // to 300.
            ushort num4 = (ushort)(width * dpi / 96f + 0.5);
            Array.Copy(BitConverter.GetBytes(num4), 0, array, num, 2);
            num3 ^= num4;
            num4 = (ushort)(height * dpi / 96f + 0.5);
            Array.Copy(BitConverter.GetBytes(num4), 0, array, num + 2, 2);
            num3 ^= num4;
            num += 4;
            num4 = (ushort)dpi;
            Array.Copy(BitConverter.GetBytes(num4), 0, array, num, 2);
            num3 ^= num4;
            num += 2;
            // Bytes 16 to 19 are skipped and left zero; the seed XORed with the three written
            // values goes at offset 20.
            num += 4;
            Array.Copy(BitConverter.GetBytes(num3), 0, array, num, 2);
        }
        return array;
    }
}
