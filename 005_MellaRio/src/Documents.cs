/*
 * Reads a binary record stream that describes a linked external workbook into a FilePath, and
 * writes records of the same shape back out. ReadRecords reads a compressed-int record type and
 * dispatches on it. ReadExternalName and ReadSheetCache run their own inner loops over child
 * records until their end record, then hand control back to the outer loop, which stops at type
 * 588. All handlers share the reader, recordType and data fields, so each record's bytes replace
 * the previous ones. SerializableRecord emits a varint kind, a varint length and the payload, and
 * its helpers fill 8-byte colour slots in a caller's buffer.
 */
using System;
using System.Collections;
using System.IO;

internal partial class SpreadsheetRecordReader
{
    /// <summary>
    /// Target that every handler fills in: sheet names, link mode, path, defined names and cached
    /// sheet values.
    /// </summary>
    private FilePath filePath;

    private ByteStreamReader reader;

    private ParseContext3 context;

    private int recordType;

    private int recordLength;

    /// <summary>
    /// Bytes of the record currently being handled; every handler overwrites it before reading
    /// offsets from it.
    /// </summary>
    private byte[] data;

    /// <summary>
    /// Maps the source string of an external book record to a PartInfo whose Target is used as the
    /// path.
    /// </summary>
    private Hashtable parts;

    internal SpreadsheetRecordReader(ParseContext3 context, FilePath filePath)
    {
        this.context = context;
        this.filePath = filePath;
    }

