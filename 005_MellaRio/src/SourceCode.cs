/*
 * Builds the binary payloads of typed records for a record stream and, for the image record,
 * writes them out through RecordWriter5. Each packet class sets a record code (fxp or hsc) in its
 * constructor and a starting length (fxl). It then fills a byte payload (fxh or hsb) from its
 * inputs, growing the stored length (fxk) before it allocates the buffer. BitmapPacket needs
 * EncodeBitmap before WriteChunks, because the writer picks single or split output from the state
 * that EncodeBitmap leaves. SortKeyComparer2 orders ColumnInfo2 items for sorting.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;

/// <summary>
/// Sorts ColumnInfo2 items ascending by amek(), then by amei() when those tie. For example, (amek
/// 2, amei 5) sorts after (1, 9) and before (2, 7).
/// </summary>
internal sealed class SortKeyComparer2 : IComparer
{
    public int Compare(object a, object b)
    {
        ColumnInfo2 first = (ColumnInfo2)a;
        ColumnInfo2 second = (ColumnInfo2)b;
        if (first.amek() > second.amek())
        {
            return 1;
        }

        if (first.amek() != second.amek())
        {
            return -1;
        }

        if (first.amei() > second.amei())
        {
            return 1;
        }

        if (first.amei() != second.amei())
        {
            return -1;
        }

        return 0;
    }
}

internal sealed class SequencePacket : RecordBase
{
    /// <summary>
    /// Stays zero and is written twice in WriteContent as filler.
    /// </summary>
    private int reserved;

    private int left;

    /// <summary>
    /// Holds Top plus one, so that zero can mean "no top" with no separate flag.
    /// </summary>
    private int topPlusOne;

    private int rowCount;

    internal SequencePacket(CellPosition position)
    {
        reserved = 0;
        fxp(523);
        left = 0;
        topPlusOne = 0;
        fxg = position;
        fxl(16);
    }

    internal ushort Left
    {
        get
        {
            return (ushort)left;
        }
        set
        {
            left = value;
        }
    }

    internal ushort Top
    {
        get
        {
            // Stored 0 reads back as ushort.MaxValue, and stored 1 reads back as 0.
            if (topPlusOne == 0)
            {
                return ushort.MaxValue;
            }

            return (ushort)(topPlusOne - 1);
        }
        set
        {
            if (value == ushort.MaxValue)
            {
                topPlusOne = 0;
                return;
            }

            // The sum is computed as an int, so Top = 65534 stores 65535 without wrapping to zero.
            topPlusOne = value + 1;
        }
    }

    internal int RowCount
    {
        get
        {
            return rowCount;
        }
        set
        {
            rowCount = value;
        }
    }

    internal override void WriteContent(RecordWriter5 writer)
    {
        // Adds 4 bytes per row to the current length. From the constructor's 16, RowCount 3 gives
        // 28.
        fxl((short)(fxk() + rowCount * 4));
        writer.abps(fxo());
        writer.abps(fxk());
        writer.abps(reserved);
        writer.abps(left);
        writer.abps(topPlusOne);
        writer.abps(reserved);
        if (RowCount != 0)
        {
            // The row area is written as zeros, 4 bytes per row, and is skipped entirely when
            // RowCount is 0.
            fxh = new byte[rowCount * 4];
            writer.abps(fxh);
        }
    }
}

internal sealed class SearchRequestPacket : RecordBase
{
    /// <summary>
    /// The starting length 12 covers the range header that WriteRangeHeader writes.
    /// </summary>
    internal SearchRequestPacket()
    {
        fxp(2175);
        fxl(12);
    }

    internal void AppendTextField(CellFormat13 format, object value)
    {
        string text = value.ToString();
        byte[] bytes = Encoding.Unicode.GetBytes(text);
        // The payload is 12 header bytes, 10 field bytes, 1 flag byte and then the text. For "ab"
        // (4 UTF-16 bytes) from length 12, that is 12 + 11 + 4 = 27.
        fxl((short)(fxk() + (short)(11 + bytes.Length)));
        fxh = new byte[(int)fxk()];
        int offset = WriteRangeHeader(format.arhy().arhm().agrn());
        fxh[offset] = 6;
        fxh[offset + 1] = 2;
        // UTF-16 uses two bytes per char, so this is the char count, and a surrogate pair counts
        // as two.
        fxh[offset + 2] = (byte)(bytes.Length / 2);
        // The byte at offset 15 is set only when the text has neither a '?' nor a '*' wildcard.
        if ((text.IndexOf('?') < 0) && (text.IndexOf('*') < 0))
        {
            fxh[offset + 3] = 1;
        }

        // Bytes 16 to 21 stay zero, byte 22 gets the 1, and the text starts at byte 23.
        offset += 10;
        fxh[offset] = 1;
        offset++;
        Array.Copy(bytes, 0, fxh, offset, bytes.Length);
    }

    internal void AppendRecord(CellFormat13 format, RangeRecord range)
    {
        // From 12, the length becomes 36: header 0 to 11, six range values at 12 to 25, zero gap
        // 26 to 31, kind code 32 to 35.
        fxl((short)(fxk() + 24));
        fxh = new byte[(int)fxk()];
        int offset = WriteRangeHeader(format.arhy().arhm().agrn());
        // Each value except xwr() is cast to short and takes 2 bytes; xwr() takes 4 bytes at 16 to
        // 19.
        Array.Copy(BitConverter.GetBytes((short)range.xwo()), 0, fxh, offset, 2);
        Array.Copy(BitConverter.GetBytes((short)range.xwq()), 0, fxh, offset + 2, 2);
        Array.Copy(BitConverter.GetBytes(range.xwr()), 0, fxh, offset + 4, 4);
        Array.Copy(BitConverter.GetBytes((short)range.xwp()), 0, fxh, offset + 8, 2);
        Array.Copy(BitConverter.GetBytes((short)range.xwl()), 0, fxh, offset + 10, 2);
        Array.Copy(BitConverter.GetBytes((short)range.xws()), 0, fxh, offset + 12, 2);
        offset += 20;
        int kindCode = 0;
        switch (range.xwn())
        {
            case ShapeKind.aaxf:
                kindCode = 2;
                break;
            case ShapeKind.aaxg:
                kindCode = 3;
                break;
            case ShapeKind.aaxh:
                kindCode = 4;
                break;
            case ShapeKind.aaxj:
                kindCode = 1;
                break;
            case ShapeKind.aaxk:
                kindCode = 5;
                break;
        }

        // Only the kinds listed above get their kind code at offset 32. Any other kind leaves
        // those 4 bytes zero.
        if (kindCode != 0)
        {
            Array.Copy(BitConverter.GetBytes(kindCode), 0, fxh, offset, 4);
        }
    }

    internal void AppendHeader(CellFormat13 format)
    {
        // Only bytes 12 and 13 of the 10 added bytes are set; bytes 14 to 21 stay zero.
        fxl((short)((int)fxk() + 10));
        fxh = new byte[(int)fxk()];
        int offset = WriteRangeHeader(format.arhy().arhm().agrn());
        fxh[offset] = 12;
        fxh[offset + 1] = 2;
    }

    /// <summary>
    /// Writes bytes 0 to 11 and returns 12, the first free offset. Byte 3 stays zero, and the four
    /// range values take the first two bytes of their BitConverter form at 4, 6, 8 and 10.
    /// </summary>
    private int WriteRangeHeader(CellRange4 range)
    {
        fxh[0] = 127;
        fxh[1] = 8;
        fxh[2] = 1;
        Array.Copy(BitConverter.GetBytes(range.FirstColumn), 0, fxh, 4, 2);
        Array.Copy(BitConverter.GetBytes(range.aedg), 0, fxh, 6, 2);
        Array.Copy(BitConverter.GetBytes(range.FirstRow), 0, fxh, 8, 2);
        Array.Copy(BitConverter.GetBytes(range.aedi), 0, fxh, 10, 2);
        return 12;
    }
}

internal sealed class ModePacket : RecordBase
{
    internal ModePacket(byte mode)
    {
        fxp(4124);
        fxl(2);
        // The mode goes in the first byte, and the second byte stays zero.
        fxh = new byte[2];
        fxh[0] = mode;
    }
}

internal sealed class BitmapPacket : RecordBase
{
    private ArrayList chunks;

    internal BitmapPacket()
    {
        fxp(233);
    }

    /// <summary>
    /// Lays out 20 bytes: flag bytes at 0 and 2, size at 4 to 7, 12 at byte 8, width and height at
    /// 12 to 15, then 1 at 16 and 24 at 18. Bytes not named stay zero.
    /// </summary>
    internal static byte[] BuildHeader(int size, ushort width, ushort height)
    {
        byte[] array = new byte[20];
        array[0] = 9;
        array[2] = 1;
        Array.Copy(BitConverter.GetBytes(size), 0, array, 4, 4);
        int num = 8;
        array[num] = 12;
        num += 4;
        Array.Copy(BitConverter.GetBytes(width), 0, array, num, 2);
        Array.Copy(BitConverter.GetBytes(height), 0, array, num + 2, 2);
        num += 4;
        array[num] = 1;
        array[num + 2] = 24;
        num += 4;
        return array;
    }

    internal void EncodeBitmap(byte[] buffer)
    {
        MemoryStream memoryStream = new MemoryStream(buffer);
        System.Drawing.Bitmap bitmap =
            new System.Drawing.Bitmap(
                System.Drawing.Image.FromStream(memoryStream));
        ushort width = (ushort)bitmap.Width;
        ushort height = (ushort)bitmap.Height;
        // Pads each row to a multiple of 4 bytes. Width 5 gives 15 bytes, padding 1, row size 16.
        int rowSize = width * 3;
        int padding = rowSize % 4;
        if (padding != 0)
        {
            padding = 4 - padding;
            rowSize += padding;
        }

        // The 12 counts the header's last 12 bytes. For a 5x2 image: 16 * 2 + 12 = 44, and the
        // single buffer is 44 + 8 = 52, that is 20 header bytes plus 32 pixel bytes.
        int remaining = rowSize * height + 12;
        int maxChunk = 8212;
        int offset = 20;
        if (remaining < maxChunk)
        {
            fxh = new byte[remaining + 8];
            fxl((short)fxh.Length);
            Array.Copy(BuildHeader(remaining, width, height), 0, fxh, 0, 20);
            // Rows go bottom row first, and each pixel is written as B, G, R.
            for (int row = height - 1; row >= 0; row--)
            {
                for (int column = 0; column < width; column++)
                {
                    System.Drawing.Color color = bitmap.GetPixel(column, row);
                    // ToArgb() is 0 only for fully transparent black, which is written as white.
                    if (color.ToArgb() == 0)
                    {
                        color = Color.White;
                    }

                    fxh[offset++] = color.B;
                    fxh[offset++] = color.G;
                    fxh[offset++] = color.R;
                }

                for (int i = 0; i < padding; i++)
                {
                    fxh[offset++] = 0;
                }
            }

            return;
        }

        // Large images keep only the header in fxh and split the pixel bytes into chunks. For
        // 20000 pixel bytes the chunks are 8200, 8212 and 3588, so the first record carries 20 +
        // 8200 bytes.
        fxh = BuildHeader(remaining, width, height);
        fxl(20);
        chunks = new ArrayList();
        byte[] chunk = new byte[maxChunk - 12];
        // This leaves only the pixel byte count, which NextChunk counts down to size each chunk.
        remaining -= 12;
        offset = 0;
        for (int row = height - 1; row >= 0; row--)
        {
            for (int column = 0; column < width; column++)
            {
                System.Drawing.Color color = bitmap.GetPixel(column, row);
                if (color.ToArgb() == 0)
                {
                    color = Color.White;
                }

                chunk[offset++] = color.B;
                if (offset == chunk.Length)
                {
                    chunk = NextChunk(chunk, ref remaining, maxChunk);
                    offset = 0;
                }

                chunk[offset++] = color.G;
                if (offset == chunk.Length)
                {
                    chunk = NextChunk(chunk, ref remaining, maxChunk);
                    offset = 0;
                }

                chunk[offset++] = color.R;
                if (offset == chunk.Length)
                {
                    chunk = NextChunk(chunk, ref remaining, maxChunk);
                    offset = 0;
                }
            }

            for (int i = 0; i < padding; i++)
            {
                chunk[offset++] = 0;
                if (offset == chunk.Length)
                {
                    chunk = NextChunk(chunk, ref remaining, maxChunk);
                    offset = 0;
                }
            }
        }

        // The last partly or fully filled chunk is only stored here, after the loops end.
        chunks.Add(chunk);
    }

    /// <summary>
    /// Stores the full chunk, subtracts its size from the bytes left, and allocates the next chunk
    /// as the smaller of that remainder and maxChunk.
    /// </summary>
    private byte[] NextChunk(byte[] chunk, ref int remaining, int maxChunk)
    {
        chunks.Add(chunk);
        remaining -= chunk.Length;
        return new byte[remaining > maxChunk ? maxChunk : remaining];
    }

    internal override void WriteChunks(RecordWriter5 writer)
    {
        writer.abps(fxo());
        // A null list means the image fit one record, so the code, length and payload go out as
        // they are.
        if (chunks == null)
        {
            writer.abps(fxk());
            writer.abps(fxh);
            return;
        }

        byte[] array = (byte[])chunks[0];
        // The first record's length covers the 20 header bytes plus the first chunk. Each later
        // chunk goes out as its own record with code 60 and its own length.
        writer.abps((short)((int)fxk() + array.Length));
        writer.abps(fxh);
        writer.abps(array);
        for (int num = 1; num < chunks.Count; num++)
        {
            writer.abps((short)60);
            array = (byte[])chunks[num];
            writer.abps((short)array.Length);
            writer.abps(array);
        }
    }
}

internal sealed class CapabilityPacket : BiffRecordBase
{
    internal CapabilityPacket(FeatureSet features)
    {
        hsc = 535;
        // Bytes 0 and 1 hold qkc(). Sixteen flags then sit at every fourth byte from 2 to 62, and
        // each is set to 1 when its method is true.
        hsb = new byte[66];
        Array.Copy(BitConverter.GetBytes(features.qkc()), 0, hsb, 0, 2);
        // Unlike every other flag, byte 2 is set when qkb() is false.
        if (!features.qkb())
        {
            hsb[2] = 1;
        }

        if (features.qke())
        {
            hsb[6] = 1;
        }

        if (features.qkf())
        {
            hsb[10] = 1;
        }

        if (features.qjm())
        {
            hsb[14] = 1;
        }

        if (features.qjq())
        {
            hsb[18] = 1;
        }

        if (features.qjd())
        {
            hsb[22] = 1;
        }

        if (features.qjv())
        {
            hsb[26] = 1;
        }

        if (features.qjy())
        {
            hsb[30] = 1;
        }

        if (features.qjh())
        {
            hsb[34] = 1;
        }

        if (features.qjc())
        {
            hsb[38] = 1;
        }

        if (features.qjb())
        {
            hsb[42] = 1;
        }

        if (features.qjr())
        {
            hsb[46] = 1;
        }

        if (features.qju())
        {
            hsb[50] = 1;
        }

        if (features.qji())
        {
            hsb[54] = 1;
        }

        if (features.qjz())
        {
            hsb[58] = 1;
        }

        if (features.qki())
        {
            hsb[62] = 1;
        }
    }
}

internal sealed class TimestampPacket : BiffRecordBase
{
    internal TimestampPacket()
    {
        hsc = 169;
    }

    /// <summary>
    /// The payload exists only after this call: bytes 0 to 3 come from bbkm(abdx()) and bytes 4 to
    /// 7 from abdw().
    /// </summary>
    internal void SetTimestamp(ColorRecord2 rec)
    {
        hsb = new byte[8];
        Array.Copy(BitConverter.GetBytes(ByteConverter.bbkm(rec.abdx())), 0,
            hsb, 0, 4);
        Array.Copy(BitConverter.GetBytes(rec.abdw()), 0, hsb, 4, 4);
    }
}
