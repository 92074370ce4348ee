/*
 * Turns one sheet's workbook data into an ordered stream of binary records written through a
 * RecordWriter6. It also offers static helpers that pack font attributes and drawing property
 * tables into byte arrays. The constructor captures the sheet context and index, and
 * WriteSheetRecords then drives the whole output: it stores the book in _book, writes the opening
 * records, and calls the drawing, cell-section and window writers before the end-of-file record.
 * WriteDrawingRecords must run before WriteCellSections, because it fills _entries, which the
 * value and category cell writers read for rows beyond the book's own row list. Several methods
 * write the word 4147 before a run of records and 4148 after it in matching pairs, so those pairs
 * must stay balanced when records are added or moved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// One instance serves one sheet index. Its instance methods share _book, _writer and _entries, so
/// WriteSheetRecords is the entry point and every private writer assumes it has already set _book.
/// </summary>
internal class BiffSheetWriter
{
    #region Fields

    /// <summary>
    /// Taken from the context at construction and handed to the record classes that need it, such
    /// as SheetViewRecord, SharedFormulaRecord, StringRecord3, DrawCommand and FillPattern2.
    /// </summary>
    private Connection _connection;
    /// <summary>
    /// PrepareSheets returns at once when this is empty. For Chart sheets only its first entry,
    /// amnb(0), is used.
    /// </summary>
    private AttributeRules _rules;
    /// <summary>
    /// Assigned at the start of WriteSheetRecords; the private writers read this field rather than
    /// a parameter, so they are only valid after that assignment.
    /// </summary>
    private WorkbookContext2 _book;
    private RecordWriter6 _writer;
    /// <summary>
    /// Null until WriteDrawingRecords stores the result of CollectEntries. Positions from
    /// _book.rpe().Count onward hold the extra rows that WriteValueCells and WriteCategoryCells
    /// write.
    /// </summary>
    private ArrayList _entries;
    /// <summary>
    /// Set right after the begin record in WriteDrawingRecords and cleared when the matching end
    /// record is written. It is internal and this instance is passed to BiffSheetWriter2, so the
    /// closing step checks it instead of assuming it.
    /// </summary>
    internal bool BlockOpen;
    /// <summary>
    /// Passed to _context.tco on every lookup of this sheet's context, and compared with
    /// _context.tcz() in WriteWindowRecord.
    /// </summary>
    private int _sheetIndex;
    private SheetContext3 _context;

    #endregion Fields

    /// <summary>
    /// PrepareSheets runs here, so rules must be non-null because its Count is read immediately.
    /// </summary>
    internal BiffSheetWriter(SheetContext3 context, int sheetIndex, AttributeRules rules, RecordWriter6 writer)
    {
        _connection = context.tcl();
        _rules = rules;
        _writer = writer;
        _context = context;
        _sheetIndex = sheetIndex;
        PrepareSheets();
    }

    /// <summary>
    /// Builds an array of 32 bytes plus two bytes per name character, with the name as UTF-16 at
    /// the front, followed by flag bytes, font fields, and the caller's styleId, charSet, height,
    /// weight and family. For example, a 5-character name gives a 42-byte array.
    /// </summary>
    internal static byte[] BuildFontRecord(CellData3 font, int styleId, int charSet, int height, int weight, int family)
    {
        string name = font.xqi();
        int nameLength = name.Length;
        byte[] data = new byte[32 + nameLength * 2];
        Array.Copy(Encoding.Unicode.GetBytes(font.xqi()), 0, data, 0, nameLength * 2);
        int offset = nameLength;
        Array.Copy(BitConverter.GetBytes(font.xqm()), 0, data, offset, 4);
        offset += 4;
        // The flags collect in one byte: xpx adds 1, xpw adds 2, any xqh other than None adds 4,
        // and xqa adds 128. For example, xpx and xqa set with xqh None give 129.
        if (font.xpx())
        {
            data[offset] |= 1;
        }
        if (font.xpw())
        {
            data[offset] |= 2;
        }
        if (font.xqh() != FillType2.None)
        {
            data[offset] |= 4;
        }
        if (font.xqa())
        {
            data[offset] |= 128;
        }
        // The second flag byte starts at 1 and gains bit 2 when xqk scaled by 96/72 is below 6.
        // With xqk 4 the scaled value is 5.33, so the byte becomes 3; with xqk 4.5 it is exactly 6
        // and the byte stays 1.
        data[offset + 1] = 1;
        if (font.xqk() * 96d / 72d < 6d)
        {
            data[offset + 1] |= 2;
        }
        offset += 2;
        Array.Copy(BitConverter.GetBytes(font.xqg()), 0, data, offset, 2);
        offset += 2;
        data[offset] = font.xpu();
        // Advances two bytes after writing one, so the byte following xpu stays zero.
        offset += 2;
        // Any xqh value other than the four listed, None included, leaves this byte zero.
        switch (font.xqh())
        {
            case FillType2.Single:
                data[offset] = 1;
                break;
            case FillType2.Double:
                data[offset] = 2;
                break;
            case FillType2.SingleAccounting:
                data[offset] = 33;
                break;
            case FillType2.DoubleAccounting:
                data[offset] = 34;
                break;
        }
        offset++;
        data[offset++] = font.xqf();
        data[offset++] = font.xpq();
        offset++;
        // The color is stored as R, G, B followed by one untouched zero byte before the style id.
        Color color = font.xqo();
        data[offset++] = color.R;
        data[offset++] = color.G;
        data[offset++] = color.B;
        offset++;
        Array.Copy(BitConverter.GetBytes(styleId), 0, data, offset, 4);
        offset += 4;
        data[offset++] = (byte)charSet;
        Array.Copy(BitConverter.GetBytes(height), 0, data, offset, 4);
        offset += 4;
        Array.Copy(BitConverter.GetBytes(weight), 0, data, offset, 4);
        offset += 4;
        data[offset++] = (byte)family;
        return data;
    }

    /// <summary>
    /// Concatenates an optional 8-byte header built from command with either the full property
    /// stream or, when properties is null, the 10-byte prefix from pattern. pattern is therefore
    /// required whenever properties is null, and with command also null the result is just those 10
    /// bytes.
    /// </summary>
    internal static byte[] SerializeRecordSet(DrawCommand command, FillPattern2 pattern, PropertyList properties)
    {
        MemoryStream stream = new MemoryStream();
        if (command != null)
        {
            byte[] header = BuildRecordHeader(command);
            stream.Write(header, 0, header.Length);
        }
        if (properties != null)
        {
            WritePropertyList(properties, stream);
        }
        else
        {
            byte[] prefix = BuildPrefixRecord(pattern);
            stream.Write(prefix, 0, prefix.Length);
        }
        return stream.ToArray();
    }

    /// <summary>
    /// Rearranges bytes of command.fyc(), which must hold at least 11 bytes. Byte 2 is source[6] +
    /// 1 cast to byte, so 255 wraps to 0. Byte 3 is 1 only when bit 0 of source[8] is set, and
    /// bytes 4 to 7 copy source[0..3].
    /// </summary>
    internal static byte[] BuildRecordHeader(DrawCommand command)
    {
        byte[] source = command.fyc();
        byte[] header = new byte[8];
        header[0] = source[10];
        header[1] = source[4];
        header[2] = (byte)(source[6] + 1);
        if ((source[8] & 1) != 0)
        {
            header[3] = 1;
        }
        Array.Copy(source, 0, header, 4, 4);
        return header;
    }

    /// <summary>
    /// Copies the first 10 bytes of pattern.fyc(); Array.Copy throws ArgumentException if fewer are
    /// available.
    /// </summary>
    internal static byte[] BuildPrefixRecord(FillPattern2 pattern)
    {
        byte[] source = pattern.fyc();
        byte[] prefix = new byte[10];
        Array.Copy(source, 0, prefix, 0, 10);
        return prefix;
    }

    /// <summary>
    /// records[0] is the property table itself, and any abpe packets follow it to supply bytes for
    /// entries whose data extends past the table (see ParseRecordTable). The output is an id/value
    /// stream in ascending id order from 384 to 423, with missing ids replaced by defaults;
    /// WriteShapeProperties then appends three more ids.
    /// </summary>
    internal static void WritePropertyList(PropertyList properties, MemoryStream stream)
    {
        ArrayList records = new ArrayList();
        records.Add(properties.fyc());
        if (properties.abpe != null)
        {
            foreach (DataPacket packet in properties.abpe)
            {
                records.Add(packet.fyc());
            }
        }
        Hashtable table = ParseRecordTable(records);
        WriteFixedProperty(stream, table, 384, 0);
        WriteFixedProperty(stream, table, 385, 16777215);
        WriteFixedProperty(stream, table, 386, 65536);
        WriteFixedProperty(stream, table, 387, 16777215);
        WriteFixedProperty(stream, table, 388, 65536);
        WriteFixedProperty(stream, table, 389, 536870912);
        // Ids 390 to 392 are written only as a group of defaults when 390 is absent. If the parsed
        // table holds 390, none of the three is written, even if 391 or 392 were parsed.
        if (table[390] == null)
        {
            WriteFixedProperty(stream, table, 390, 0);
            WriteFixedProperty(stream, table, 391, 0);
            WriteFixedProperty(stream, table, 392, 0);
        }
        WriteFixedProperty(stream, table, 393, 0);
        WriteFixedProperty(stream, table, 394, 0);
        WriteFixedProperty(stream, table, 395, 0);
        WriteFixedProperty(stream, table, 396, 0);
        WriteFixedProperty(stream, table, 397, 0);
        WriteFixedProperty(stream, table, 398, 0);
        WriteFixedProperty(stream, table, 399, 0);
        WriteFixedProperty(stream, table, 400, 0);
        WriteFixedProperty(stream, table, 401, 0);
        WriteFixedProperty(stream, table, 402, 0);
        WriteFixedProperty(stream, table, 403, 0);
        WriteFixedProperty(stream, table, 404, 0);
        WriteFixedProperty(stream, table, 405, 0);
        WriteFixedProperty(stream, table, 406, 0);
        // 407 is the only id in this run written with a length prefix, so its value can vary in
        // size.
        WriteOptionalProperty(stream, table, 407);
        WriteFixedProperty(stream, table, 408, 0);
        WriteFixedProperty(stream, table, 409, 0);
        WriteFixedProperty(stream, table, 410, 0);
        WriteFixedProperty(stream, table, 411, 0);
        WriteFixedProperty(stream, table, 412, 0);
        // No call in this sequence writes id 413 between 412 and 414.
        WriteFixedProperty(stream, table, 414, -1);
        WriteFixedProperty(stream, table, 415, -1);
        WriteFixedProperty(stream, table, 416, 536870912);
        WriteFixedProperty(stream, table, 417, 0);
        WriteFixedProperty(stream, table, 418, -1);
        WriteFixedProperty(stream, table, 419, -1);
        WriteFixedProperty(stream, table, 420, 536870912);
        WriteFixedProperty(stream, table, 421, 0);
        WriteFixedProperty(stream, table, 422, -1);
        WriteFixedProperty(stream, table, 423, -1);
        WriteShapeProperties(stream, table);
    }

    /// <summary>
    /// The id bytes {187,1,0,0} read as little-endian 443, and the two later increments give 445
    /// and then 446. Each id is followed by a 4-byte value of 1 (enabled) or 0 (disabled), derived
    /// from property 447.
    /// </summary>
    internal static void WriteShapeProperties(MemoryStream stream, Hashtable table)
    {
        byte[] source = (byte[])table[447];
        int flags = 0;
        byte[] enabled = new byte[4];
        enabled[0] = 1;
        byte[] disabled = new byte[4];
        byte[] id = new byte[4];
        id[0] = 187;
        id[1] = 1;
        // Without property 447 the values are 443 = 1, 445 = 1 and 446 = 0.
        if (source == null)
        {
            stream.Write(id, 0, 4);
            stream.Write(enabled, 0, enabled.Length);
            id[0] = (byte)(id[0] + 2);
            stream.Write(id, 0, 4);
            stream.Write(enabled, 0, enabled.Length);
            id[0]++;
            stream.Write(id, 0, 4);
            stream.Write(disabled, 0, disabled.Length);
            return;
        }
        // Bit 16 drives 443, bit 4 drives 445 and bit 2 drives 446. For example, flags 18 gives 1,
        // 0 and 1. The stored value needs at least four bytes for ToInt32.
        flags = BitConverter.ToInt32(source, 0);
        stream.Write(id, 0, 4);
        if ((flags & 16) == 0)
        {
            stream.Write(disabled, 0, disabled.Length);
        }
        else
        {
            stream.Write(enabled, 0, enabled.Length);
        }
        id[0] = (byte)(id[0] + 2);
        stream.Write(id, 0, 4);
        if ((flags & 4) == 0)
        {
            stream.Write(disabled, 0, disabled.Length);
        }
        else
        {
            stream.Write(enabled, 0, enabled.Length);
        }
        id[0]++;
        stream.Write(id, 0, 4);
        if ((flags & 2) == 0)
        {
            stream.Write(disabled, 0, disabled.Length);
        }
        else
        {
            stream.Write(enabled, 0, enabled.Length);
        }
    }

    /// <summary>
    /// Writes the id as four bytes, then the stored bytes unchanged with no length field. A long
    /// value parsed from the table is emitted at full length; only the default is guaranteed to be
    /// four bytes.
    /// </summary>
    internal static void WriteFixedProperty(MemoryStream stream, Hashtable table, int id, int defaultValue)
    {
        byte[] value = (byte[])table[id];
        if (value == null)
        {
            value = BitConverter.GetBytes(defaultValue);
        }
        stream.Write(BitConverter.GetBytes(id), 0, 4);
        stream.Write(value, 0, value.Length);
    }

    /// <summary>
    /// Writes the id, a 4-byte length and the bytes, so a 6-byte value takes 4 + 4 + 6 = 14 bytes.
    /// A missing id is written as a zero length with no data.
    /// </summary>
    internal static void WriteOptionalProperty(MemoryStream stream, Hashtable table, int id)
    {
        byte[] value = (byte[])table[id];
        stream.Write(BitConverter.GetBytes(id), 0, 4);
        if (value == null)
        {
            stream.Write(new byte[4], 0, 4);
            return;
        }
        stream.Write(BitConverter.GetBytes(value.Length), 0, 4);
        stream.Write(value, 0, value.Length);
    }

    /// <summary>
    /// Reads the table in records[0]. The first 16-bit word shifted right by 4 gives the entry
    /// count; after eight header bytes come count 6-byte entries, each a 16-bit id and a 32-bit
    /// value. For example, a first word of 83 gives 5 entries, and the extra data area then starts
    /// at 8 + 5 × 6 = 38.
    /// </summary>
    internal static Hashtable ParseRecordTable(ArrayList records)
    {
        Hashtable table = new Hashtable();
        byte[] data = (byte[])records[0];
        int offset = 0;
        int count = BitConverter.ToInt16(data, offset) >> 4;
        offset += 8;
        int complexOffset = offset + count * 6;
        int recordIndex = 0;
        for (int i = 0; i < count; i++)
        {
            int id = BitConverter.ToUInt16(data, offset);
            int value = BitConverter.ToInt32(data, offset + 2);
            // Bit 15 clear marks an entry whose four value bytes are stored directly. The key
            // keeps only the low 14 bits, so 0x4181 and 0x0181 both map to 385.
            if ((id & 32768) == 0)
            {
                byte[] simple = new byte[4];
                Array.Copy(data, offset + 2, simple, 0, 4);
                // Hashtable.Add throws ArgumentException when two entries share a masked key.
                table.Add(id & 16383, simple);
                offset += 6;
            }
            else if (value != 0)
            {
                byte[] complex = new byte[value];
                int[] positions = FillFormat2.bbeg(complex, complexOffset, records, recordIndex);
                complexOffset = positions[0];
                recordIndex = positions[1];
                table.Add(id & 16383, complex);
                offset += 6;
            }
            else
            {
                offset += 6;
            }
        }
        return table;
    }

    /// <summary>
    /// A Workbook sheet passes every entry of _rules to PrepareSheet, a Chart sheet passes only the
    /// first, and any other kind does nothing. Empty rules skip even the context lookup.
    /// </summary>
    private void PrepareSheets()
    {
        if (_rules.Count == 0)
        {
            return;
        }
        WorkbookContext context = _context.tco(_sheetIndex);
        switch (context.lnr())
        {
            case SheetKind.Workbook:
                foreach (WorkbookContext2 sheet in _rules)
                {
                    PrepareSheet(sheet);
                }
                break;
            case SheetKind.Chart:
                PrepareSheet(_rules.amnb(0));
                break;
        }
    }

    /// <summary>
    /// Emits one cell record for each string or double in the row's value list, with the list index
    /// as column and rowIndex as row. Other value types produce no record, and null rows or empty
    /// lists produce nothing.
    /// </summary>
    private static void WriteRowCells(WorkbookContext2 book, BinaryStream row, int rowIndex, RecordWriter6 writer)
    {
        if (row == null)
        {
            return;
        }
        // A row whose type is neither Value nor Array is skipped when its flag is set and
        // MessageRouter finds no trailing marker against book.rov(). Value and Array rows always
        // continue.
        if (row.__ne629fa6598d732768f7c726b() != CellType.Value
            && row.__ne629fa6598d732768f7c726b() != CellType.Array
            && row.__n5feceb66ffc86f38d952786c()
            && !MessageRouter.HasTrailingMarker(row.__n4b227777d4dd1fc61c6f884f(), -1, -1, book.rov()))
        {
            return;
        }
        ArrayList values = row.__n4e07408562bedb8b60ce05c1();
        if (values == null || values.Count == 0)
        {
            return;
        }
        // Both record objects are reused for every cell; each is refilled by its Build or Write
        // call before being written.
        NamedMessagePacket textRecord = new NamedMessagePacket();
        NumberCellRecord numberRecord = new NumberCellRecord();
        for (int index = 0; index < values.Count; index++)
        {
            if (values[index] is string)
            {
                // Strings that fail IsValidNameToken become text records. Strings that pass are
                // mapped to a one-byte code and written through a SelectionRecord2 instead.
                if (!RecordCodeLookup.IsValidNameToken((string)values[index]))
                {
                    textRecord.BuildNamedPacket((ushort)index, (ushort)rowIndex, (ushort)0, (string)values[index]);
                    textRecord.__n5feceb66ffc86f38d952786c(writer);
                }
                else
                {
                    SelectionRecord2 errorRecord = new SelectionRecord2();
                    byte code = 0;
                    string text = (string)values[index];
                    if (text != null)
                    {
                        // The seven-entry lookup is built when LookupTables2.bcmg is null and kept
                        // there for later calls.
                        if (LookupTables2.bcmg == null)
                        {
                            Dictionary<string, int> codes = new Dictionary<string, int>(7);
                            codes.Add(RecordTableEnumerator.b("", 4), 0);
                            codes.Add(RecordTableEnumerator.b("", 4), 1);
                            codes.Add(RecordTableEnumerator.b("", 4), 2);
                            codes.Add(RecordTableEnumerator.b("", 4), 3);
                            codes.Add(RecordTableEnumerator.b("", 4), 4);
                            codes.Add(RecordTableEnumerator.b("", 4), 5);
                            codes.Add(RecordTableEnumerator.b("", 4), 6);
                            LookupTables2.bcmg = codes;
                        }
                        int kind;
                        if (LookupTables2.bcmg.TryGetValue(text, out kind))
                        {
                            // Each lookup kind from 0 to 6 selects its own fixed byte code. A
                            // string missing from the table keeps code 0, the same code that kind
                            // 3 yields.
                            switch (kind)
                            {
                                case 0:
                                    code = 42;
                                    break;
                                case 1:
                                    code = 7;
                                    break;
                                case 2:
                                    code = 29;
                                    break;
                                case 3:
                                    code = 0;
                                    break;
                                case 4:
                                    code = 36;
                                    break;
                                case 5:
                                    code = 23;
                                    break;
                                case 6:
                                    code = 15;
                                    break;
                            }
                        }
                    }
                    errorRecord.SetPositionValueFlag((ushort)index, (byte)rowIndex, (ushort)0, code, false);
                    errorRecord.__n5feceb66ffc86f38d952786c(writer);
                }
            }
            else if (values[index] is double)
            {
                numberRecord.WriteCellValue((ushort)index, (ushort)rowIndex, (ushort)0, (double)values[index]);
                numberRecord.__n5feceb66ffc86f38d952786c(writer);
            }
        }
    }

    /// <summary>
    /// Writes records in a fixed order: section start, begin record, the book's own roj output,
    /// option record, two raw 6-byte arrays, chart picture data, name entries, title, tree nodes,
    /// drawing records, cell sections, window record, chart-only name and data block, extra arrays,
    /// and end-of-file. The final call passes false to _book.rod.
    /// </summary>
    internal void WriteSheetRecords(WorkbookContext2 book)
    {
        // Must come first, because every private writer below reads _book rather than the
        // parameter.
        _book = book;
        WriteSectionStart();
        BeginRecord begin = new BeginRecord();
        begin.anbf((byte)10);
        begin.__n5feceb66ffc86f38d952786c(_writer);
        book.roj(_writer);
        OptionRecord option = new OptionRecord(book.rpb());
        option.__n5feceb66ffc86f38d952786c(_writer);
        byte[] header = new byte[6];
        header[0] = 18;
        header[2] = 2;
        _writer.abqh(header);
        _writer.abqh(new byte[] { 1, 16, 2, 0, 0, 0 });
        // For a Chart sheet, an ArrayList picture writes each byte[] raw in order, a byte[]
        // picture is wrapped in an ImageRecord, and null or any other type writes nothing.
        if (_context.tco(_sheetIndex).lnr() == SheetKind.Chart)
        {
            object picture = _context.tco(_sheetIndex).lqp();
            if (picture != null)
            {
                if (picture is ArrayList)
                {
                    foreach (byte[] data in (ArrayList)picture)
                    {
                        _writer.abqh(data);
                    }
                }
                else if (picture is byte[])
                {
                    ImageRecord image = new ImageRecord();
                    image.myw((byte[])picture);
                    image.__n5feceb66ffc86f38d952786c(_writer);
                }
            }
        }
        // One RecordBlock2 instance is reloaded and written for each name entry, giving one record
        // per entry.
        if (book.rqz() != null && book.rqz().Count != 0)
        {
            RecordBlock2 block = new RecordBlock2();
            foreach (NameEntry entry in book.rqz())
            {
                block.bbki(entry);
                block.__n5feceb66ffc86f38d952786c(_writer);
            }
        }
        if (book.rog() != null && book.rog() != "")
        {
            StringRecord2 title = new StringRecord2();
            string text = book.rog();
            // A title that lacks '[' gets a fixed prefix string; a title that already contains one
            // is written unchanged. A StatusPacket carrying rof() always follows a written title.
            if (text.IndexOf('[') == -1)
            {
                text = RecordTableEnumerator.b("", 16) + text;
            }
            title.pbs(text);
            title.__n5feceb66ffc86f38d952786c(_writer);
            StatusPacket status = new StatusPacket();
            status.SetFlag(book.rof());
            status.__n5feceb66ffc86f38d952786c(_writer);
        }
        if (book.rpa() != null && book.rpa().Count != 0)
        {
            TreeSerializer serializer = new TreeSerializer(_context, _context.tco(_sheetIndex), book.roz(), _writer);
            serializer.WriteNodes();
        }
        // WriteDrawingRecords fills _entries, which WriteCellSections reads next. Reversing the
        // two calls would leave _entries null on a first call, so the extra rows would be skipped.
        WriteDrawingRecords();
        WriteCellSections();
        WriteWindowRecord();
        if (_context.tco(_sheetIndex).lnr() == SheetKind.Chart)
        {
            string name = _context.tco(_sheetIndex).lqm();
            if (name != null && name != "")
            {
                NamePacket namePacket = new NamePacket();
                namePacket.SetNameField(name);
                namePacket.__n5feceb66ffc86f38d952786c(_writer);
            }
            // The data block is written only when lmu.gzn() is false and lqk() is not 64.
            if (!_context.tco(_sheetIndex).lmu.gzn())
            {
                int kind = _context.tco(_sheetIndex).lqk();
                if (kind != 64)
                {
                    DataBlock dataBlock = new DataBlock(kind, _context.tco(_sheetIndex).lmu);
                    dataBlock.__n5feceb66ffc86f38d952786c(_writer);
                }
            }
        }
        if (_book.roe() != null)
        {
            foreach (byte[] data in book.rod())
            {
                _writer.abqh(data);
            }
        }
        WriteEndOfFile();
        _book.rod(false);
    }

    /// <summary>
    /// Writes nothing unless the sheet is a Chart and _book is the first entry of loj(). Otherwise
    /// it writes 574 and 10, then 1538 when this sheet index equals _context.tcz() and 2 when it
    /// does not, then two zero values and the scale-or-pivot record. Because of that guard,
    /// WriteScaleOrPivot here always takes its Chart branch.
    /// </summary>
    private void WriteWindowRecord()
    {
        if (_context.tco(_sheetIndex).lnr() != SheetKind.Chart)
        {
            return;
        }
        if (!object.ReferenceEquals(_book, _context.tco(_sheetIndex).loj().amnb(0)))
        {
            return;
        }
        _writer.abqg(574);
        _writer.abqg(10);
        if (_sheetIndex != _context.tcz())
        {
            _writer.abqg(2);
        }
        else
        {
            _writer.abqg(1538);
        }
        _writer.abqh(0);
        _writer.abqh(0);
        WriteScaleOrPivot();
    }

    /// <summary>
    /// First writes each row of rpe() from its aujm stream. It then writes entries beyond
    /// rpe().Count that have aref 2 and whose BorderStyle7 argv() is true, reading argt when areg
    /// is set and argz otherwise. The row index is the entry's position, so with 3 rows and 5
    /// entries, entries 3 and 4 are written as rows 3 and 4.
    /// </summary>
    private void WriteValueCells()
    {
        for (int row = 0; row < _book.rpe().Count; row++)
        {
            BinaryStream stream = _book.rpe().aksa(row).aujm();
            WriteRowCells(_book, stream, row, _writer);
        }
        if (_entries == null || _entries.Count <= _book.rpe().Count)
        {
            return;
        }
        for (int index = _book.rpe().Count; index < _entries.Count; index++)
        {
            CellEntry2 entry = (CellEntry2)_entries[index];
            if (entry.aref != 2)
            {
                continue;
            }
            BorderStyle7 style = (BorderStyle7)entry.aree;
            if (!style.argv())
            {
                continue;
            }
            if (!entry.areg)
            {
                WriteRowCells(_book, style.argz(), index, _writer);
            }
            else
            {
                WriteRowCells(_book, style.argt(), index, _writer);
            }
        }
    }

    /// <summary>
    /// Mirrors WriteValueCells, but reads aujo streams and takes the extra entries whose argv() is
    /// false. Every qualifying extra entry therefore lands in exactly one of the two sections.
    /// </summary>
    private void WriteCategoryCells()
    {
        for (int row = 0; row < _book.rpe().Count; row++)
        {
            BinaryStream stream = _book.rpe().aksa(row).aujo();
            WriteRowCells(_book, stream, row, _writer);
        }
        if (_entries == null || _entries.Count <= _book.rpe().Count)
        {
            return;
        }
        for (int index = _book.rpe().Count; index < _entries.Count; index++)
        {
            CellEntry2 entry = (CellEntry2)_entries[index];
            if (entry.aref != 2)
            {
                continue;
            }
            BorderStyle7 style = (BorderStyle7)entry.aree;
            if (style.argv())
            {
                continue;
            }
            if (!entry.areg)
            {
                WriteRowCells(_book, style.argz(), index, _writer);
            }
            else
            {
                WriteRowCells(_book, style.argt(), index, _writer);
            }
        }
    }

    /// <summary>
    /// Runs only when AttributeRules.amnb(rpc()) is true, reads the aujr stream of each row, and
    /// has no pass over the extra entries.
    /// </summary>
    internal void WriteStringCells()
    {
        if (!AttributeRules.amnb(_book.rpc()))
        {
            return;
        }
        for (int row = 0; row < _book.rpe().Count; row++)
        {
            BinaryStream stream = _book.rpe().aksa(row).aujr();
            WriteRowCells(_book, stream, row, _writer);
        }
    }

    /// <summary>
    /// Section markers 2, 1 and 3 head the category, value and string cells respectively. Each
    /// marker is written even when its section produces no cells.
    /// </summary>
    private void WriteCellSections()
    {
        CellSectionRecord section = new CellSectionRecord(2);
        section.__n5feceb66ffc86f38d952786c(_writer);
        WriteCategoryCells();
        section = new CellSectionRecord(1);
        section.__n5feceb66ffc86f38d952786c(_writer);
        WriteValueCells();
        section = new CellSectionRecord(3);
        section.__n5feceb66ffc86f38d952786c(_writer);
        WriteStringCells();
    }

    /// <summary>
    /// Passes SheetKind.Chart whatever the sheet's own kind.
    /// </summary>
    private void WriteSectionStart()
    {
        SectionRecord section = new SectionRecord(SheetKind.Chart, _context.tcl());
        section.__n5feceb66ffc86f38d952786c(_writer);
    }

    private void WriteEndOfFile()
    {
        EndOfFileRecord end = new EndOfFileRecord();
        end.__n5feceb66ffc86f38d952786c(_writer);
    }

    private void WriteDrawingRecords()
    {
        // The helper receives this instance, so it shares the writer and can see BlockOpen. The
        // bool returned by HasRemainingRows is not used.
        BiffSheetWriter2 rowWriter = new BiffSheetWriter2(_context, _sheetIndex, _book, this, _writer);
        rowWriter.HasRemainingRows();
        WritePrintScale();
        _writer.abqh(4147);
        ObjectIdRecord begin = new ObjectIdRecord();
        begin.ahgn(13, 0, 0, 0);
        begin.__n5feceb66ffc86f38d952786c(_writer);
        // Set right after the begin record so the closing check below knows the block still needs
        // its end record.
        BlockOpen = true;
        if (_book.rlx != null)
        {
            for (int i = 0; i < _book.rlx.Count; i++)
            {
                byte[] data = (byte[])_book.rlx[i];
                _writer.abqh(data);
            }
        }
        rowWriter.arhl(_book.rpk(), _book.rpl());
        WriteScaleOrPivot();
        WriteGrowthRecord();
        // The frame shape is written when rkd().arfz() is true, the border is not Solid, or rps()
        // is false. Before writing, rkf() is updated with !rps(), which changes the book's own
        // format object.
        if (_book.rpi().rkd().arfz() || _book.rpi().rkf().oqx() != BorderStyle8.Solid || !_book.rps())
        {
            _book.rpi().rkf().oqu(!_book.rps());
            WriteShape(_book.rpi(), true);
        }
        ExtensionWriter extensions = new ExtensionWriter(_writer, _context, _sheetIndex, _book);
        // _entries is assigned here and must exist before WriteCellSections runs later in
        // WriteSheetRecords.
        _entries = extensions.CollectEntries();
        // Anchor blocks are written for kind 2 and then kind 3; WriteAnchorBlock treats only these
        // two kinds specially.
        WriteAnchorBlock(2);
        WriteAnchorBlock(3);
        rowWriter.arhk();
        WriteTextBox();
        if (_book.rpv())
        {
            WriteDrawingPart();
        }
        extensions.WriteDocument(_book);
        AnchorPoint anchor = _book.rph();
        // Bit 16 of ron() suppresses the packet. Bit 8 sets byte 12 of abao to 0 and its absence
        // sets it to 1, changing the anchor's array in place. For example, ron 8 gives 0, ron 0
        // gives 1, and ron 24 skips the packet; the array needs at least 13 bytes.
        bool hidden = (_book.ron() & 16) != 0;
        if (anchor.abao != null && !hidden)
        {
            bool flag = (_book.ron() & 8) != 0;
            if (flag)
            {
                anchor.abao[12] = 0;
            }
            else
            {
                anchor.abao[12] = 1;
            }
            HeartbeatPacket packet = new HeartbeatPacket();
            packet.fye(anchor.abao);
            packet.__n5feceb66ffc86f38d952786c(_writer);
        }
        if (BlockOpen)
        {
            EndBlockRecord end = new EndBlockRecord();
            end.aewz(13, 0, 0, 0);
            end.__n5feceb66ffc86f38d952786c(_writer);
            BlockOpen = false;
        }
        // Matches the 4147 written after the print-scale record.
        _writer.abqh(4148);
    }

    /// <summary>
    /// A non-null cell replaces value with cell.xpr(); nothing is written only when cell is null
    /// and value is -1. Without entries a single command is written. With entries, an index other
    /// than -1 from ProcessEntries is written alone; otherwise the value command is followed by the
    /// list packet.
    /// </summary>
    private void WriteValueCommand(CellData3 cell, int value, int count, ArrayList entries)
    {
        if (cell == null && value == -1)
        {
            return;
        }
        if (cell != null)
        {
            value = cell.xpr();
        }
        if (entries == null)
        {
            ValueCommand command = new ValueCommand(value);
            command.__n5feceb66ffc86f38d952786c(_writer);
            return;
        }
        EntryListPacket list = new EntryListPacket();
        int index = list.ProcessEntries(count, value, entries);
        if (index != -1)
        {
            ValueCommand indexCommand = new ValueCommand(index);
            indexCommand.__n5feceb66ffc86f38d952786c(_writer);
            return;
        }
        ValueCommand valueCommand = new ValueCommand(value);
        valueCommand.__n5feceb66ffc86f38d952786c(_writer);
        list.__n5feceb66ffc86f38d952786c(_writer);
    }

    private void WriteDrawingPart()
    {
        DrawingPart part = _book.rpq();
        // With a null part the string table is written without being loaded.
        StringTable2 table = new StringTable2();
        if (part != null)
        {
            table.bbkj(part);
        }
        table.__n5feceb66ffc86f38d952786c(_writer);
        _writer.abqh(4147);
        SheetViewRecord view = new SheetViewRecord(_connection);
        view.SetSelectionMode();
        view.__n5feceb66ffc86f38d952786c(_writer);
        _writer.abqh(4147);
        CellData3 cell = null;
        if (_book.rpr() != null)
        {
            cell = _book.rpr().xwh();
        }
        // The formula record receives the cell first (possibly null) and then rpr().xwl() when
        // rpr() exists.
        SharedFormulaRecord formula = new SharedFormulaRecord(_connection);
        formula.anay(cell);
        if (_book.rpr() != null)
        {
            formula.anay(_book.rpr().xwl());
        }
        formula.__n5feceb66ffc86f38d952786c(_writer);
        _writer.abqh(4147);
        WriteValueCommand(cell, part.xwi(), 0, null);
        BlockWriter block = new BlockWriter();
        block.algq();
        block.__n5feceb66ffc86f38d952786c(_writer);
        _writer.abqh(4148);
        // The optional inner group is written only when part has a non-null xws() whose arga() is
        // false. It holds FlagSetter(3), a DrawCommand built from xwn(), and an unconfigured
        // FillPattern2, inside its own 4147/4148 pair.
        if (part != null && part.xws() != null && !part.xws().arga())
        {
            FlagSetter flags = new FlagSetter(3);
            flags.__n5feceb66ffc86f38d952786c(_writer);
            _writer.abqh(4147);
            DrawCommand command = new DrawCommand(_context.tcl(), _context.tcm());
            command.WriteFlaggedPixel(part.xwn(), false);
            command.__n5feceb66ffc86f38d952786c(_writer);
            FillPattern2 pattern = new FillPattern2(_context.tcl(), _context.tcm());
            pattern.__n5feceb66ffc86f38d952786c(_writer);
            _writer.abqh(4148);
        }
        // These two close the second and first 4147 written above; the one at the block writer
        // closes the third.
        _writer.abqh(4148);
        _writer.abqh(4148);
    }

    /// <summary>
    /// Writes nothing without a text box. Non-empty text passes its length and cells to
    /// WriteValueCommand and adds a StringRecord3 after the block; empty text passes 0 and null and
    /// writes no string record. The 4148 at the end closes the 4147 written after the formula.
    /// </summary>
    private void WriteTextBox()
    {
        ShapeTextBox textBox = _book.rpg();
        if (textBox == null)
        {
            return;
        }
        SharedFormulaRecord formula = new SharedFormulaRecord(_connection);
        formula.anay(textBox);
        formula.__n5feceb66ffc86f38d952786c(_writer);
        _writer.abqh(4147);
        if (textBox.BuildText() != null && textBox.BuildText() != "")
        {
            ObjectPositionRecord position = new ObjectPositionRecord(false);
            position.WriteSeriesState(textBox);
            position.__n5feceb66ffc86f38d952786c(_writer);
            WriteValueCommand(textBox.rkh(), textBox.rki(), textBox.BuildText().Length, textBox.GetCells());
            BlockWriter block = new BlockWriter();
            block.algp(textBox.TextData);
            block.__n5feceb66ffc86f38d952786c(_writer);
            StringRecord3 text = new StringRecord3(_connection, textBox.BuildText());
            text.__n5feceb66ffc86f38d952786c(_writer);
        }
        else
        {
            ObjectPositionRecord position = new ObjectPositionRecord(false);
            position.WriteSeriesState(textBox);
            position.__n5feceb66ffc86f38d952786c(_writer);
            WriteValueCommand(textBox.rkh(), textBox.rki(), 0, null);
            BlockWriter block = new BlockWriter();
            block.algp(textBox.TextData);
            block.__n5feceb66ffc86f38d952786c(_writer);
        }
        // The shape is added only when the text box is not default text and CanRender() is true,
        // and it uses frame mode false.
        if (!textBox.GetHasDefaultText() && textBox.CanRender())
        {
            WriteShape(textBox, false);
        }
        DataWriter dataWriter = new DataWriter();
        dataWriter.aymk((byte)1);
        dataWriter.__n5feceb66ffc86f38d952786c(_writer);
        _writer.abqh(4148);
    }

    private void WritePrintScale()
    {
        PrintScaleRecord scale = new PrintScaleRecord(_book);
        scale.__n5feceb66ffc86f38d952786c(_writer);
    }

    /// <summary>
    /// A non-Chart sheet gets the fixed values 160, 4 and 65537; a Chart sheet gets a PivotRecord
    /// built from lqg(). WriteDrawingRecords calls this for any sheet, while WriteWindowRecord
    /// reaches it only for charts.
    /// </summary>
    private void WriteScaleOrPivot()
    {
        if (_context.tco(_sheetIndex).lnr() != SheetKind.Chart)
        {
            _writer.abqg(160);
            _writer.abqg(4);
            _writer.abqh(65537);
            return;
        }
        PivotRecord pivot = new PivotRecord(_context.tco(_sheetIndex).lqg());
        pivot.__n5feceb66ffc86f38d952786c(_writer);
    }

    /// <summary>
    /// Fills 12 bytes: a 4-byte fixed prefix, then rrd() and rre() as 16.16 fixed point, with the
    /// fraction × 65536 in the low two bytes and the integer part in the high two. For example, 1.5
    /// gives 32768 then 1, and 2.0 leaves the fraction bytes zero and writes 2.
    /// </summary>
    private void WriteGrowthRecord()
    {
        byte[] data = new byte[12];
        data[0] = 100;
        data[1] = 16;
        data[2] = 8;
        int offset = 4;
        double value = _book.rrd();
        if (value - (int)value != 0d)
        {
            Array.Copy(BitConverter.GetBytes((ushort)((value - (int)value) * 65536d)), 0, data, offset, 2);
        }
        Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, offset + 2, 2);
        offset += 4;
        value = _book.rre();
        if (value - (int)value != 0d)
        {
            Array.Copy(BitConverter.GetBytes((ushort)((value - (int)value) * 65536d)), 0, data, offset, 2);
        }
        Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, offset + 2, 2);
        offset += 4;
        _writer.abqh(data);
    }

    private void WriteShape(RecordBase5 shape, bool useFrame)
    {
        // Mode 3 is chosen when useFrame is false and shape.rkr() is true; otherwise mode 2 is
        // used. Frame calls from WriteDrawingRecords therefore always use 2.
        FlagSetter flags = new FlagSetter(!useFrame && shape.rkr() ? 3 : 2);
        flags.UpdateFlags(shape);
        flags.__n5feceb66ffc86f38d952786c(_writer);
        _writer.abqh(4147);
        DrawCommand command = new DrawCommand(_connection, _context.tcm());
        command.WriteFlaggedPixel(shape.rkd(), false);
        command.__n5feceb66ffc86f38d952786c(_writer);
        WriteFormat(shape.rkf());
        _writer.abqh(4148);
    }

    /// <summary>
    /// A null format writes nothing; a non-null format always writes its FillPattern2. When oqq()
    /// is true, a property list built from oqz() follows and the method returns. Otherwise a
    /// property list from the format itself follows only when pattern.HasChanged() is true.
    /// </summary>
    private void WriteFormat(CellFormat7 format)
    {
        if (format == null)
        {
            return;
        }
        FillPattern2 pattern = new FillPattern2(_connection, _context.tcm());
        pattern.SetStyle(format);
        pattern.__n5feceb66ffc86f38d952786c(_writer);
        if (format.oqq())
        {
            PropertyList properties = new PropertyList();
            properties.abpf(format.oqz());
            properties.__n5feceb66ffc86f38d952786c(_writer);
            return;
        }
        if (pattern.HasChanged())
        {
            PropertyList properties = new PropertyList();
            properties.abpf(format);
            properties.__n5feceb66ffc86f38d952786c(_writer);
        }
    }

    /// <summary>
    /// Writes the kind marker, then a group containing the formula, the position record, one value
    /// command and a fixed trailer. When rpi().rjr() is false, rpi's own rkh and rki feed
    /// WriteValueCommand, where a non-null cell wins.
    /// </summary>
    private void WriteAnchorBlock(short kind)
    {
        WriteTextKind(kind);
        SharedFormulaRecord formula = new SharedFormulaRecord(_connection);
        formula.anay((RecordBase5)_book.rpi());
        formula.__n5feceb66ffc86f38d952786c(_writer);
        _writer.abqh(4147);
        ObjectPositionRecord position = new ObjectPositionRecord(false);
        position.__n5feceb66ffc86f38d952786c(_writer);
        if (!_book.rpi().rjr())
        {
            WriteValueCommand(_book.rpi().rkh(), _book.rpi().rki(), 0, null);
        }
        else
        {
            // For kind 2 with rkh null and rki 5, value is 5. With rki -1 and one name entry whose
            // aedj is 7, value is 7. Kind 3 uses apjb and the second name entry, so with fewer
            // than two entries it stays 0; kinds other than 2 and 3 also write 0.
            int value = 0;
            CellRange5 range = _book.rpi();
            switch (kind)
            {
                case 2:
                    if (range.rkh() != null || range.rki() == -1)
                    {
                        if (_book.rqz().Count > 0)
                        {
                            NameEntry entry = (NameEntry)_book.rqz()[0];
                            value = entry.aedj;
                        }
                    }
                    else
                    {
                        value = range.rki();
                    }
                    break;
                case 3:
                    if (range.rkh() != null || range.apjb() == -1)
                    {
                        if (_book.rqz().Count > 1)
                        {
                            NameEntry entry = (NameEntry)_book.rqz()[1];
                            value = entry.aedj;
                        }
                    }
                    else
                    {
                        value = range.apjb();
                    }
                    break;
            }
            WriteValueCommand(null, value, 0, null);
        }
        _writer.abqg(4177);
        _writer.abqg(8);
        _writer.abqg(256);
        _writer.abqh(0);
        _writer.abqg(0);
        _writer.abqh(4148);
    }

    /// <summary>
    /// Writes 4132, 2 and then the kind itself, ahead of each anchor block.
    /// </summary>
    private void WriteTextKind(short kind)
    {
        _writer.abqg(4132);
        _writer.abqg(2);
        _writer.abqh(kind);
    }

    private static void PrepareSheet(WorkbookContext2 sheet)
    {
    }
}