    /// <summary>
    /// The only exit is type 588, which returns without consuming anything after its type.
    /// </summary>
    internal void ReadRecords(ByteStreamReader reader, Hashtable parts)
    {
        this.reader = reader;
        this.parts = parts;
        while (true)
        {
            this.recordType = this.reader.ReadCompressedInt();
            switch (this.recordType)
            {
                case 359:
                    {
                        this.ReadSheetNames();
                        break;
                    }
                case 360:
                    {
                        this.ReadExternalBook();
                        break;
                    }
                case 363:
                    {
                        this.ReadSheetCache();
                        break;
                    }
                case 577:
                    {
                        this.ReadExternalName();
                        break;
                    }
                case 588:
                    {
                        return;
                    }
                default:
                    {
                        // Unknown types are skipped by their declared length, so the next read
                        // lands on a record type.
                        this.SkipRecord();
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// The first payload holds the name at offset 0, and the name is added to the entries before
    /// its children are read. Child 585 supplies data, 586 supplies options and index, and 587 ends
    /// the group.
    /// </summary>
    private void ReadExternalName()
    {
        this.data = this.context.ReadRecordData(this.reader);
        ExternalName name = new ExternalName(this.filePath);
        name.SetName(BinarySerializer.ReadSizedString(this.data, 0));
        this.filePath.Entries().Add(name);
        while (true)
        {
            this.recordType = this.reader.ReadCompressedInt();
            switch (this.recordType)
            {
                case 585:
                    {
                        this.data = this.context.ReadRecordData(this.reader);
                        // Payloads of four bytes or fewer leave the name's data unset; a 10-byte
                        // payload becomes a 10-byte copy.
                        if (this.data.Length > 4)
                        {
                            int length = this.data.Length;
                            name.SetData(new byte[length]);
                            Array.Copy(this.data, 0, name.GetData(), 0, length);
                        }
                        break;
                    }
                case 586:
                    {
                        this.data = this.context.ReadRecordData(this.reader);
                        // Layout is a ushort of options at offset 0 and an int index at offset 2,
                        // so the payload needs at least 6 bytes.
                        name.SetOptions(BitConverter.ToUInt16(this.data, 0));
                        name.SetIndex(BitConverter.ToInt32(this.data, 2));
                        break;
                    }
                case 587:
                    {
                        // WriteTo emits a payload-less record as its type plus one zero length
                        // byte, which matches this one-byte skip.
                        this.reader.Skip(1L);
                        return;
                    }
                default:
                    {
                        this.SkipRecord();
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// The first payload holds an int sheet index, and bit 0 of byte 4 flags an error on the sheet
    /// node. After that, 366 records select a row, 367 to 371 add cells to it, and 364 ends the
    /// cache.
    /// </summary>
    private void ReadSheetCache()
    {
        this.data = this.context.ReadRecordData(this.reader);
        int sheetIndex = BitConverter.ToInt32(this.data, 0);
        bool hasError = (this.data[4] & 1) != 0;
        OrderedEntryList rows = this.filePath.GetOrCreateNode(sheetIndex);
        if (hasError)
        {
            rows.Sentinel().SetProperty(ElementKind.Error, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 2));
        }
        // A cell record must come after a 366 row record, because row stays null until then.
        CellRange4 row = null;
        while (true)
        {
            this.recordType = this.reader.ReadCompressedInt();
            switch (this.recordType)
            {
                case 364:
                    {
                        this.reader.Skip(1L);
                        return;
                    }
                case 366:
                    {
                        this.data = this.context.ReadRecordData(this.reader);
                        int rowIndex = BitConverter.ToInt32(this.data, 0);
                        // Every following cell record goes into this row until the next 366.
                        row = rows.GetOrAddNode(rowIndex);
                        break;
                    }
                case 367:
                    {
                        this.ReadBlankCell(row);
                        break;
                    }
                case 368:
                    {
                        this.ReadNumberCell(row);
                        break;
                    }
                case 369:
                    {
                        this.ReadBooleanCell(row);
                        break;
                    }
                case 370:
                    {
                        this.ReadErrorCell(row);
                        break;
                    }
                case 371:
                    {
                        this.ReadStringCell(row);
                        break;
                    }
                default:
                    {
                        this.SkipRecord();
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Column is the int at offset 0; a blank cell is stored as a null value.
    /// </summary>
    private void ReadBlankCell(CellRange4 row)
    {
        this.data = this.context.ReadRecordData(this.reader);
        int column = BitConverter.ToInt32(this.data, 0);
        row.SetValue(column, null);
    }

    private void ReadNumberCell(CellRange4 row)
    {
        this.data = this.context.ReadRecordData(this.reader);
        int column = BitConverter.ToInt32(this.data, 0);
        // The column int at offset 0 is followed by an 8-byte double at offset 4, so the payload
        // is 12 bytes.
        double value = BitConverter.ToDouble(this.data, 4);
        row.SetValue(column, value);
    }

    private void ReadBooleanCell(CellRange4 row)
    {
        this.data = this.context.ReadRecordData(this.reader);
        int column = BitConverter.ToInt32(this.data, 0);
        // Only the byte value 1 gives true; 0, 2 or any other value gives false.
        bool value = this.data[4] == 1;
        row.SetValue(column, value);
    }

    private void ReadErrorCell(CellRange4 row)
    {
        this.data = this.context.ReadRecordData(this.reader);
        int column = BitConverter.ToInt32(this.data, 0);
        byte code = this.data[4];
        ErrorValue error = ToDataType(code);
        row.SetValue(column, error);
    }

    /// <summary>
    /// Maps an error byte to an ErrorValue; any code not listed, such as 8, becomes GettingData.
    /// </summary>
    internal static ErrorValue ToDataType(byte code)
    {
        switch (code)
        {
            case 0:
                {
                    return ErrorValue.Null;
                }
            case 7:
                {
                    return ErrorValue.DivisionByZero;
                }
            case 15:
                {
                    return ErrorValue.Value;
                }
            case 23:
                {
                    return ErrorValue.Reference;
                }
            case 29:
                {
                    return ErrorValue.Name;
                }
            case 36:
                {
                    return ErrorValue.Number;
                }
            case 42:
                {
                    return ErrorValue.NotAvailable;
                }
            default:
                {
                    return ErrorValue.GettingData;
                }
        }
    }

    private void ReadStringCell(CellRange4 row)
    {
        this.data = this.context.ReadRecordData(this.reader);
        int column = BitConverter.ToInt32(this.data, 0);
        // The length-prefixed string begins right after the 4-byte column.
        string value = BinarySerializer.ReadSizedString(this.data, 4);
        row.SetValue(column, value);
    }

    /// <summary>
    /// The payload is an int count followed by that many strings, read one after another as offset
    /// advances.
    /// </summary>
    private void ReadSheetNames()
    {
        this.data = this.context.ReadRecordData(this.reader);
        int count = BitConverter.ToInt32(this.data, 0);
        int offset = 4;
        // This bounds the count by the bytes left after it, so a 20-byte payload allows up to 16
        // names and a negative count is rejected before the array is allocated.
        if (count < 0 || count > this.data.Length - offset)
        {
            throw new InvalidDataException();
        }
        string[] names = new string[count];
        for (int i = 0; i < count; i++)
        {
            names[i] = BinarySerializer.ReadString(this.data, ref offset);
        }
        this.filePath.Segments(names);
    }

    /// <summary>
    /// Byte 0 selects the link kind; the two strings start at offset 2 and are always read as
    /// source then item.
    /// </summary>
    private void ReadExternalBook()
    {
        this.data = this.context.ReadRecordData(this.reader);
        int offset = 2;
        string source = BinarySerializer.ReadString(this.data, ref offset);
        string item = BinarySerializer.ReadString(this.data, ref offset);
        // For any kind byte other than 0, 1 or 2 the strings are read, but the FilePath is not
        // changed.
        switch (this.data[0])
        {
            case 0:
                {
                    this.filePath.Mode(ValueKind6.External);
                    // An external link resolves source through parts and normalizes the resulting
                    // Target; item is not used.
                    source = ((PartInfo)this.parts[source]).Target;
                    this.filePath.AssignNormalizedPath(FilePath.NormalizePath(source, AttributeFlags2.None));
                    return;
                }
            case 1:
                {
                    this.filePath.Mode(ValueKind6.Dde);
                    // A DDE link uses source exactly as read, without resolving it through parts.
                    this.filePath.JoinStrippingPrefix(item, source);
                    return;
                }
            case 2:
                {
                    this.filePath.Mode(ValueKind6.Ole);
                    source = ((PartInfo)this.parts[source]).Target;
                    this.filePath.JoinStrippingPrefix(item, source);
                    return;
                }
        }
    }

    private void SkipRecord()
    {
        // Unlike the one-byte skips used for end records, this reads a variable-length length and
        // then skips that many bytes.
        this.recordLength = this.reader.ReadVarLong();
        this.reader.Skip((long)this.recordLength);
    }
}

/// <summary>
/// A record to be written: an int kind and an optional payload, with helpers that fill colour
/// slots.
/// </summary>
internal class SerializableRecord
{
    protected byte[] Payload;

    protected int Kind;

    protected SerializableRecord()
    {
    }

    internal SerializableRecord(int kind)
    {
        this.Kind = kind;
    }

    internal SerializableRecord(int kind, int value)
    {
        this.Kind = kind;
        // The payload is the 4 bytes that BitConverter gives for the int.
        this.Payload = System.BitConverter.GetBytes(value);
    }

    /// <summary>
    /// The kind and, when there is a payload, its length are built as varints in an 8-byte header
    /// buffer. For kind 588 with no payload the output is 204, 4, 0. The extra byte written is the
    /// zero already in the new buffer, and it serves as the zero length.
    /// </summary>
    internal void WriteTo(Stream stream)
    {
        byte[] numArray = new byte[8];
        int num = 0;
        this.WriteVarInt(numArray, ref num, this.Kind);
        if (this.Payload != null)
        {
            this.WriteVarInt(numArray, ref num, (int)this.Payload.Length);
            stream.Write(numArray, 0, num);
            stream.Write(this.Payload, 0, (int)this.Payload.Length);
        }
        else
        {
            stream.Write(numArray, 0, num + 1);
        }
    }

    /// <summary>
    /// Emits 7 bits per byte, lowest bits first, and sets bit 7 on every byte but the last; for
    /// example, 300 becomes 172, 2.
    /// </summary>
    private void WriteVarInt(byte[] buffer, ref int position, int value)
    {
        int digit = value % 128;
        int rest = value / 128;
        while (rest > 0)
        {
            buffer[position++] = (byte)(digit | 128);
            value = rest;
            digit = value % 128;
            rest = value / 128;
        }
        buffer[position++] = (byte)digit;
    }

    /// <summary>
    /// An empty colour leaves the slot untouched. Otherwise tag 2 goes at offset and R, G, B, A go
    /// at offsets 4 to 7, with bytes 1 to 3 left as they are.
    /// </summary>
    protected void WriteColor(byte[] buffer, int offset, System.Drawing.Color color)
    {
        if (color.IsEmpty)
        {
            return;
        }
        buffer[offset] = 2;
        buffer[offset + 4] = color.R;
        buffer[offset + 5] = color.G;
        buffer[offset + 6] = color.B;
        buffer[offset + 7] = color.A;
    }

    internal void WriteReference(byte[] buffer, int offset, ColorValue color, int index)
    {
        // A transparent colour is written as tag 1 with the index as a ushort in bytes 1 and 2.
        if (color.Transparent())
        {
            buffer[offset] = 1;
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, buffer, offset + 1, 2);
            return;
        }
        buffer[offset] = 4;
        WorkbookContext3 workbookContext = new WorkbookContext3();
        // The colour is resolved against a newly created WorkbookContext3, not a caller's context.
        int argb = color.GetArgbValue(workbookContext);
        // Red, green and blue are taken from the ARGB int, so 0x80336699 gives 0x33, 0x66 and
        // 0x99. Alpha is forced to 255 and the source alpha is dropped.
        buffer[offset + 4] = (byte)((argb & 16711680) >> 16);
        buffer[offset + 5] = (byte)((argb & 65280) >> 8);
        buffer[offset + 6] = (byte)(argb & 255);
        buffer[offset + 7] = 255;
    }

    internal void WriteValue(byte[] buffer, int offset, ColorValue color, int index, WorkbookContext3 workbookContext)
    {
        if (color.Transparent())
        {
            buffer[offset] = 1;
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, buffer, offset + 1, 2);
            return;
        }
        // The tag is the style code shifted left once, plus 1 for every kind except Rgb; Theme (3)
        // gives 7 and Rgb (2) gives 4.
        if (color.Kind() != BorderLineStyle.Rgb)
        {
            buffer[offset] = (byte)((this.ToCode(color.Kind()) << 1) + 1);
        }
        else
        {
            buffer[offset] = (byte)(this.ToCode(color.Kind()) << 1);
        }
        buffer[offset + 1] = (byte)color.Rgb();
        // Amount is scaled by 32767 and truncated to a short, so 0.5 becomes 16383 in bytes 2 and
        // 3.
        System.Array.Copy(System.BitConverter.GetBytes((short)(color.Amount() * 32767d)), 0, buffer, offset + 2, 2);
        int argb = color.GetArgbValue(workbookContext);
        buffer[offset + 4] = (byte)((argb & 16711680) >> 16);
        buffer[offset + 5] = (byte)((argb & 65280) >> 8);
        buffer[offset + 6] = (byte)(argb & 255);
        buffer[offset + 7] = 255;
    }

    /// <summary>
    /// None and any style not listed both map to 4.
    /// </summary>
    internal byte ToCode(BorderLineStyle style)
    {
        switch (style)
        {
            case BorderLineStyle.Auto:
                {
                    return 0;
                }
            case BorderLineStyle.None:
                {
                    return 4;
                }
            case BorderLineStyle.Rgb:
                {
                    return 2;
                }
            case BorderLineStyle.Indexed:
                {
                    return 1;
                }
            case BorderLineStyle.Theme:
                {
                    return 3;
                }
            default:
                {
                    return 4;
                }
        }
    }
}
