/*
 * Converts encoded image bytes into a record of type 233 that holds a 20-byte header followed by
 * bottom-up pixel rows. PrepareImage must be called before WriteTo: it fills RecordData, and for
 * large images also continueChunks, and WriteTo then emits them in sequence.
 */
using System;

internal class BitmapUploader : RecordBase2
{
    /// <summary>
    /// Stays null when the image fits in one record; WriteTo checks this to choose the
    /// single-record path.
    /// </summary>
    private System.Collections.ArrayList continueChunks;

    internal BitmapUploader()
    {
        RecordType((short)233);
    }

    /// <summary>
    /// dataSize counts the 12 header bytes from offset 8 onward plus all pixel bytes, not the 8
    /// bytes before it.
    /// </summary>
    internal static byte[] BuildHeader(int dataSize, ushort width, ushort height)
    {
        byte[] array = new byte[20];
        array[0] = 9;
        array[2] = 1;
        Array.Copy(BitConverter.GetBytes(dataSize), 0, array, 4, 4);
        int num = 8;
        array[num] = 12;
        num += 4;
        Array.Copy(BitConverter.GetBytes(width), 0, array, num, 2);
        Array.Copy(BitConverter.GetBytes(height), 0, array, num + 2, 2);
        num += 4;
        array[num] = 1;
        array[num + 2] = 24;
        return array;
    }

    internal void PrepareImage(byte[] imageData)
    {
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(imageData);
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(memoryStream));
        ushort width = (ushort)bitmap.Width;
        ushort height = (ushort)bitmap.Height;
        // Each pixel takes three bytes, and rows are padded up to a multiple of 4. For example,
        // width 5 gives 15 bytes, padding 1 and a row size of 16.
        int rowSize = width * 3;
        int padding = rowSize % 4;
        if (padding != 0)
        {
            padding = 4 - padding;
            rowSize += padding;
        }
        // With width 5 and height 2, this gives 16*2+12 = 44. That is below maxChunk, so the
        // record is 52 bytes: a 20-byte header and 32 pixel bytes.
        int remaining = rowSize * height + 12;
        int maxChunk = 8212;
        int offset = 20;
        System.Drawing.Color pixel;

        if (remaining < maxChunk)
        {
            RecordData = new byte[remaining + 8];
            DataSize((short)RecordData.Length);
            Array.Copy(BuildHeader(remaining, width, height), 0, RecordData, 0, 20);
            // Rows are written from the last row up to the first, each as B, G, R bytes, followed
            // by zero padding.
            for (int row = height - 1; row >= 0; row--)
            {
                for (int column = 0; column < width; column++)
                {
                    pixel = bitmap.GetPixel(column, row);
                    // ToArgb() returns 0 only for fully transparent black, which is written as
                    // white instead.
                    if (pixel.ToArgb() == 0)
                    {
                        pixel = System.Drawing.Color.White;
                    }
                    RecordData[offset++] = pixel.B;
                    RecordData[offset++] = pixel.G;
                    RecordData[offset++] = pixel.R;
                }
                for (int pad = 0; pad < padding; pad++)
                {
                    RecordData[offset++] = 0;
                }
            }
            return;
        }

        // On this path, RecordData holds only the header. Pixel bytes go into chunks, and the 12
        // header bytes are removed from remaining, so remaining now counts only pixel bytes.
        RecordData = BuildHeader(remaining, width, height);
        DataSize(20);
        continueChunks = new System.Collections.ArrayList();
        // The first chunk is 12 bytes shorter than later ones because it shares a record with the
        // 20-byte header.
        byte[] chunk = new byte[maxChunk - 12];
        remaining -= 12;
        offset = 0;
        for (int row = height - 1; row >= 0; row--)
        {
            for (int column = 0; column < width; column++)
            {
                pixel = bitmap.GetPixel(column, row);
                if (pixel.ToArgb() == 0)
                {
                    pixel = System.Drawing.Color.White;
                }

                chunk[offset++] = pixel.B;
                if (offset == chunk.Length)
                {
                    continueChunks.Add(chunk);
                    remaining -= chunk.Length;
                    // Each new chunk is sized to the pixel bytes still unwritten, capped at
                    // maxChunk. This means the final chunk ends exactly at the last byte.
                    chunk = new byte[remaining > maxChunk ? maxChunk : remaining];
                    offset = 0;
                }

                chunk[offset++] = pixel.G;
                if (offset == chunk.Length)
                {
                    continueChunks.Add(chunk);
                    remaining -= chunk.Length;
                    chunk = new byte[remaining > maxChunk ? maxChunk : remaining];
                    offset = 0;
                }

                chunk[offset++] = pixel.R;
                if (offset == chunk.Length)
                {
                    continueChunks.Add(chunk);
                    remaining -= chunk.Length;
                    chunk = new byte[remaining > maxChunk ? maxChunk : remaining];
                    offset = 0;
                }
            }
            for (int pad = 0; pad < padding; pad++)
            {
                chunk[offset++] = 0;
                if (offset == chunk.Length)
                {
                    continueChunks.Add(chunk);
                    remaining -= chunk.Length;
                    chunk = new byte[remaining > maxChunk ? maxChunk : remaining];
                    offset = 0;
                }
            }
        }
        // Adds the chunk being filled when the loops end.
        continueChunks.Add(chunk);
    }

    internal override void WriteTo(RecordWriter writer)
    {
        writer.adkx(RecordType());
        if (continueChunks == null)
        {
            writer.adkx(DataSize());
            writer.adkx(RecordData);
            return;
        }
        byte[] chunk = (byte[])continueChunks[0];
        // The first record's length covers both the header in RecordData and the first chunk
        // written after it.
        writer.adkx((short)(DataSize() + chunk.Length));
        writer.adkx(RecordData);
        writer.adkx(chunk);
        for (int index = 1; index < continueChunks.Count; index++)
        {
            // Each later chunk goes out as its own record of type 60, with its own length.
            writer.adkx((short)60);
            chunk = (byte[])continueChunks[index];
            writer.adkx((short)chunk.Length);
            writer.adkx(chunk);
        }
    }
}
