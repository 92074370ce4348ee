/*
 * Loads pivot cache data for a DrawingKey from a named memory stream held in the document's record
 * table and fills the key's fields with it. LoadSheetStream takes the stream out of the table and
 * copies its raw records into a list on the key. LoadWorkbookSheet takes its stream out too, then
 * decodes records already held on cache.alal before parsing the stream through ReadCacheStream.
 * ReadCacheStream passes control to ReadCacheFields, ReadSxRecords and ReadDataRows, which all
 * share the reader, recordType, recordLength and recordData fields, so each one continues exactly
 * where the previous reader stopped. Each reader takes a type from the header with baay, then
 * either reads a body with ReadRecordBody or reads the length and skips that many bytes.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetRecordReader
{
    /// <summary>
    /// Type of the record read last. It is shared, so the inner switch in ReadDataRows still sees
    /// the type after ReadRecordBody has run.
    /// </summary>
    private ushort recordType;

    /// <summary>
    /// Length of the last body read by ReadRecordBody, or of the last body skipped. ReadDataRows
    /// compares it with the table's packed row length.
    /// </summary>
    private ushort recordLength;

    /// <summary>
    /// Two-byte scratch buffer passed to every baay call. It is allocated once here and reused for
    /// every type and length value.
    /// </summary>
    private byte[] header;

    /// <summary>
    /// Body of the current record. ReadRecordBody replaces it; ReadReferenceRecords sets it to each
    /// entry of cache.alal, whose first two bytes hold the type.
    /// </summary>
    private byte[] recordData;

    /// <summary>
    /// Key that receives everything parsed. It is set only after the named stream has been found.
    /// </summary>
    private DrawingKey cache;

    /// <summary>
    /// Reader over the current stream. CollectRecords and ReadCacheStream create a new one; the
    /// nested readers reuse it.
    /// </summary>
    private RecordReader reader;

    private Workbook4 workbook;

    private DocumentContext context;

    internal SpreadsheetRecordReader()
    {
        header = new byte[2];
    }

    /// <summary>
    /// Uses the table that model.lpx().vnx returns for RecordTableEnumerator.b("", 7), and the
    /// stream name that NameCodec.astq makes from cacheKey.alad. If either the table or the stream
    /// is absent, it returns with only context changed.
    /// </summary>
    internal void LoadSheetStream(DrawingKey cacheKey, Workbook4 targetWorkbook, DocumentContext documentContext)
    {
        context = documentContext;
        WorksheetModel model = documentContext.agdb;
        RecordTable streams = model.lpx().vnx(RecordTableEnumerator.b("", 7));
        if (streams == null)
        {
            return;
        }
        string streamName = NameCodec.astq(cacheKey.alad);
        MemoryStream stream = streams.vny(streamName);
        if (stream == null)
        {
            return;
        }
        cache = cacheKey;
        // The stream is removed from the table as soon as it is fetched. cache and workbook are
        // assigned only after the lookups succeed.
        streams.Remove(streamName);
        workbook = targetWorkbook;
        CollectRecords(stream);
    }

    /// <summary>
    /// Reads records until one has type 10. Each record body goes into a new list, and that list is
    /// attached to cache.alas before the loop starts.
    /// </summary>
    private void CollectRecords(MemoryStream stream)
    {
        ArrayList records = new ArrayList();
        cache.alas = records;
        reader = new RecordReader(stream);
        while (true)
        {
            recordType = reader.baay(header);
            if (recordType == 10)
            {
                // Steps back two bytes so the type-10 header is left unread in the stream.
                reader.baax(-2);
                return;
            }
            ReadCurrentRecord();
            records.Add(recordData);
        }
    }

    /// <summary>
    /// Hands the reader and the current type to context.agdf, then keeps whatever context.agfm
    /// returns as the record body.
    /// </summary>
    private void ReadCurrentRecord()
    {
        context.agdf(reader, recordType);
        recordData = context.agfm();
    }

    /// <summary>
    /// Does the same lookup as LoadSheetStream, but on the table chosen by key 0. Once the stream
    /// is claimed, the records already on cache.alal are decoded before the stream itself is
    /// parsed.
    /// </summary>
    internal void LoadWorkbookSheet(DrawingKey cacheKey, Workbook4 targetWorkbook, DocumentContext documentContext)
    {
        context = documentContext;
        WorksheetModel model = documentContext.agdb;
        RecordTable streams = model.lpx().vnx(RecordTableEnumerator.b("", 0));
        if (streams == null)
        {
            return;
        }
        string streamName = NameCodec.astq(cacheKey.alad);
        MemoryStream stream = streams.vny(streamName);
        if (stream == null)
        {
            return;
        }
        cache = cacheKey;
        streams.Remove(streamName);
        workbook = targetWorkbook;
        // Must run before ReadCacheStream. It consumes cache.alal and sets akzr, akzs, akzq and
        // alap before any cache record is parsed.
        ReadReferenceRecords();
        ReadCacheStream(stream);
    }

    internal string FormatReference(Workbook3 sourceWorkbook, string reference)
    {
        if (reference == null || reference == "")
        {
            return null;
        }
        StringBuilder builder = new StringBuilder();
        char[] chars = reference.ToCharArray();
        int kind = chars[0];
        if (kind == 0 || kind == 2)
        {
            return reference.Substring(1);
        }
        if (kind != 1)
        {
            return reference;
        }
        int index = 1;
        while (index < chars.Length)
        {
            int code = chars[index];
            switch (code)
            {
                // Code 1 also consumes the character after it. That character is appended unless
                // it is '@', and in both cases the key-14 string follows it.
                case 1:
                    if (chars[index + 1] != '@')
                    {
                        builder.Append(chars[index + 1]);
                        index++;
                        builder.Append(RecordTableEnumerator.b("", 14));
                    }
                    else
                    {
                        index++;
                        builder.Append(RecordTableEnumerator.b("", 14));
                    }
                    break;
                // Code 2 appends the root of aent() as Path.GetPathRoot returns it; on Windows
                // "C:\data\book.xls" gives "C:\". With no aent(), the key-14 string is appended
                // instead.
                case 2:
                    if (sourceWorkbook.aent() == null)
                    {
                        builder.Append(RecordTableEnumerator.b("", 14));
                    }
                    else
                    {
                        builder.Append(Path.GetPathRoot(sourceWorkbook.aent()));
                    }
                    break;
                // Code 3 appends the whole of aent() only while nothing has been built yet.
                // Otherwise, or when aent() is null, it appends the key-14 string.
                case 3:
                    if (sourceWorkbook.aent() == null || builder.Length != 0)
                    {
                        builder.Append(RecordTableEnumerator.b("", 14));
                    }
                    else
                    {
                        builder.Append(sourceWorkbook.aent());
                    }
                    break;
                // Code 4 appends aent() up to and including its last backslash, so
                // "C:\data\book.xls" gives "C:\data\". If there is no backslash, or the backslash
                // is the last character, the whole value is appended.
                case 4:
                    if (sourceWorkbook.aent() == null)
                    {
                        builder.Append(RecordTableEnumerator.b("", 14));
                    }
                    else
                    {
                        int separator = sourceWorkbook.aent().LastIndexOf('\\');
                        if (separator == -1 || separator == sourceWorkbook.aent().Length - 1)
                        {
                            builder.Append(sourceWorkbook.aent());
                        }
                        else
                        {
                            builder.Append(sourceWorkbook.aent().Substring(0, separator + 1));
                        }
                    }
                    break;
                // Code 5 contributes nothing to the result.
                case 5:
                    break;
                // Codes 6, 7 and 8 append the matching DateConverter value when it is not null,
                // and nothing when it is.
                case 6:
                    if (DateConverter.atxx() != null)
                    {
                        builder.Append(DateConverter.atxx());
                    }
                    break;
                case 7:
                    if (DateConverter.atxy() != null)
                    {
                        builder.Append(DateConverter.atxy());
                    }
                    break;
                case 8:
                    if (DateConverter.atxz() != null)
                    {
                        builder.Append(DateConverter.atxz());
                    }
                    break;
                // Any other character is copied as it is. If it is the first character after the
                // marker and aent() is set, aent() is placed in front of it.
                default:
                    if (index == 1 && sourceWorkbook.aent() != null)
                    {
                        builder.Append(sourceWorkbook.aent());
                    }
                    builder.Append(chars[index]);
                    break;
            }
            // Advances past the current character. Code 1 has already advanced once for the
            // character it consumed.
            index++;
        }
        return builder.ToString();
    }

    private string ReadString(byte[] data, int offset)
    {
        int length = BitConverter.ToUInt16(data, offset);
        if (length == 0)
        {
            return null;
        }
        string text;
        if (data[offset + 2] != 0)
        {
            text = Encoding.Unicode.GetString(data, offset + 3, length * 2);
        }
        else
        {
            text = Encoding.ASCII.GetString(data, offset + 3, length);
        }
        if (text[0] == '\u0002')
        {
            return text.Substring(1);
        }
        return text;
    }

    /// <summary>
    /// Walks the raw records on cache.alal; each body carries its type in its first two bytes.
    /// Types 81 and 82 become CellFormula sources, 208 sizes the group arrays, 209 fills a string
    /// group from the records after it, 210 fills an index group, and 2148 passes a payload to
    /// cache.alam. If a sheet or name cannot be found, it stops at once: alal stays set and no
    /// formulas are stored.
    /// </summary>
    private void ReadReferenceRecords()
    {
        if (cache.alal == null)
        {
            return;
        }
        ArrayList formulas = new ArrayList();
        // Count of type-210 records seen so far; each one selects the next slot in akzs.
        int indexGroup = 0;
        // Count of type-209 records seen so far; each one selects the next slot in akzr.
        int stringGroup = 0;
        for (int index = 0; index < cache.alal.Count; index++)
        {
            recordData = (byte[])cache.alal[index];
            recordType = BitConverter.ToUInt16(recordData, 0);
            switch (recordType)
            {
                // Area source. The first and last rows are 16-bit values at 4 and 6, the first and
                // last columns are bytes at 8 and 9, and the sheet name starts at 10; an empty
                // name means the workbook itself. The area gets counts, not ends: rows 2 to 5 and
                // columns 1 to 3 give 4 rows by 3 columns.
                case 81:
                    {
                        string sheetName = ReadString(recordData, 10);
                        Workbook4 sheet;
                        if (sheetName == null || sheetName == "")
                        {
                            sheet = workbook;
                        }
                        else
                        {
                            sheet = workbook.lfl().sru(sheetName);
                        }
                        if (sheet == null)
                        {
                            return;
                        }
                        int firstRow = BitConverter.ToUInt16(recordData, 4);
                        int lastRow = BitConverter.ToUInt16(recordData, 6);
                        int firstColumn = recordData[8];
                        int lastColumn = recordData[9];
                        CellArea area = new CellArea(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, workbook.lfo());
                        string address;
                        // When azzs returns false, the address is the sheet name, the key-8 string
                        // and the area text. When it returns true, the key-8 string is also placed
                        // before the name.
                        if (!AddressValidator.azzs(sheet.lfv()))
                        {
                            address = sheet.lfv() + RecordTableEnumerator.b("", 8) + area.lmq();
                        }
                        else
                        {
                            address = RecordTableEnumerator.b("", 8) + sheet.lfv() + RecordTableEnumerator.b("", 8) + area.lmq();
                        }
                        CellFormula formula = new CellFormula(cache, sheet, address);
                        // ajeq and ajer both start as the same area object.
                        formula.ajeq = area;
                        formula.ajer = area;
                        formulas.Add(formula);
                        break;
                    }
                // Named source. The byte at 4 gives the name's length, and its flagged characters
                // start at 6; the sheet name follows right after them. If the name starts with the
                // key-8 string, its first character is removed.
                case 82:
                    {
                        int offset = 6;
                        string name = ReadFlaggedString(ref offset, recordData[4]);
                        if (name.StartsWith(RecordTableEnumerator.b("", 8)))
                        {
                            name = name.Substring(1);
                        }
                        string sheetName = ReadString(recordData, offset);
                        bool useWorkbook = sheetName == null || sheetName == "";
                        bool globalLookup = false;
                        Workbook4 scope = useWorkbook ? workbook : workbook.lfl().sru(sheetName);
                        if (scope == null)
                        {
                            return;
                        }
                        int scopeIndex = useWorkbook ? -1 : scope.lhw();
                        // The name is looked up first with the scope index, which is -1 when no
                        // sheet name was given. If that fails, qfm is tried without an index. If
                        // both fail, or the reference has no area, the name is stored in
                        // cache.alap and the whole walk stops.
                        CellRef2 reference = workbook.lfl().sre().qfm(name, scopeIndex);
                        if (reference == null)
                        {
                            globalLookup = true;
                            reference = workbook.lfl().sre().qfm(name);
                            if (reference == null)
                            {
                                cache.alap = name;
                                return;
                            }
                        }
                        // Only after the fallback lookup does the scope move to
                        // reference.zjf().lmm(), so the address below uses that sheet's name.
                        if (globalLookup && reference.zjf() != null)
                        {
                            scope = reference.zjf().lmm();
                        }
                        CellArea area = reference.zjd();
                        if (area == null)
                        {
                            cache.alap = name;
                            return;
                        }
                        // With no sheet name, the address stays as the bare name. Otherwise it is
                        // built from the scope sheet and the area, in the same way as for type 81.
                        string address = name;
                        if (!useWorkbook)
                        {
                            if (!AddressValidator.azzs(scope.lfv()))
                            {
                                address = scope.lfv() + RecordTableEnumerator.b("", 8) + area.lmq();
                            }
                            else
                            {
                                address = RecordTableEnumerator.b("", 8) + scope.lfv() + RecordTableEnumerator.b("", 8) + area.lmq();
                            }
                        }
                        CellFormula formula = new CellFormula(cache, scope, address);
                        formula.ajeq = area;
                        formula.ajer = area;
                        formulas.Add(formula);
                        break;
                    }
                // Sizes the group arrays. akzs gets the signed 16-bit count at 4. Bit 0x80 of byte
                // 9, which is the high byte of the count at 8, sets akzt. With akzt set, akzr has
                // one slot; otherwise it takes the count at 8.
                case 208:
                    cache.akzs = new int[BitConverter.ToInt16(recordData, 4)][];
                    cache.akzt = (recordData[9] & 128) != 0;
                    if (cache.akzt)
                    {
                        cache.akzr = new string[1][];
                    }
                    else
                    {
                        cache.akzr = new string[BitConverter.ToInt16(recordData, 8)][];
                    }
                    break;
                // String group. The 16-bit count at 4 says how many of the following records are
                // its items, and they are read here instead of by the outer loop. Item types give:
                // 201 a double's ToString, 202 the key-8 string, 205 the text from byte 7 on, 206
                // a date's ToString, 207 null. Any other type leaves the item null. The group is
                // stored only when akzr has a free slot, but its items are read either way.
                case 209:
                    {
                        string[] values = new string[BitConverter.ToUInt16(recordData, 4)];
                        if (cache.akzr != null && stringGroup < cache.akzr.Length)
                        {
                            cache.akzr[stringGroup] = values;
                        }
                        // Moves index to the first item. After the items, index += count - 1 plus
                        // the loop's own increment land on the next record. For example, a group
                        // at 10 with 3 items reads 11 to 13 and continues at 14.
                        index++;
                        for (int item = 0; item < values.Length; item++)
                        {
                            recordData = (byte[])cache.alal[index + item];
                            recordType = BitConverter.ToUInt16(recordData, 0);
                            switch (recordType)
                            {
                                case 201:
                                    values[item] = BitConverter.ToDouble(recordData, 4).ToString();
                                    break;
                                case 202:
                                    if (recordData[4] != 0)
                                    {
                                        values[item] = RecordTableEnumerator.b("", 8);
                                    }
                                    else
                                    {
                                        values[item] = RecordTableEnumerator.b("", 8);
                                    }
                                    break;
                                case 205:
                                    if (recordData[6] != 0)
                                    {
                                        values[item] = Encoding.Unicode.GetString(recordData, 7, recordData.Length - 7);
                                    }
                                    else
                                    {
                                        values[item] = Encoding.ASCII.GetString(recordData, 7, recordData.Length - 7);
                                    }
                                    break;
                                case 206:
                                    values[item] = ReadDate(recordData, 4).ToString();
                                    break;
                                case 207:
                                    values[item] = null;
                                    break;
                            }
                        }
                        stringGroup++;
                        index += values.Length - 1;
                        break;
                    }
                // Index group. Every 16-bit value after the four-byte prefix is one index, so a
                // 10-byte body gives 3 indexes. It is stored only when akzs has room.
                case 210:
                    {
                        int[] indexes = new int[(recordData.Length - 4) / 2];
                        if (cache.akzs != null && indexGroup < cache.akzs.Length)
                        {
                            cache.akzs[indexGroup] = indexes;
                        }
                        for (int item = 0; item < indexes.Length; item++)
                        {
                            indexes[item] = BitConverter.ToUInt16(recordData, item * 2 + 4);
                        }
                        indexGroup++;
                        break;
                    }
                // Copies the bytes from offset 8 on and passes them to cache.alam.gcx.
                case 2148:
                    {
                        byte[] payload = new byte[recordData.Length - 8];
                        Array.Copy(recordData, 8, payload, 0, payload.Length);
                        cache.alam.gcx(payload);
                        break;
                    }
            }
        }
        // alal is cleared only when the walk finishes without stopping early.
        cache.alal = null;
        if (formulas.Count == 0)
        {
            return;
        }
        // akzq keeps its previous value when no formula was built.
        cache.akzq = new CellFormula[formulas.Count];
        for (int item = 0; item < formulas.Count; item++)
        {
            cache.akzq[item] = (CellFormula)formulas[item];
        }
    }

    /// <summary>
    /// Reads length characters of recordData after one flag byte at offset (non-zero means UTF-16)
    /// and moves offset past them. For length 4, offset moves 9 bytes when wide and 5 when not.
    /// </summary>
    private string ReadFlaggedString(ref int offset, int length)
    {
        string text;
        if (recordData[offset] != 0)
        {
            text = Encoding.Unicode.GetString(recordData, offset + 1, length * 2);
            offset = offset + (length * 2 + 1);
        }
        else
        {
            text = Encoding.ASCII.GetString(recordData, offset + 1, length);
            offset = offset + (length + 1);
        }
        return text;
    }

    /// <summary>
    /// Main loop over the cache stream. Type 198 fills the key's header fields. Type 290 sets alae
    /// and may read cache fields. Type 199 passes control to ReadSxRecords. Type 200 passes control
    /// to ReadDataRows and then returns.
    /// </summary>
    private void ReadCacheStream(MemoryStream stream)
    {
        reader = new RecordReader(stream);
        while (!reader.baaw())
        {
            recordType = reader.baay(header);
            ushort type = recordType;
            if (type == 10)
            {
                // On type 10, the reader moves two bytes and parsing stops without the akzz check
                // at the end.
                reader.baax(2);
                return;
            }
            switch (type)
            {
                // Fixed layout: an int at 0, 16-bit values at 4 to 12, a PivotAxisType byte at 16,
                // and a flag at 20. The flag chooses UTF-16 or ASCII for the text from 21 to the
                // end. cache.alad is overwritten with the value stored in the stream.
                case 198:
                    ReadRecordBody();
                    cache.akzw = BitConverter.ToInt32(recordData, 0);
                    cache.alad = BitConverter.ToUInt16(recordData, 4);
                    cache.akzx = BitConverter.ToUInt16(recordData, 6);
                    cache.alak = BitConverter.ToUInt16(recordData, 8);
                    cache.akzu = BitConverter.ToUInt16(recordData, 10);
                    cache.akzv = BitConverter.ToUInt16(recordData, 12);
                    cache.akzp = (PivotAxisType)recordData[16];
                    if (recordData[20] != 0)
                    {
                        cache.alai = Encoding.Unicode.GetString(recordData, 21, recordData.Length - 21);
                    }
                    else
                    {
                        cache.alai = Encoding.ASCII.GetString(recordData, 21, recordData.Length - 21);
                    }
                    break;
                case 199:
                    // Steps back over the type so ReadSxRecords reads the 199 record itself and
                    // starts a column with it.
                    reader.baax(-2);
                    ReadSxRecords();
                    break;
                case 200:
                    reader.baax(-2);
                    ReadDataRows();
                    // Returns directly, skipping the akzz check below; ReadDataRows has already
                    // set akzz.
                    return;
                case 290:
                    {
                        ReadRecordBody();
                        // The double at 0 is converted together with workbook.lfm().aems().yuf().
                        // For the 16-bit count at 8, only whether it is zero matters, because
                        // ReadCacheFields stops on a record type rather than on a count.
                        cache.alae = DateConverter.atxy(BitConverter.ToDouble(recordData, 0), workbook.lfm().aems().yuf());
                        int fieldCount = BitConverter.ToUInt16(recordData, 8);
                        if (fieldCount != 0)
                        {
                            ReadCacheFields(fieldCount);
                        }
                        break;
                    }
            }
        }
        // Reached when the loop ends without a type-10 record. If akzz is still unset, alaw(false,
        // 1) is called on the key.
        if (cache.akzz == null)
        {
            cache.alaw(false, 1);
        }
    }

    /// <summary>
    /// Reads records until one has type 10, 199 or 200, then steps back so the caller reads that
    /// record. Records build a tree in order: 249 starts a CacheField on cache.alah, 240 adds its
    /// info, 242 adds an IndexGroup to that info, 245 adds values to the latest group, 246 adds a
    /// StyleRecord to the field, 248 adds a ColumnRecord to the latest style, and 259 sets ajej.
    /// Each record needs its parent read before it, because the locals start as null. Other types
    /// have their length read and their body skipped.
    /// </summary>
    private void ReadCacheFields(int fieldCount)
    {
        CacheField field = null;
        StyleRecord style = null;
        CacheFieldInfo info = null;
        IndexGroup group = null;
        while (true)
        {
            recordType = reader.baay(header);
            ushort type = recordType;
            // Types above 200 are matched below. Of the rest, only 10, 199 and 200 end the loop;
            // the others are skipped.
            if (type > 200)
            {
                switch (type)
                {
                    case 240:
                        ReadRecordBody();
                        field.ajek = info = new CacheFieldInfo();
                        info.anhx = recordData[0];
                        info.anhy = recordData[1];
                        info.anhz = BitConverter.ToUInt16(recordData, 2);
                        break;
                    case 242:
                        ReadRecordBody();
                        group = new IndexGroup();
                        info.anib.Add(group);
                        group.jlz = BitConverter.ToUInt16(recordData, 0);
                        group.jma = BitConverter.ToUInt16(recordData, 2);
                        group.jmq(BitConverter.ToUInt16(recordData, 4));
                        break;
                    case 245:
                        ReadRecordBody();
                        if (group.jmb == null)
                        {
                            group.jmb = new ArrayList();
                        }
                        group.jmb.Add((int)BitConverter.ToUInt16(recordData, 0));
                        break;
                    case 246:
                        ReadRecordBody();
                        style = new StyleRecord();
                        if (field.ajei == null)
                        {
                            field.ajei = new CellStyle2();
                        }
                        field.ajei.qay(style);
                        style.apga = BitConverter.ToUInt16(recordData, 0);
                        style.apgb = BitConverter.ToUInt16(recordData, 2);
                        style.apgc = BitConverter.ToUInt16(recordData, 4);
                        break;
                    case 248:
                        {
                            ReadRecordBody();
                            ColumnRecord column = new ColumnRecord();
                            style.apgf().avpg(column);
                            column.aeox = BitConverter.ToUInt16(recordData, 0);
                            column.aeoy = BitConverter.ToUInt16(recordData, 2);
                            column.aeoz = BitConverter.ToUInt16(recordData, 6);
                            break;
                        }
                    case 249:
                        {
                            ReadRecordBody();
                            field = new CacheField(cache);
                            if (cache.alah == null)
                            {
                                cache.alah = new CacheFieldList();
                            }
                            cache.alah.aslc(field);
                            int length = BitConverter.ToUInt16(recordData, 0);
                            field.ajeh = new byte[length];
                            // The 16-bit length at 0 says how many bytes, starting at offset 4,
                            // are copied into ajeh; bytes 2 and 3 are not read.
                            Array.Copy(recordData, 4, field.ajeh, 0, length);
                            break;
                        }
                    case 259:
                        ReadRecordBody();
                        // Only the signed 16-bit value at offset 2 is kept.
                        field.ajej = BitConverter.ToInt16(recordData, 2);
                        break;
                    default:
                        recordLength = reader.baay(header);
                        reader.baax(recordLength);
                        break;
                }
            }
            else if (type == 10 || type == 199 || type == 200)
            {
                reader.baax(-2);
                return;
            }
            else
            {
                recordLength = reader.baay(header);
                reader.baax(recordLength);
            }
        }
    }

    /// <summary>
    /// Reads column definitions and their items until a type-10 record, or until baaw reports true.
    /// A 199 record starts a ColumnDefinition on cache.alab. The item records 201 to 207 after it
    /// become CellEntry values, added to that column through AddItem. Records 216, 246, 249 and 443
    /// fill the column's range, styles, bytes and apgn. A 200 record hands the rows to
    /// ReadDataRows, and the loop continues after it.
    /// </summary>
    internal void ReadSxRecords()
    {
        ColumnDefinition column = null;
        CellEntry entry;
        while (!reader.baaw())
        {
            recordType = reader.baay(header);
            ushort type = recordType;
            switch (type)
            {
                case 10:
                    // Moves the reader two bytes past the type-10 header before returning to
                    // ReadCacheStream.
                    reader.baax(2);
                    return;
                case 199:
                    ReadRecordBody();
                    column = new ColumnDefinition(cache);
                    if (cache.alab == null)
                    {
                        cache.alab = new ArrayList();
                    }
                    cache.alab.Add(column);
                    column.apgi = BitConverter.ToUInt16(recordData, 0);
                    column.apgo = BitConverter.ToUInt16(recordData, 2);
                    column.aphh(BitConverter.ToUInt16(recordData, 4));
                    column.apgr = BitConverter.ToUInt16(recordData, 12);
                    // Byte 16 is the text flag: non-zero decodes bytes from 17 on as UTF-16, zero
                    // decodes them as ASCII.
                    if (recordData[16] != 0)
                    {
                        column.apgh = Encoding.Unicode.GetString(recordData, 17, recordData.Length - 17);
                    }
                    else
                    {
                        column.apgh = Encoding.ASCII.GetString(recordData, 17, recordData.Length - 17);
                    }
                    // When apgy() holds, the column gets an item list and aphc(false) is called.
                    // If aphn() then holds as well, an SxRng is attached with an empty elm list
                    // and elu copied from apgp; elv is also copied from apgo when aphl() holds.
                    if (column.apgy())
                    {
                        column.apgj = new ArrayList();
                        column.aphc(false);
                        if (column.aphn())
                        {
                            SxRng range = new SxRng(column);
                            column.apgq = range;
                            column.apgq.elm = new ArrayList();
                            column.apgq.elu = column.apgp;
                            if (column.aphl())
                            {
                                column.apgq.elv = column.apgo;
                            }
                        }
                    }
                    break;
                case 200:
                    reader.baax(-2);
                    ReadDataRows();
                    break;
                case 201:
                    ReadRecordBody();
                    entry = new CellEntry();
                    entry.lnh = BitConverter.ToDouble(recordData, 0);
                    AddItem(column, entry);
                    break;
                case 202:
                    ReadRecordBody();
                    entry = new CellEntry();
                    entry.lnh = recordData[0] != 0;
                    AddItem(column, entry);
                    break;
                case 203:
                    ReadRecordBody();
                    entry = new CellEntry();
                    // The byte at 0 selects the string stored. Codes not listed leave lnh unset,
                    // and the entry is still added.
                    switch (recordData[0])
                    {
                        case 0:
                            entry.lnh = RecordTableEnumerator.b("", 0);
                            break;
                        case 7:
                            entry.lnh = RecordTableEnumerator.b("", 0);
                            break;
                        case 15:
                            entry.lnh = RecordTableEnumerator.b("", 0);
                            break;
                        case 23:
                            entry.lnh = RecordTableEnumerator.b("", 0);
                            break;
                        case 29:
                            entry.lnh = RecordTableEnumerator.b("", 0);
                            break;
                        case 36:
                            entry.lnh = RecordTableEnumerator.b("", 0);
                            break;
                        case 42:
                            entry.lnh = RecordTableEnumerator.b("", 0);
                            break;
                    }
                    AddItem(column, entry);
                    break;
                case 204:
                    ReadRecordBody();
                    entry = new CellEntry();
                    entry.lnh = BitConverter.ToInt16(recordData, 0);
                    AddItem(column, entry);
                    break;
                // Non-flagged text is widened byte by byte into UTF-16 with a zero high byte, so
                // each byte becomes the character with that code. Byte 0xE9 therefore gives 'é',
                // where ASCII decoding would give '?'.
                case 205:
                    {
                        ReadRecordBody();
                        string text;
                        if (recordData[2] != 0)
                        {
                            text = Encoding.Unicode.GetString(recordData, 3, recordData.Length - 3);
                        }
                        else
                        {
                            int length = recordData.Length - 3;
                            byte[] wide = new byte[length * 2];
                            for (int item = 0; item < length; item++)
                            {
                                wide[item * 2] = recordData[3 + item];
                            }
                            text = Encoding.Unicode.GetString(wide, 0, length * 2);
                        }
                        entry = new CellEntry();
                        entry.lnh = text;
                        AddItem(column, entry);
                        if (!column.aphn())
                        {
                            column.aphc(true);
                        }
                        break;
                    }
                case 206:
                    ReadRecordBody();
                    entry = new CellEntry();
                    entry.lnh = ReadDate(recordData, 0);
                    AddItem(column, entry);
                    break;
                case 207:
                    // No body is read for an empty item. The reader moves two bytes, then a null
                    // entry is added.
                    reader.baax(2);
                    entry = new CellEntry();
                    entry.lnh = null;
                    AddItem(column, entry);
                    break;
                // Only a column with an SxRng reads the body. Bits 0 and 1 of byte 0 are two
                // flags, and bits 2 to 4 are passed to BitEncoder.fwv. The first two bytes are
                // copied into eln. ReadRangeBounds then reads the value records that follow;
                // without an SxRng, the body is skipped.
                case 216:
                    if (column.apgq != null)
                    {
                        ReadRecordBody();
                        column.apgq.elj = (recordData[0] & 1) != 0;
                        column.apgq.elk = (recordData[0] & 2) != 0;
                        column.apgq.ell = BitEncoder.fwv((recordData[0] & 31) >> 2);
                        Array.Copy(recordData, column.apgq.eln, 2);
                        ReadRangeBounds(column);
                    }
                    else
                    {
                        recordLength = reader.baay(header);
                        reader.baax(recordLength);
                    }
                    break;
                case 246:
                    {
                        ReadRecordBody();
                        StyleRecord style = new StyleRecord();
                        // Uses the apgm list that the column's 249 record creates, so a 249 record
                        // must come first.
                        column.apgm.Add(style);
                        style.apga = BitConverter.ToUInt16(recordData, 0);
                        style.apgb = BitConverter.ToUInt16(recordData, 2);
                        style.apgc = BitConverter.ToUInt16(recordData, 4);
                        break;
                    }
                case 249:
                    {
                        // As in ReadCacheFields, the 16-bit length at 0 gives the number of bytes
                        // copied from offset 4. It also replaces apgm with a new list, dropping
                        // any styles read before it.
                        ReadRecordBody();
                        int length = BitConverter.ToUInt16(recordData, 0);
                        column.apgl = new byte[length];
                        Array.Copy(recordData, 4, column.apgl, 0, length);
                        column.apgm = new ArrayList();
                        break;
                    }
                case 443:
                    ReadRecordBody();
                    column.apgn = BitConverter.ToUInt16(recordData, 0);
                    break;
                default:
                    recordLength = reader.baay(header);
                    reader.baax(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Items go to the column's own apgj list when aphn() is false, and otherwise to its SxRng's
    /// elm list. If the chosen list is null, the entry is dropped.
    /// </summary>
    private void AddItem(ColumnDefinition column, CellEntry entry)
    {
        if (!column.aphn())
        {
            if (column.apgj != null)
            {
                column.apgj.Add(entry);
            }
        }
        else if (column.apgq != null && column.apgq.elm != null)
        {
            column.apgq.elm.Add(entry);
        }
    }

    /// <summary>
    /// Reads the value records that follow a 216 record, counting them in position. Doubles fill
    /// elq, els and elt at positions 0 to 2. Dates fill elo and elp at positions 0 and 1. A 16-bit
    /// integer sets elt only at position 2. Later doubles and dates, including a date at position
    /// 2, go to apgj when it exists, and other integers are dropped. For example, doubles 5, 50, 5
    /// and 10 set elq 5, els 50 and elt 5, and put 10 in apgj.
    /// </summary>
    private void ReadRangeBounds(ColumnDefinition column)
    {
        int position = 0;
        while (!reader.baaw())
        {
            recordType = reader.baay(header);
            ushort type = recordType;
            if (type == 201)
            {
                ReadRecordBody();
                CellEntry entry = new CellEntry();
                double number = BitConverter.ToDouble(recordData, 0);
                entry.lnh = number;
                if (position == 0)
                {
                    column.apgq.elq = number;
                }
                else if (position == 1)
                {
                    column.apgq.els = number;
                }
                else if (position == 2)
                {
                    column.apgq.elt = number;
                }
                else if (column.apgj != null)
                {
                    column.apgj.Add(entry);
                }
                position++;
            }
            else if (type == 204)
            {
                ReadRecordBody();
                int value = BitConverter.ToInt16(recordData, 0);
                if (position == 2)
                {
                    column.apgq.elt = value;
                }
                position++;
            }
            else if (type == 206)
            {
                ReadRecordBody();
                CellEntry entry = new CellEntry();
                DateTime date = ReadDate(recordData, 0);
                entry.lnh = date;
                if (position == 0)
                {
                    column.apgq.elo = date;
                }
                else if (position == 1)
                {
                    column.apgq.elp = date;
                }
                else if (column.apgj != null)
                {
                    column.apgj.Add(entry);
                }
                position++;
            }
            else
            {
                // On the first record of another type, the reader steps back two bytes so the
                // caller reads that type again.
                reader.baax(-2);
                return;
            }
        }
    }

    /// <summary>
    /// Creates the DataTable in akzz from akzw and akzu, then reads row records. A 200 record
    /// starts the next row and fills the row's indexed columns from its body. The value records
    /// 201, 202, 205, 206 and 207 that follow fill the non-indexed columns in order. Rows beyond
    /// table.qew's count, and columns beyond a row's length, are read but not stored.
    /// </summary>
    private void ReadDataRows()
    {
        DataTable table = new DataTable(cache, cache.akzw, cache.akzu);
        cache.akzz = table;
        table.qfa();
        int packedLength = table.qfb();
        int columnCount = cache.akzu;
        bool[] indexed = table.qex;
        bool[] wide = table.qey;
        int row = -1;
        int column = 0;
        while (!reader.baaw())
        {
            recordType = reader.baay(header);
            ushort type = recordType;
            if (type == 10)
            {
                reader.baax(2);
                return;
            }
            switch (type)
            {
                case 200:
                    column = 0;
                    row++;
                    ReadRecordBody();
                    if (row < table.qew.Count)
                    {
                        object[] target = (object[])table.qew[row];
                        // When the body length equals qfb(), every indexed column takes one byte.
                        // Otherwise each indexed column takes one byte, or two bytes read as a
                        // 16-bit value when its qey flag is set. For example, with three columns,
                        // columns 0 and 2 indexed, column 2 wide, and body 05 03 01: column 0 gets
                        // 5 and column 2 gets 259.
                        if (recordLength == packedLength)
                        {
                            int position = 0;
                            for (int offset = 0; offset < recordLength; offset++)
                            {
                                while (position < columnCount && !indexed[position])
                                {
                                    position++;
                                }
                                if (position >= target.Length)
                                {
                                    break;
                                }
                                target[position++] = (int)recordData[offset];
                            }
                        }
                        else
                        {
                            int position = 0;
                            int offset = 0;
                            while (offset < recordLength)
                            {
                                if (position < columnCount && !indexed[position])
                                {
                                    position++;
                                    continue;
                                }
                                if (position >= wide.Length || position >= target.Length)
                                {
                                    break;
                                }
                                if (!wide[position])
                                {
                                    target[position++] = (int)recordData[offset];
                                    offset++;
                                }
                                else
                                {
                                    target[position++] = (int)BitConverter.ToUInt16(recordData, offset);
                                    offset += 2;
                                }
                            }
                        }
                    }
                    break;
                case 201:
                case 202:
                case 205:
                case 206:
                case 207:
                    // column first skips the indexed columns, which the 200 record filled, so each
                    // value lands in the next non-indexed column. For example, with only column 1
                    // indexed, three values fill columns 0, 2 and 3.
                    while (column < columnCount && indexed[column])
                    {
                        column++;
                    }
                    ReadRecordBody();
                    if (row < table.qew.Count)
                    {
                        object[] values = (object[])table.qew[row];
                        if (column < values.Length)
                        {
                            switch (recordType)
                            {
                                case 201:
                                    values[column++] = BitConverter.ToDouble(recordData, 0);
                                    break;
                                case 202:
                                    values[column++] = recordData[0] != 0;
                                    break;
                                case 205:
                                    {
                                        string text;
                                        if (recordData[2] != 0)
                                        {
                                            text = Encoding.Unicode.GetString(recordData, 3, recordData.Length - 3);
                                        }
                                        else
                                        {
                                            text = Encoding.ASCII.GetString(recordData, 3, recordData.Length - 3);
                                        }
                                        values[column++] = text;
                                        break;
                                    }
                                case 206:
                                    values[column++] = ReadDate(recordData, 0);
                                    break;
                                case 207:
                                    values[column++] = null;
                                    break;
                            }
                        }
                    }
                    break;
                default:
                    recordLength = reader.baay(header);
                    reader.baax(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the 16-bit body length, then that many bytes into a new recordData. A zero length
    /// reads nothing: recordData keeps the previous body while recordLength becomes 0.
    /// </summary>
    private void ReadRecordBody()
    {
        recordLength = reader.baay(header);
        if (recordLength != 0)
        {
            recordData = new byte[recordLength];
            reader.baax(recordData);
        }
    }

    /// <summary>
    /// Reads the year and month as 16-bit values, then day, hour, minute and second as single
    /// bytes. A day of 0 gives the first of the month at midnight and ignores the time bytes.
    /// Values out of range make the DateTime constructor throw ArgumentOutOfRangeException.
    /// </summary>
    private DateTime ReadDate(byte[] data, int offset)
    {
        int year = BitConverter.ToUInt16(data, offset);
        int month = BitConverter.ToUInt16(data, 2 + offset);
        byte day = data[4 + offset];
        if (day != 0)
        {
            return new DateTime(year, month, data[4 + offset], data[5 + offset], data[6 + offset], data[7 + offset]);
        }
        return new DateTime(year, month, 1);
    }
}
