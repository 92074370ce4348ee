/*
 * Turns encoded image bytes into a packet of record type 233: a 20-byte header followed by 24-bit
 * pixel rows, written bottom row first in blue, green, red order and padded to a multiple of four
 * bytes. LoadBitmap must run before WriteChunks, because it fills Data and, for large images, the
 * chunk list. A small image fits in Data alone. A larger one keeps only the header in Data and
 * splits its pixels into chunks, which WriteChunks emits as one record followed by continuation
 * records of type 60.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal class BitmapChunkPacket : PacketBase
{
    /// <summary>
    /// Stays null unless LoadBitmap takes the split path, and WriteChunks uses that null to choose
    /// the single-record form.
    /// </summary>
    private ArrayList chunks;

    internal BitmapChunkPacket()
    {
        SetRecordType(233);
    }

    /// <summary>
    /// Size goes at offset 4 and width and height at 12 and 14. The 12 at offset 8 matches the 12
    /// bytes from offset 8 to 19, and the 24 at offset 18 matches the three bytes written per
    /// pixel.
    /// </summary>
    internal static byte[] BuildBitmapHeader(int size, ushort width, ushort height)
    {
        byte[] header = new byte[20];
        header[0] = 9;
        header[2] = 1;
        Array.Copy(BitConverter.GetBytes(size), 0, header, 4, 4);
        int offset = 8;
        header[offset] = 12;
        offset += 4;
        Array.Copy(BitConverter.GetBytes(width), 0, header, offset, 2);
        Array.Copy(BitConverter.GetBytes(height), 0, header, offset + 2, 2);
        offset += 4;
        header[offset] = 1;
        header[offset + 2] = 24;
        return header;
    }

    internal void LoadBitmap(byte[] imageData)
    {
        MemoryStream stream = new MemoryStream(imageData);
        Bitmap bitmap = new Bitmap(Image.FromStream(stream));
        ushort width = (ushort)bitmap.Width;
        ushort height = (ushort)bitmap.Height;
        int rowSize = width * 3;
        // Each row is padded to four bytes, so width 5 gives 15 bytes, padding 1 and rowSize 16.
        int padding = rowSize % 4;
        if (padding != 0)
        {
            padding = 4 - padding;
            rowSize += padding;
        }

        // Adds the 12 header bytes from offset 8 onward. Width 5 and height 10 give 172, so Data
        // is 180 bytes, with pixels starting at offset 20.
        int remaining = rowSize * height + 12;
        int maxChunk = 8212;
        int offset = 20;

        if (remaining < maxChunk)
        {
            Data = new byte[remaining + 8];
            SetLength((short)Data.Length);
            Array.Copy(BuildBitmapHeader(remaining, width, height), 0, Data, 0, 20);
            for (int row = height - 1; row >= 0; row--)
            {
                for (int column = 0; column < width; column++)
                {
                    Color color = bitmap.GetPixel(column, row);
                    // A pixel whose ARGB value is 0 is written as white.
                    if (color.ToArgb() == 0)
                    {
                        color = Color.White;
                    }
                    Data[offset++] = color.B;
                    Data[offset++] = color.G;
                    Data[offset++] = color.R;
                }
                for (int pad = 0; pad < padding; pad++)
                {
                    Data[offset++] = 0;
                }
            }
            return;
        }

        Data = BuildBitmapHeader(remaining, width, height);
        SetLength(20);
        chunks = new ArrayList();
        // The first chunk holds 8200 bytes, and AppendByte sizes each later one at up to 8212. For
        // example, 30000 pixel bytes split into 8200, 8212, 8212 and 5376.
        byte[] chunk = new byte[maxChunk - 12];
        remaining -= 12;
        offset = 0;
        for (int row = height - 1; row >= 0; row--)
        {
            for (int column = 0; column < width; column++)
            {
                Color color = bitmap.GetPixel(column, row);
                if (color.ToArgb() == 0)
                {
                    color = Color.White;
                }
                AppendByte(ref chunk, ref offset, ref remaining, maxChunk, color.B);
                AppendByte(ref chunk, ref offset, ref remaining, maxChunk, color.G);
                AppendByte(ref chunk, ref offset, ref remaining, maxChunk, color.R);
            }
            for (int pad = 0; pad < padding; pad++)
            {
                AppendByte(ref chunk, ref offset, ref remaining, maxChunk, 0);
            }
        }
        chunks.Add(chunk);
    }

    /// <summary>
    /// Stores one byte. When the current chunk fills, it queues that chunk, subtracts its length
    /// from remaining and starts a new chunk sized at the smaller of remaining and maxChunk.
    /// </summary>
    private void AppendByte(ref byte[] chunk, ref int offset, ref int remaining, int maxChunk, byte value)
    {
        chunk[offset++] = value;
        if (offset == chunk.Length)
        {
            chunks.Add(chunk);
            remaining -= chunk.Length;
            chunk = new byte[remaining > maxChunk ? maxChunk : remaining];
            offset = 0;
        }
    }

    internal override void WriteChunks(ByteSink sink)
    {
        sink.Write(GetRecordType());
        if (chunks != null)
        {
            byte[] chunk = (byte[])chunks[0];
            // The record length covers the 20 header bytes plus the first chunk, for example 20 +
            // 8200 = 8220.
            sink.Write((short)(GetLength() + chunk.Length));
            sink.Write(Data);
            sink.Write(chunk);
            for (int index = 1; index < chunks.Count; index++)
            {
                sink.Write((short)60);
                chunk = (byte[])chunks[index];
                sink.Write((short)chunk.Length);
                sink.Write(chunk);
            }
            return;
        }

        sink.Write(GetLength());
        sink.Write(Data);
    }
}
