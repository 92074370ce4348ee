/*
 * Writes the record stream for one chart into a ByteSink and builds flat byte blocks from font,
 * sprite, fill pattern and element property records. The constructor stores the workbook, sheet
 * index, shape collection and sink, then Write takes a WorkbookContext2 and emits, in a fixed
 * order, a begin record, header packets, optional stored chart data, ranges and names, the chart
 * body, three groups of series cells, window settings, filters and an end record. WriteChartBody
 * sets the shared fieldEntries list and inBlock flag, and the series writers read fieldEntries, so
 * the body must be written before the series data. The static helpers work on their arguments
 * alone and share no state with an instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

internal class SheetSerializer2
{
    /// <summary>
    /// Read from the workbook's tdg() at construction and handed to every CellWriter2,
    /// PrintSettings, SpritePacket and FillPatternRecord this class creates.
    /// </summary>
    private BlockKind3 blockKind;

    /// <summary>
    /// Only its count and its members matter, and only inside Initialize.
    /// </summary>
    private ShapeCollection2 shapes;

    /// <summary>
    /// Set at the start of Write; every private writer reads it, so none of them can run before
    /// Write has been called.
    /// </summary>
    private WorkbookContext2 context;

    /// <summary>
    /// Receives every record this serializer writes, in the order the methods emit them.
    /// </summary>
    private ByteSink sink;

    /// <summary>
    /// Null until WriteChartBody fills it from ContentWriter.CollectFieldEntries; positions at or
    /// past context.rpz().Count are read as extra series by WriteVisibleSeries and
    /// WriteHiddenSeries.
    /// </summary>
    private ArrayList fieldEntries;

    /// <summary>
    /// Set true in WriteChartBody right after the parameters packet; if still true near the end of
    /// the body, a closing AreaRecord is written and the flag is cleared again.
    /// </summary>
    internal bool inBlock;

    private int sheetIndex;

    private Workbook2 workbook;

    /// <summary>
    /// The result is 32 fixed bytes plus two bytes per name character: a five-character name gives
    /// 10 + 32 = 42 bytes. The layout is the UTF-16 name, four bytes from xrh(), a flag byte, a
    /// second flag byte, two bytes from xrb(), xqp() plus a zero byte, the xrc() kind code, xra(),
    /// xql(), a zero byte, RGB, a zero byte, then the six caller values.
    /// </summary>
    internal static byte[] BuildFontData(FontInfo4 font, int indexValue, int kindValue, int firstValue, int secondValue, int lastValue)
    {
        // Encoding.Unicode yields two bytes per UTF-16 code unit, so nameLength * 2 is exactly the
        // number of bytes copied.
        int nameLength = font.xrd().Length;
        int size = 32 + nameLength * 2;
        byte[] array = new byte[size];
        Array.Copy(Encoding.Unicode.GetBytes(font.xrd()), 0, array, 0, nameLength * 2);
        int offset = nameLength * 2;
        Array.Copy(BitConverter.GetBytes(font.xrh()), 0, array, offset, 4);
        offset += 4;
        // Four separate bits share one byte; bit 4 depends only on xrc() being anything other than
        // ColorKind.None.
        if (font.xqs())
        {
            array[offset] |= 1;
        }
        if (font.xqr())
        {
            array[offset] |= 2;
        }
        if (font.xrc() != ColorKind.None)
        {
            array[offset] |= 4;
        }
        if (font.xqv())
        {
            array[offset] |= 128;
        }
        // This byte always carries bit 1; bit 2 is added when xrf() * 96 / 72 falls under 6, which
        // holds for any xrf() below 4.5. For example, 4 gives 5.33 and sets it, while 4.5 gives
        // exactly 6 and does not.
        array[offset + 1] = 1;
        if (font.xrf() * 96.0 / 72.0 < 6.0)
        {
            array[offset + 1] |= 2;
        }
        offset += 2;
        Array.Copy(BitConverter.GetBytes(font.xrb()), 0, array, offset, 2);
        offset += 2;
        array[offset] = font.xqp();
        // Skips one byte after xqp(), which stays zero.
        offset += 2;
        // Single maps to 1, Double to 2, SingleAccounting to 33 and DoubleAccounting to 34; None
        // or any other value leaves the byte at 0.
        switch (font.xrc())
        {
            case ColorKind.Single:
                array[offset] = 1;
                break;
            case ColorKind.Double:
                array[offset] = 2;
                break;
            case ColorKind.SingleAccounting:
                array[offset] = 33;
                break;
            case ColorKind.DoubleAccounting:
                array[offset] = 34;
                break;
        }
        offset++;
        array[offset++] = font.xra();
        array[offset++] = font.xql();
        offset++;
        // Only R, G and B are written; alpha is dropped and the byte after blue stays zero.
        Color color = font.xrj();
        array[offset++] = color.R;
        array[offset++] = color.G;
        array[offset++] = color.B;
        offset++;
        // kindValue and lastValue are cast to one byte each and keep only their low eight bits, so
        // 300 becomes 44; the three other values take four bytes each.
        Array.Copy(BitConverter.GetBytes(indexValue), 0, array, offset, 4);
        offset += 4;
        array[offset++] = (byte)kindValue;
        Array.Copy(BitConverter.GetBytes(firstValue), 0, array, offset, 4);
        offset += 4;
        Array.Copy(BitConverter.GetBytes(secondValue), 0, array, offset, 4);
        offset += 4;
        array[offset++] = (byte)lastValue;
        return array;
    }

    /// <summary>
    /// The result is the optional eight-byte sprite block followed either by the element property
    /// list, when block is given, or by the ten pattern bytes. In that second case pattern must not
    /// be null, because BuildPatternData reads it directly.
    /// </summary>
    internal static byte[] BuildFillData(SpritePacket sprite, FillPatternRecord pattern, ElementBlock block)
    {
        MemoryStream memoryStream = new MemoryStream();
        if (sprite != null)
        {
            byte[] array = BuildSpriteData(sprite);
            memoryStream.Write(array, 0, array.Length);
        }
        if (block != null)
        {
            WriteElementProperties(block, memoryStream);
        }
        else
        {
            byte[] array2 = BuildPatternData(pattern);
            memoryStream.Write(array2, 0, array2.Length);
        }
        return memoryStream.ToArray();
    }

    /// <summary>
    /// Rearranges the sprite record bytes into eight: byte 10, byte 4, byte 6 plus one, a flag from
    /// bit 0 of byte 8, then bytes 0 to 3. The source must hold at least 11 bytes. A byte 6 of 2
    /// becomes 3, and 255 wraps to 0 through the byte cast.
    /// </summary>
    internal static byte[] BuildSpriteData(SpritePacket sprite)
    {
        byte[] array = sprite.fyx();
        byte[] array2 = new byte[8];
        array2[0] = array[10];
        array2[1] = array[4];
        array2[2] = (byte)(array[6] + 1);
        if ((array[8] & 1) != 0)
        {
            array2[3] = 1;
        }
        Array.Copy(array, 0, array2, 4, 4);
        return array2;
    }

    internal static byte[] BuildPatternData(FillPatternRecord pattern)
    {
        // The pattern record must supply at least ten bytes, or Array.Copy throws.
        byte[] array = pattern.fyx();
        byte[] array2 = new byte[10];
        Array.Copy(array, 0, array2, 0, 10);
        return array2;
    }

    /// <summary>
    /// The block's own bytes come first and each abpz writer's bytes follow, so ParseProperties
    /// reads the entry table from the first array and complex payloads from the list as a whole.
    /// Output is a fixed sequence of ids from 384 to 423, each id followed by its parsed value or
    /// the default shown. Parsed ids outside this sequence are dropped, apart from 447, which
    /// WriteFlagProperties reads.
    /// </summary>
    internal static void WriteElementProperties(ElementBlock block, MemoryStream stream)
    {
        ArrayList arrayList = new ArrayList();
        arrayList.Add(block.fyx());
        if (block.abpz != null)
        {
            foreach (RecordWriter3 item in block.abpz)
            {
                arrayList.Add(item.fyx());
            }
        }
        Hashtable hashtable = ParseProperties(arrayList);
        WriteProperty(stream, hashtable, 384, 0);
        WriteProperty(stream, hashtable, 385, 16777215);
        WriteProperty(stream, hashtable, 386, 65536);
        WriteProperty(stream, hashtable, 387, 16777215);
        WriteProperty(stream, hashtable, 388, 65536);
        WriteProperty(stream, hashtable, 389, 536870912);
        // When 390 was parsed, none of 390, 391 or 392 is written; they appear with zero values
        // only when 390 is absent.
        if (hashtable[390] == null)
        {
            WriteProperty(stream, hashtable, 390, 0);
            WriteProperty(stream, hashtable, 391, 0);
            WriteProperty(stream, hashtable, 392, 0);
        }
        WriteProperty(stream, hashtable, 393, 0);
        WriteProperty(stream, hashtable, 394, 0);
        WriteProperty(stream, hashtable, 395, 0);
        WriteProperty(stream, hashtable, 396, 0);
        WriteProperty(stream, hashtable, 397, 0);
        WriteProperty(stream, hashtable, 398, 0);
        WriteProperty(stream, hashtable, 399, 0);
        WriteProperty(stream, hashtable, 400, 0);
        WriteProperty(stream, hashtable, 401, 0);
        WriteProperty(stream, hashtable, 402, 0);
        WriteProperty(stream, hashtable, 403, 0);
        WriteProperty(stream, hashtable, 404, 0);
        WriteProperty(stream, hashtable, 405, 0);
        WriteProperty(stream, hashtable, 406, 0);
        // 407 is the only id here written with a length prefix, so its value may have any size.
        WriteComplexProperty(stream, hashtable, 407);
        WriteProperty(stream, hashtable, 408, 0);
        WriteProperty(stream, hashtable, 409, 0);
        WriteProperty(stream, hashtable, 410, 0);
        WriteProperty(stream, hashtable, 411, 0);
        WriteProperty(stream, hashtable, 412, 0);
        // 413 is not in the sequence, so a parsed 413 never reaches the output.
        WriteProperty(stream, hashtable, 414, -1);
        WriteProperty(stream, hashtable, 415, -1);
        WriteProperty(stream, hashtable, 416, 536870912);
        WriteProperty(stream, hashtable, 417, 0);
        WriteProperty(stream, hashtable, 418, -1);
        WriteProperty(stream, hashtable, 419, -1);
        WriteProperty(stream, hashtable, 420, 536870912);
        WriteProperty(stream, hashtable, 421, 0);
        WriteProperty(stream, hashtable, 422, -1);
        WriteProperty(stream, hashtable, 423, -1);
        WriteFlagProperties(stream, hashtable);
    }

    /// <summary>
    /// Writes three id and value pairs. The key bytes 187, 1, 0, 0 are the little-endian form of
    /// 443, and the two increments make it 445 and then 446. Each value is four bytes, either 1, 0,
    /// 0, 0 or all zero.
    /// </summary>
    internal static void WriteFlagProperties(MemoryStream stream, Hashtable properties)
    {
        byte[] stored = (byte[])properties[447];
        byte[] trueValue = new byte[4];
        trueValue[0] = 1;
        byte[] falseValue = new byte[4];
        byte[] key = new byte[4];
        key[0] = 187;
        key[1] = 1;
        // Without a stored 447, the output is 443 set, 445 set and 446 clear.
        if (stored == null)
        {
            stream.Write(key, 0, 4);
            stream.Write(trueValue, 0, trueValue.Length);
            key[0] = (byte)(key[0] + 2);
            stream.Write(key, 0, 4);
            stream.Write(trueValue, 0, trueValue.Length);
            key[0]++;
            stream.Write(key, 0, 4);
            stream.Write(falseValue, 0, falseValue.Length);
            return;
        }
        // Bit 16 drives 443, bit 4 drives 445 and bit 2 drives 446. For example, flags of 20 (16 +
        // 4) give set, set, clear, the same as the output with no stored 447.
        int flags = BitConverter.ToInt32(stored, 0);
        stream.Write(key, 0, 4);
        if ((flags & 16) != 0)
        {
            stream.Write(trueValue, 0, trueValue.Length);
        }
        else
        {
            stream.Write(falseValue, 0, falseValue.Length);
        }
        key[0] = (byte)(key[0] + 2);
        stream.Write(key, 0, 4);
        if ((flags & 4) != 0)
        {
            stream.Write(trueValue, 0, trueValue.Length);
        }
        else
        {
            stream.Write(falseValue, 0, falseValue.Length);
        }
        key[0]++;
        stream.Write(key, 0, 4);
        if ((flags & 2) != 0)
        {
            stream.Write(trueValue, 0, trueValue.Length);
        }
        else
        {
            stream.Write(falseValue, 0, falseValue.Length);
        }
    }

    /// <summary>
    /// The stored value is written at its own length with no length prefix. Values that
    /// ParseProperties stores for simple entries are always four bytes, and a missing id falls back
    /// to the four bytes of defaultValue.
    /// </summary>
    internal static void WriteProperty(MemoryStream stream, Hashtable properties, int id, int defaultValue)
    {
        byte[] array = (byte[])properties[id];
        if (array == null)
        {
            array = BitConverter.GetBytes(defaultValue);
        }
        stream.Write(BitConverter.GetBytes(id), 0, 4);
        stream.Write(array, 0, array.Length);
    }

    /// <summary>
    /// A missing id still writes its id, followed by four zero bytes that read as a length of 0.
    /// </summary>
    internal static void WriteComplexProperty(MemoryStream stream, Hashtable properties, int id)
    {
        byte[] array = (byte[])properties[id];
        stream.Write(BitConverter.GetBytes(id), 0, 4);
        if (array == null)
        {
            stream.Write(new byte[4], 0, 4);
        }
        else
        {
            stream.Write(BitConverter.GetBytes(array.Length), 0, 4);
            stream.Write(array, 0, array.Length);
        }
    }

    /// <summary>
    /// The first array opens with an 8-byte header whose first 16 bits, shifted right by four, give
    /// the entry count. The table of 6-byte entries follows, each a 2-byte id and a 4-byte value.
    /// Complex payloads start right after the table, so a header value of 0x33 gives three entries,
    /// a table from 8 to 25, and data from 26. Keys are boxed ints, so callers must look them up
    /// with int values, because a boxed ushort never matches.
    /// </summary>
    internal static Hashtable ParseProperties(ArrayList records)
    {
        Hashtable hashtable = new Hashtable();
        byte[] array = (byte[])records[0];
        int position = 0;
        BitConverter.ToUInt16(array, position + 2);
        int count = BitConverter.ToInt16(array, position) >> 4;
        position += 8;
        int dataOffset = position + count * 6;
        int recordIndex = 0;
        int id = 0;
        int length = 0;
        int index = 0;
        while (index < count)
        {
            id = BitConverter.ToUInt16(array, position);
            length = BitConverter.ToInt32(array, position + 2);
            // Entries with bit 0x8000 clear are simple, and their four value bytes are copied as
            // they are. The 0x3FFF mask strips both top bits from the key.
            if ((id & 0x8000) == 0)
            {
                byte[] value = new byte[4];
                Array.Copy(array, position + 2, value, 0, 4);
                hashtable.Add(id & 0x3FFF, value);
            }
            else if (length != 0)
            {
                byte[] data = new byte[length];
                // ArrayDecoder.bbfb returns two values, which become the position and record index
                // for the next complex payload, so payloads are consumed one after another in
                // table order.
                int[] next = ArrayDecoder.bbfb(data, dataOffset, records, recordIndex);
                dataOffset = next[0];
                recordIndex = next[1];
                // Hashtable.Add throws ArgumentException if the same masked id appears twice.
                hashtable.Add(id & 0x3FFF, data);
            }
            position += 6;
            index++;
        }
        return hashtable;
    }

    internal SheetSerializer2(Workbook2 book, int index, ShapeCollection2 shapeCollection, ByteSink output)
    {
        blockKind = book.tdg();
        shapes = shapeCollection;
        sink = output;
        workbook = book;
        sheetIndex = index;
        // Runs last because Initialize reads shapes, workbook and sheetIndex, which must already
        // be set.
        Initialize();
    }

    private void Initialize()
    {
        // With no shapes, nothing is prepared and the sheet is not even looked up.
        if (shapes.Count == 0)
        {
            return;
        }
        Worksheet2 sheet = workbook.tdj(sheetIndex);
        SheetKind2 kind = sheet.lon();
        // A worksheet prepares every shape, a chart sheet only the first, and any other sheet kind
        // none.
        switch (kind)
        {
            case SheetKind2.Worksheet:
                foreach (WorkbookContext2 shape in shapes)
                {
                    PrepareShape(shape);
                }
                break;
            case SheetKind2.Chart:
                PrepareShape(shapes.amnw(0));
                break;
        }
    }

    /// <summary>
    /// Writes one cell record per entry of the range's value list, with the list position as the
    /// row and seriesIndex as the column. Strings become TextCell records or error-style StringCell
    /// records, doubles become ValueRecord3 records, and any other type writes nothing while the
    /// row still advances. Nothing is written for a null range, an empty list, or when the
    /// orientation, flag and marker check fails.
    /// </summary>
    private static void WriteSeriesValues(WorkbookContext2 owner, CellRange6 range, int seriesIndex, ByteSink output)
    {
        if (range == null)
        {
            return;
        }
        if (range.__ne629fa6598d732768f7c726b() != PrintOrientation.Default && range.__ne629fa6598d732768f7c726b() != PrintOrientation.Custom && range.__n5feceb66ffc86f38d952786c() && !BinaryCodecHelper.CheckMarker(range.__n4b227777d4dd1fc61c6f884f(), -1, -1, owner.rpr()))
        {
            return;
        }
        ArrayList values = range.__n4e07408562bedb8b60ce05c1();
        if (values == null || values.Count == 0)
        {
            return;
        }
        range.__ne629fa6598d732768f7c726b();
        // A single TextCell and a single ValueRecord3 are refilled and written for each value, so
        // each is written out before the next fill.
        TextCell textCell = new TextCell();
        ValueRecord3 valueRecord = new ValueRecord3();
        int stringKey = 8;
        for (int i = 0; i < values.Count; i++)
        {
            if (values[i] is string)
            {
                // Strings that CodeConverter.IsValidName rejects are written as plain text, and
                // only accepted strings go on to the error-code lookup.
                if (!CodeConverter.IsValidName((string)values[i]))
                {
                    textCell.avgv((ushort)i, (ushort)seriesIndex, 0, (string)values[i]);
                    textCell.__n5feceb66ffc86f38d952786c(output);
                    continue;
                }
                StringCell errorCell = new StringCell();
                byte code = 0;
                string text = (string)values[i];
                int value;
                if (text != null)
                {
                    // The shared table is built on first use and reused by every later call.
                    if (LookupTables.bcnb == null)
                    {
                        LookupTables.bcnb = new Dictionary<string, int>(7)
                        {
                            {
                                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                                0
                            },
                            {
                                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                                1
                            },
                            {
                                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                                2
                            },
                            {
                                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                                3
                            },
                            {
                                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                                4
                            },
                            {
                                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                                5
                            },
                            {
                                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                                6
                            }
                        };
                    }
                    // The seven table positions map to codes 42, 7, 29, 0, 36, 23 and 15. A string
                    // not found in the table keeps code 0, which is the same code as position 3.
                    if (LookupTables.bcnb.TryGetValue(text, out value))
                    {
                        switch (value)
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
                // The column is narrowed to a byte here, unlike the ushort used for the other two
                // cell kinds.
                errorCell.alhe((ushort)i, (byte)seriesIndex, 0, code, false);
                errorCell.__n5feceb66ffc86f38d952786c(output);
            }
            else if (values[i] is double)
            {
                valueRecord.WriteValue((ushort)i, (ushort)seriesIndex, 0, (double)values[i]);
                valueRecord.__n5feceb66ffc86f38d952786c(output);
            }
        }
    }

    /// <summary>
    /// context is set first because every private writer reads it. The body is written before the
    /// series data so that fieldEntries is filled by the time the series writers read it. The end
    /// record is written before roz(false) is called.
    /// </summary>
    internal void Write(WorkbookContext2 owner)
    {
        context = owner;
        WriteBeginning();
        BookViewRecord bookView = new BookViewRecord();
        bookView.anca(10);
        bookView.__n5feceb66ffc86f38d952786c(sink);
        owner.rpf(sink);
        DirectionPacket direction = new DirectionPacket(owner.rpw());
        direction.__n5feceb66ffc86f38d952786c(sink);
        // Two fixed six-byte arrays go to the sink as they are, after the direction packet and
        // before any stored chart data.
        sink.abrc(new byte[6]
        {
            18, 0, 2, 0, 0, 0
        });
        sink.abrc(new byte[6]
        {
            1,
            16,
            2,
            0,
            0,
            0
        });
        if (workbook.tdj(sheetIndex).lon() == SheetKind2.Chart)
        {
            // An ArrayList is taken to hold byte arrays and each one is copied as it is; a single
            // byte array is wrapped as an ImagePacket; any other type is ignored.
            object data = workbook.tdj(sheetIndex).lrk();
            if (data != null)
            {
                if (data is ArrayList)
                {
                    foreach (byte[] record in (ArrayList)data)
                    {
                        sink.abrc(record);
                    }
                }
                else if (data is byte[])
                {
                    ImagePacket image = new ImagePacket();
                    image.LoadImage((byte[])data);
                    image.__n5feceb66ffc86f38d952786c(sink);
                }
            }
        }
        if (owner.rru() != null && owner.rru().Count != 0)
        {
            // One RangeRecord is reused and rewritten for each entry.
            RangeRecord rangeRecord = new RangeRecord();
            foreach (CellEntry entry in owner.rru())
            {
                rangeRecord.WriteBounds(entry);
                rangeRecord.__n5feceb66ffc86f38d952786c(sink);
            }
        }
        if (owner.rpc() != null && owner.rpc() != "")
        {
            NamePacket namePacket = new NamePacket();
            string name = owner.rpc();
            // A name with no '[' anywhere gets a "[0]" prefix, so "Sales" becomes "[0]Sales" while
            // "[2]Sales" is left unchanged. The InitPacket is written only when a name was
            // written.
            if (name.IndexOf('[') == -1)
            {
                name = "[0]" + name;
            }
            namePacket.WriteUnicodeString(name);
            namePacket.__n5feceb66ffc86f38d952786c(sink);
            InitPacket initPacket = new InitPacket();
            initPacket.ResetFlags(owner.rpb());
            initPacket.__n5feceb66ffc86f38d952786c(sink);
        }
        if (owner.rpv() != null && owner.rpv().Count != 0)
        {
            // The writer is built only when rpv() has items, but it is given rpu() as its source.
            RecordWriter2 writer = new RecordWriter2(workbook, workbook.tdj(sheetIndex), owner.rpu(), sink);
            writer.WriteItems();
        }
        WriteChartBody();
        WriteSeriesData();
        WriteWindowSettings();
        if (workbook.tdj(sheetIndex).lon() == SheetKind2.Chart)
        {
            string filter = workbook.tdj(sheetIndex).lrh();
            if (filter != null && filter != "")
            {
                FilterRecord filterRecord = new FilterRecord();
                filterRecord.apqd(filter);
                filterRecord.__n5feceb66ffc86f38d952786c(sink);
            }
            // On chart sheets the auto filter record is skipped when lnp.hai() is true or when the
            // mode equals 64.
            if (!workbook.tdj(sheetIndex).lnp.hai())
            {
                int mode = workbook.tdj(sheetIndex).lrf();
                if (mode != 64)
                {
                    AutoFilterRecord2 autoFilter = new AutoFilterRecord2(mode, workbook.tdj(sheetIndex).lnp);
                    autoFilter.__n5feceb66ffc86f38d952786c(sink);
                }
            }
        }
        // context and owner refer to the same object here, so the roz() records copied are those
        // of the context that was checked.
        if (context.rpa() != null)
        {
            foreach (byte[] record in owner.roz())
            {
                sink.abrc(record);
            }
        }
        WriteEnd();
        context.roz(false);
    }

    /// <summary>
    /// Only the first context in the chart sheet's lpe() collection writes these settings, so a
    /// sheet with several contexts emits them once.
    /// </summary>
    private void WriteWindowSettings()
    {
        if (workbook.tdj(sheetIndex).lon() != SheetKind2.Chart)
        {
            return;
        }
        if (!object.ReferenceEquals(context, workbook.tdj(sheetIndex).lpe().amnw(0)))
        {
            return;
        }
        sink.abrb(574);
        sink.abrb(10);
        // The sheet whose index equals the workbook's tdu() gets 1538 in place of 2.
        if (sheetIndex == workbook.tdu())
        {
            sink.abrb(1538);
        }
        else
        {
            sink.abrb(2);
        }
        sink.abrc(0);
        sink.abrc(0);
        WriteSheetProperties();
    }

    /// <summary>
    /// First writes the aukh() range of each rpz() entry, using the entry's position as the column.
    /// It then writes fieldEntries positions past rpz().Count that have arfa == 2 and a visible
    /// series. For example, with 3 rpz entries and 5 field entries, only positions 3 and 4 are
    /// checked. arfb picks the category reference over the value reference.
    /// </summary>
    private void WriteVisibleSeries()
    {
        for (int i = 0; i < context.rpz().Count; i++)
        {
            CellRange6 range = context.rpz().aksv(i).aukh();
            WriteSeriesValues(context, range, i, sink);
        }
        if (fieldEntries == null || fieldEntries.Count <= context.rpz().Count)
        {
            return;
        }
        for (int index = context.rpz().Count; index < fieldEntries.Count; index++)
        {
            CellFormat4 entry = (CellFormat4)fieldEntries[index];
            if (entry.arfa != 2)
            {
                continue;
            }
            ChartSeries3 series = (ChartSeries3)entry.arez;
            if (!series.Visible())
            {
                continue;
            }
            if (entry.arfb)
            {
                WriteSeriesValues(context, series.CategoryReference(), index, sink);
            }
            else
            {
                WriteSeriesValues(context, series.ValueReference(), index, sink);
            }
        }
    }

    /// <summary>
    /// Mirrors WriteVisibleSeries but reads aukj() and keeps only series that are not visible, so
    /// each extra field entry is written by exactly one of the two passes.
    /// </summary>
    private void WriteHiddenSeries()
    {
        for (int i = 0; i < context.rpz().Count; i++)
        {
            CellRange6 range = context.rpz().aksv(i).aukj();
            WriteSeriesValues(context, range, i, sink);
        }
        if (fieldEntries == null || fieldEntries.Count <= context.rpz().Count)
        {
            return;
        }
        for (int index = context.rpz().Count; index < fieldEntries.Count; index++)
        {
            CellFormat4 entry = (CellFormat4)fieldEntries[index];
            if (entry.arfa != 2)
            {
                continue;
            }
            ChartSeries3 series = (ChartSeries3)entry.arez;
            if (series.Visible())
            {
                continue;
            }
            if (entry.arfb)
            {
                WriteSeriesValues(context, series.CategoryReference(), index, sink);
            }
            else
            {
                WriteSeriesValues(context, series.ValueReference(), index, sink);
            }
        }
    }

    /// <summary>
    /// Writes only the aukm() range of each rpz() entry, and only when rpx() is a kind that
    /// ShapeCollection2.IsHiddenKind accepts; field entries past rpz() are never used here.
    /// </summary>
    internal void WriteExtraSeries()
    {
        if (ShapeCollection2.IsHiddenKind(context.rpx()))
        {
            for (int i = 0; i < context.rpz().Count; i++)
            {
                CellRange6 range = context.rpz().aksv(i).aukm();
                WriteSeriesValues(context, range, i, sink);
            }
        }
    }

    /// <summary>
    /// Each group is preceded by its DimensionRecord (2 for the hidden series, 1 for the visible, 3
    /// for the extra), and the record is written even when its group writes no cells.
    /// </summary>
    private void WriteSeriesData()
    {
        new DimensionRecord(2).__n5feceb66ffc86f38d952786c(sink);
        WriteHiddenSeries();
        new DimensionRecord(1).__n5feceb66ffc86f38d952786c(sink);
        WriteVisibleSeries();
        new DimensionRecord(3).__n5feceb66ffc86f38d952786c(sink);
        WriteExtraSeries();
    }

    private void WriteBeginning()
    {
        // The begin record always uses SheetKind2.Chart, whatever the kind of the sheet itself.
        new BofRecord(SheetKind2.Chart, workbook.tdg()).__n5feceb66ffc86f38d952786c(sink);
    }

    private void WriteEnd()
    {
        new EndOfSheetRecord().__n5feceb66ffc86f38d952786c(sink);
    }

    /// <summary>
    /// Everything after the 4147 below is closed by the 4148 at the end of this method.
    /// fieldEntries is collected before the axis groups and the block are written, and
    /// WriteChartBody's ContentWriter writes the document after them.
    /// </summary>
    private void WriteChartBody()
    {
        ViewRecord2 view = new ViewRecord2(workbook, sheetIndex, context, this, sink);
        view.arim();
        WriteDrawing();
        sink.abrc(4147);
        ParametersPacket parameters = new ParametersPacket();
        parameters.WriteParameters(13, 0, 0, 0);
        parameters.__n5feceb66ffc86f38d952786c(sink);
        inBlock = true;
        if (context.rms != null)
        {
            for (int i = 0; i < context.rms.Count; i++)
            {
                // Stored context records in rms are copied to the sink as they are, right after
                // inBlock is set.
                byte[] array = (byte[])context.rms[i];
                sink.abrc(array);
            }
        }
        view.arig(context.rqf(), context.rqg());
        WriteSheetProperties();
        WriteScale();
        // The frame is written when rky().argv() is true, when rla() alignment is not Automatic,
        // or when rqn() is false. Before the frame is written, rla().orp is given !rqn(), which
        // changes the context's own attributes.
        if (context.rqd().rky().argv() || context.rqd().rla().ors() != CellAlignment2.Automatic || !context.rqn())
        {
            context.rqd().rla().orp(!context.rqn());
            WriteFrame((BlockContext)context.rqd(), true);
        }
        ContentWriter contentWriter = new ContentWriter(sink, workbook, sheetIndex, context);
        fieldEntries = contentWriter.CollectFieldEntries();
        WriteAxisGroup(2);
        WriteAxisGroup(3);
        view.arif();
        WriteBlock();
        if (context.rqq())
        {
            WriteDefaultText();
        }
        contentWriter.WriteDocument(context);
        ExtendedAnchor anchor = context.rqc();
        bool hasOwnLayout = (context.rpj() & 16) != 0;
        // The anchor bytes are changed in place: byte 12 becomes 0 when bit 8 of rpj() is set and
        // 1 otherwise. This happens only when abbj exists and bit 16 is clear.
        if (anchor.abbj != null && !hasOwnLayout)
        {
            bool isAutoLayout = (context.rpj() & 8) != 0;
            if (isAutoLayout)
            {
                anchor.abbj[12] = 0;
            }
            else
            {
                anchor.abbj[12] = 1;
            }
            EmptyPacket packet = new EmptyPacket();
            packet.fyz(anchor.abbj);
            packet.__n5feceb66ffc86f38d952786c(sink);
        }
        if (inBlock)
        {
            AreaRecord area = new AreaRecord();
            area.SetBounds(13, 0, 0, 0);
            area.__n5feceb66ffc86f38d952786c(sink);
            inBlock = false;
        }
        sink.abrc(4148);
    }

    /// <summary>
    /// Nothing is written when there is neither a font nor an index. A font, when given, replaces
    /// the index with its xqm(). Without values a single ValuePacket is written. With values, a
    /// non-negative result from RangeReader.mzt is written in place of the index; a result of -1
    /// writes the index followed by the RangeReader itself.
    /// </summary>
    private void WriteFontIndex(FontInfo4 font, int index, int length, ArrayList values)
    {
        if (font == null && index == -1)
        {
            return;
        }
        if (font != null)
        {
            index = font.xqm();
        }
        if (values == null)
        {
            new ValuePacket(index).__n5feceb66ffc86f38d952786c(sink);
            return;
        }
        RangeReader rangeReader = new RangeReader();
        int found = rangeReader.mzt(length, index, values);
        if (found != -1)
        {
            new ValuePacket(found).__n5feceb66ffc86f38d952786c(sink);
        }
        else
        {
            new ValuePacket(index).__n5feceb66ffc86f38d952786c(sink);
            rangeReader.__n5feceb66ffc86f38d952786c(sink);
        }
    }

    /// <summary>
    /// The opening 4147 and closing 4148 markers balance: three of each without the frame branch
    /// and four of each with it, counting the two closes at the end.
    /// </summary>
    private void WriteDefaultText()
    {
        BorderStyle4 style = context.rql();
        OptionsRecord2 options = new OptionsRecord2();
        if (style != null)
        {
            options.ApplyOptions(style);
        }
        options.__n5feceb66ffc86f38d952786c(sink);
        sink.abrc(4147);
        PrintSettings printSettings = new PrintSettings(blockKind);
        printSettings.algu();
        printSettings.__n5feceb66ffc86f38d952786c(sink);
        sink.abrc(4147);
        FontInfo4 font = null;
        if (context.rqm() != null)
        {
            font = context.rqm().xxc();
        }
        CellWriter2 cellWriter = new CellWriter2(blockKind);
        cellWriter.anbt(font);
        if (context.rqm() != null)
        {
            cellWriter.anbt(context.rqm().xxg());
        }
        cellWriter.__n5feceb66ffc86f38d952786c(sink);
        sink.abrc(4147);
        // style.xxd() is read even when style is null, and a null font with a non-negative index
        // still writes a ValuePacket.
        WriteFontIndex(font, style.xxd(), 0, null);
        EndRecord endRecord = new EndRecord();
        endRecord.alhl();
        endRecord.__n5feceb66ffc86f38d952786c(sink);
        sink.abrc(4148);
        // The nested frame is written only when style and its xxn() exist and xxn().argw() is
        // false.
        if (style != null && style.xxn() != null && !style.xxn().argw())
        {
            new BlockMarker(3).__n5feceb66ffc86f38d952786c(sink);
            sink.abrc(4147);
            SpritePacket sprite = new SpritePacket(workbook.tdg(), workbook.tdh());
            sprite.WriteFrame(style.xxi(), false);
            sprite.__n5feceb66ffc86f38d952786c(sink);
            new FillPatternRecord(workbook.tdg(), workbook.tdh()).__n5feceb66ffc86f38d952786c(sink);
            sink.abrc(4148);
        }
        sink.abrc(4148);
        sink.abrc(4148);
    }

    /// <summary>
    /// With no block nothing is written. Both branches write the same layout and end records; a
    /// non-empty adyd() text also passes its length and adyb() values to WriteFontIndex, then adds
    /// a StringRecord5 holding the text.
    /// </summary>
    private void WriteBlock()
    {
        CellInfo3 block = context.rqb();
        if (block == null)
        {
            return;
        }
        CellWriter2 cellWriter = new CellWriter2(blockKind);
        cellWriter.anbt(block);
        cellWriter.__n5feceb66ffc86f38d952786c(sink);
        sink.abrc(4147);
        if (block.adyd() == null || block.adyd() == "")
        {
            PlotAreaRecord plotArea = new PlotAreaRecord(false);
            plotArea.WriteLayout(block);
            plotArea.__n5feceb66ffc86f38d952786c(sink);
            WriteFontIndex(block.rlc(), block.rld(), 0, null);
            EndRecord endRecord = new EndRecord();
            endRecord.alhk(block.adxq);
            endRecord.__n5feceb66ffc86f38d952786c(sink);
        }
        else
        {
            PlotAreaRecord plotArea = new PlotAreaRecord(false);
            plotArea.WriteLayout(block);
            plotArea.__n5feceb66ffc86f38d952786c(sink);
            WriteFontIndex(block.rlc(), block.rld(), block.adyd().Length, block.adyb());
            EndRecord endRecord = new EndRecord();
            endRecord.alhk(block.adxq);
            endRecord.__n5feceb66ffc86f38d952786c(sink);
            new StringRecord5(blockKind, block.adyd()).__n5feceb66ffc86f38d952786c(sink);
        }
        // The block's frame is written only when adyi() is false and adyl() is true, and it always
        // passes false for isDefault.
        if (!block.adyi() && block.adyl())
        {
            WriteFrame((BlockContext)block, false);
        }
        BlockRecord blockRecord = new BlockRecord();
        blockRecord.aynf(1);
        blockRecord.__n5feceb66ffc86f38d952786c(sink);
        sink.abrc(4148);
    }

    private void WriteDrawing()
    {
        new DrawingRecord(context).__n5feceb66ffc86f38d952786c(sink);
    }

    /// <summary>
    /// Non-chart sheets get three fixed values; chart sheets get a SimplePacket built from the
    /// sheet's lrb().
    /// </summary>
    private void WriteSheetProperties()
    {
        if (workbook.tdj(sheetIndex).lon() != SheetKind2.Chart)
        {
            sink.abrb(160);
            sink.abrb(4);
            sink.abrc(65537);
            return;
        }
        new SimplePacket(workbook.tdj(sheetIndex).lrb()).__n5feceb66ffc86f38d952786c(sink);
    }

    /// <summary>
    /// Bytes 0 to 3 are a fixed header, and bytes 4 to 7 and 8 to 11 hold rry() and rrz() as a
    /// 16-bit fraction followed by a 16-bit integer part. For example, 1.5 stores 32768 (0.5 ×
    /// 65536) at bytes 4 and 5 and 1 at bytes 6 and 7. A whole number leaves the fraction bytes
    /// zero.
    /// </summary>
    private void WriteScale()
    {
        byte[] array = new byte[12];
        array[0] = 100;
        array[1] = 16;
        array[2] = 8;
        int offset = 4;
        double value = (double)context.rry();
        if (value - (double)(int)value != 0.0)
        {
            Array.Copy(BitConverter.GetBytes((ushort)((value - (double)(int)value) * 65536.0)), 0, array, offset, 2);
        }
        Array.Copy(BitConverter.GetBytes((ushort)value), 0, array, offset + 2, 2);
        offset += 4;
        value = (double)context.rrz();
        if (value - (double)(int)value != 0.0)
        {
            Array.Copy(BitConverter.GetBytes((ushort)((value - (double)(int)value) * 65536.0)), 0, array, offset, 2);
        }
        Array.Copy(BitConverter.GetBytes((ushort)value), 0, array, offset + 2, 2);
        offset += 4;
        sink.abrc(array);
    }

    /// <summary>
    /// Marker type 3 is used only when the frame is not the default one and rlm() is true; every
    /// other case uses type 2.
    /// </summary>
    private void WriteFrame(BlockContext block, bool isDefault)
    {
        BlockMarker marker = null;
        if (!isDefault && block.rlm())
        {
            marker = new BlockMarker(3);
        }
        else
        {
            marker = new BlockMarker(2);
        }
        marker.upr(block);
        marker.__n5feceb66ffc86f38d952786c(sink);
        sink.abrc(4147);
        SpritePacket sprite = new SpritePacket(blockKind, workbook.tdh());
        sprite.WriteFrame(block.rky(), false);
        sprite.__n5feceb66ffc86f38d952786c(sink);
        WriteFill(block.rla());
        sink.abrc(4148);
    }

    /// <summary>
    /// A null attribute list writes no fill at all. An ElementBlock follows the fill record when
    /// orl() is true, built from oru(), or else when the fill uses the palette, built from the
    /// attributes; otherwise only the fill record is written.
    /// </summary>
    private void WriteFill(AttrList attributes)
    {
        if (attributes == null)
        {
            return;
        }
        FillPatternRecord fill = new FillPatternRecord(blockKind, workbook.tdh());
        fill.Style = attributes;
        fill.__n5feceb66ffc86f38d952786c(sink);
        if (attributes.orl())
        {
            ElementBlock block = new ElementBlock();
            block.abqa(attributes.oru());
            block.__n5feceb66ffc86f38d952786c(sink);
        }
        else if (fill.UsesPalette)
        {
            ElementBlock block = new ElementBlock();
            block.abqa(attributes);
            block.__n5feceb66ffc86f38d952786c(sink);
        }
    }

    private void WriteAxisGroup(short groupType)
    {
        WriteRecordType(groupType);
        CellWriter2 cellWriter = new CellWriter2(blockKind);
        cellWriter.anbt((BlockContext)context.rqd());
        cellWriter.__n5feceb66ffc86f38d952786c(sink);
        sink.abrc(4147);
        new PlotAreaRecord(false).__n5feceb66ffc86f38d952786c(sink);
        // When rkm() is false, the font and rld() go through WriteFontIndex as usual. Otherwise
        // group 2 takes rld() and group 3 takes apjw(), but only when there is no font and the
        // value is not -1. Failing that, each falls back to aeee of the first or second rru()
        // entry, or to 0 if there are too few entries. An index of 0 still writes a ValuePacket.
        if (!context.rqd().rkm())
        {
            WriteFontIndex(context.rqd().rlc(), context.rqd().rld(), 0, null);
        }
        else
        {
            int index = 0;
            var current = context.rqd();
            switch (groupType)
            {
                case 2:
                    if (current.rlc() == null && current.rld() != -1)
                    {
                        index = current.rld();
                    }
                    else if (context.rru().Count > 0)
                    {
                        index = ((CellEntry)context.rru()[0]).aeee;
                    }
                    break;
                case 3:
                    if (current.rlc() == null && current.apjw() != -1)
                    {
                        index = current.apjw();
                    }
                    else if (context.rru().Count > 1)
                    {
                        index = ((CellEntry)context.rru()[1]).aeee;
                    }
                    break;
            }
            WriteFontIndex(null, index, 0, null);
        }
        sink.abrb(4177);
        sink.abrb(8);
        sink.abrb(256);
        sink.abrc(0);
        sink.abrb(0);
        sink.abrc(4148);
    }

    /// <summary>
    /// Writes 4132 and 2, then the group type passed by WriteAxisGroup, either 2 or 3.
    /// </summary>
    private void WriteRecordType(short recordType)
    {
        sink.abrb(4132);
        sink.abrb(2);
        sink.abrc(recordType);
    }

    private static void PrepareShape(WorkbookContext2 shape)
    {
    }
}
