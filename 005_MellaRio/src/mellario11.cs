/*
 * Builds and serializes binary records. One record packs style tests into a two-byte payload, and
 * another has a byte buffer that WriteCell fills with a cell position, format index, flag bits and
 * an encoded value. A table reads a header size, a count and that many items from a stream, then
 * writes them back in the same order. The table keeps the header size it read for Write and
 * exposes its live entry list, so callers change what Write emits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

/// <summary>
/// Plain holder for two offsets, a scale and an angle with get/set method pairs; it does no
/// checking or computation, and a new instance starts with all four at zero.
/// </summary>
internal class ShapeTransform2
{
    [System.Runtime.CompilerServices.SpecialName]
    internal double get_OffsetX() { return offsetX; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void set_OffsetX(double value) { offsetX = value; }
    [System.Runtime.CompilerServices.SpecialName]
    internal double get_OffsetY() { return offsetY; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void set_OffsetY(double value) { offsetY = value; }
    [System.Runtime.CompilerServices.SpecialName]
    internal double get_Scale() { return scale; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Scale(double value) { scale = value; }
    [System.Runtime.CompilerServices.SpecialName]
    internal double get_Angle() { return angle; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Angle(double value) { angle = value; }
    private double offsetX;
    private double offsetY;
    private double scale;
    private double angle;
}
/// <summary>
/// Record 477 with a two-byte payload: the first byte packs four style tests as bits, and the
/// second byte always stays zero.
/// </summary>
internal class OptionsRecord : BinaryRecord
{
    internal OptionsRecord(CellStyle3 style)
    {
        RecordId = 477;
        Payload = new byte[2];
        if (style.twi())
        {
            Payload[0] |= 1;
        }
        if (style.twj())
        {
            Payload[0] |= 2;
        }
        if (style.twx())
        {
            Payload[0] |= 4;
        }
        if (style.txl())
        {
            // Value 24 sets bits 3 and 4 together, so a style passing all four tests gives 1 + 2 +
            // 4 + 24 = 31 in the first byte.
            Payload[0] |= 24;
        }
    }
}
internal class CellRecord : RecordBase
{
    /// <summary>
    /// The buffer is sized by elz() after ema is given 20 plus the data length; the caller's data
    /// is copied from offset 20, byte 19 is marked 255, and the rest stays zero for WriteCell.
    /// </summary>
    internal CellRecord(byte[] data)
    {
        eme((short)6);
        ema((short)(20 + data.Length));
        elw = new byte[(int)elz()];
        elw[19] = 255;
        Array.Copy(data,0,elw,20,data.Length);
    }
    /// <summary>
    /// Writes row at bytes 0–1, column at byte 2 and format index at bytes 4–5 in the platform's
    /// byte order, then ORs flags into byte 14. Bits in byte 14 are only ever added, so a later
    /// call never clears bits set by an earlier one.
    /// </summary>
    internal void WriteCell(ushort row, byte column, ushort formatIndex, object value, bool isShared, byte flags, bool date1904)
    {
        Array.Copy(BitConverter.GetBytes(row),elw,2);
        elw[2] = column;
        Array.Copy(BitConverter.GetBytes(formatIndex),0,elw,4,2);
        elw[14] |= flags;
        if (isShared)
        {
            elw[14] |= 8;
        }
        // Numbers fill bytes 6–13 with an 8-byte double, while every other handled case puts a tag
        // in byte 6 and sets bytes 12 and 13 to 255. Unmatched types other than FormulaValue leave
        // bytes 6–13 unchanged.
        if (value != null)
        {
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            switch (typeCode)
            {
                case TypeCode.Boolean:
                    elw[6] = 1;
                    elw[8] = (byte)((bool)value ? 1 : 0);
                    elw[12] = 255;
                    elw[13] = 255;
                    break;
                case TypeCode.Int32:
                    // An int is widened to double first, so 5 is stored as the eight bytes of 5.0
                    // rather than as a 4-byte integer.
                    Array.Copy(BitConverter.GetBytes((double)(int)value),0,elw,6,8);
                    break;
                case TypeCode.Double:
                    Array.Copy(BitConverter.GetBytes((double)value),0,elw,6,8);
                    break;
                case TypeCode.DateTime:
                    // The date becomes a serial number whose base depends on date1904, and that
                    // number is stored as a double.
                    Array.Copy(BitConverter.GetBytes(AddressFormatter.ToSerialDate((DateTime)value,date1904)),0,elw,6,8);
                    break;
                case TypeCode.String:
                    {
                        elw[6] = 0;
                        elw[12] = 255;
                        elw[13] = 255;
                        string text;
                        if ((text = (string)value) != null)
                        {
                            int num;
                            // Only strings found in this lookup change the tag from 0: results 0–6
                            // set tag 2 with a code byte in byte 8, result 7 sets tag 3, and any
                            // other string or result keeps tag 0.
                            if (FormatTables.azit.TryGetValue(text,out num))
                            {
                                switch (num)
                                {
                                    case 0:
                                        elw[6] = 2;
                                        elw[8] = 7;
                                        break;
                                    case 1:
                                        elw[6] = 2;
                                        elw[8] = 42;
                                        break;
                                    case 2:
                                        elw[6] = 2;
                                        elw[8] = 29;
                                        break;
                                    case 3:
                                        elw[6] = 2;
                                        elw[8] = 0;
                                        break;
                                    case 4:
                                        elw[6] = 2;
                                        elw[8] = 36;
                                        break;
                                    case 5:
                                        elw[6] = 2;
                                        elw[8] = 23;
                                        break;
                                    case 6:
                                        elw[6] = 2;
                                        elw[8] = 15;
                                        break;
                                    case 7:
                                        elw[6] = 3;
                                        break;
                                }
                            }
                        }
                        break;
                    }
                default:
                    if (value is FormulaValue)
                    {
                        elw[6] = 0;
                        elw[12] = 255;
                        elw[13] = 255;
                    }
                    break;
            }
        }
        else
        {
            // Null uses tag 3, the same tag as lookup result 7.
            elw[6] = 3;
            elw[12] = 255;
            elw[13] = 255;
        }
    }
}
internal class RecordTable
{
    [System.Runtime.CompilerServices.SpecialName]
    public List<RecordItem> Entries() { return entries; }
    public RecordTable()
    {
    }
    /// <summary>
    /// Reads two values with StreamHelper.atlt through a 4-byte buffer, first the header size and
    /// then the entry count, then reads that many RecordItem objects in sequence.
    /// </summary>
    public RecordTable(System.IO.Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("reader");
        }
        byte[] array = new byte[4];
        headerSize = StreamHelper.atlt(stream, array);
        int num = StreamHelper.atlt(stream, array);
        if (stream.CanSeek && num > 0)
        {
            // Capacity is capped at the bytes left in the stream, so a large stored count cannot
            // by itself force a huge list allocation.
            long remaining = Math.Max(0L, stream.Length - stream.Position);
            int capacity = (int)Math.Min((long)num, remaining);
            if (entries.Capacity < capacity)
            {
                entries.Capacity = capacity;
            }
        }
        // A header size other than 8 moves the position by the difference. For example, 12 skips 4
        // bytes, while a value below 8 moves the position back.
        if (headerSize != DefaultHeaderSize)
        {
            stream.Position += headerSize - DefaultHeaderSize;
        }
        // A zero or negative count reads no items.
        for (int i = 0; i < num; i++)
        {
            RecordItem item = new RecordItem(stream);
            entries.Add(item);
        }
    }
    /// <summary>
    /// Writes the header size kept from reading (8 for a new table), then the current entry count,
    /// then each item through appl in list order.
    /// </summary>
    public void Write(System.IO.Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("writer");
        }
        StreamHelper.atlt(stream, headerSize);
        int count = entries.Count;
        StreamHelper.atlt(stream, count);
        for (int i = 0; i < count; i++)
        {
            RecordItem item = entries[i];
            item.appl(stream);
        }
    }
    private List<RecordItem> entries = new List<RecordItem>();
    private int headerSize = DefaultHeaderSize;
    private const int DefaultHeaderSize = 8;
}
