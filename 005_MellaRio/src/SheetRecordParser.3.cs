/*
 * Loads the binary record streams of a pivot cache into the Workbook4 in cache, reading from a
 * MemoryStream that is taken once from a property bag and removed from it. LoadSheet only collects
 * raw record buffers into cache.alan. LoadSheetAndFinish first decodes records already held in
 * cache.alag into source fields and item tables, then walks the stream: header, field definitions
 * with their items and grouping, formulas, and finally the row records. Every reader shares the
 * cursor, recordType, recordLength and recordData fields. Each record is a two-byte type, then a
 * two-byte length, then the body, and a reader that meets a type it does not own steps the cursor
 * back two bytes so the next reader reads that type again.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordParser
{
    /// <summary>
    /// Last two-byte type read from the cursor; ReadExternalSources also overwrites it with the
    /// type at offset 0 of each stored buffer.
    /// </summary>
    private ushort recordType;
    /// <summary>
    /// Set by ReadRecordBody and SkipRecord; ReadCacheRows compares it with the index-row width to
    /// choose between one-byte and mixed index layouts.
    /// </summary>
    private ushort recordLength;
    /// <summary>
    /// Scratch buffer for every two-byte read through baap, allocated once and reused for types and
    /// lengths.
    /// </summary>
    private byte[] headerBuffer;
    /// <summary>
    /// Body of the current record, shared by every reader; ReadString, ReadDate and
    /// ReadCompactString always read this buffer, whatever array is passed to them.
    /// </summary>
    private byte[] recordData;
    private Workbook4 cache;
    private RecordCursor cursor;
    private WorksheetRecord sheet;
    private BlockReader reader;

    /// <summary>
    /// Only the header buffer is created here; cache, sheet, reader and cursor stay null until one
    /// of the Load methods succeeds.
    /// </summary>
    internal SheetRecordParser()
    {
        headerBuffer = new byte[2];
    }

    internal void LoadSheet(Workbook4 userCtx, WorksheetRecord book, BlockReader aConvertInfo)
    {
        // The property bag and the record decoder both come from aConvertInfo, and reader is
        // stored before the lookups so ReadRecordData can use it later.
        reader = aConvertInfo;
        IPropertyBag ctxt = aConvertInfo.agcy;
        IPropertyProbe refed = ctxt.lpv().vnu(RecordTableEnumerator.b("", 5));
        if (refed == null)
            return;
        string id = NumberFormatter3.astl(userCtx.akzy);
        MemoryStream ds = refed.vnv(id);
        if (ds == null)
            return;
        // cache and sheet are assigned only after both lookups succeed, so a missing probe or
        // stream returns with no state changed; removing the id means a second call for the same
        // cache finds no stream.
        cache = userCtx;
        refed.Remove(id);
        sheet = book;
        ReadRawRecords(ds);
    }

    private void ReadRawRecords(MemoryStream stream)
    {
        // The list is attached to cache.alan before reading, so it holds every buffer read so far
        // even if the loop stops early.
        ArrayList tables = new ArrayList();
        cache.alan = tables;
        cursor = new RecordCursor(stream);
        while (true)
        {
            recordType = cursor.baap(headerBuffer);
            ushort tableId = recordType;
            // Type 10 ends the block; the cursor is moved back over the two type bytes so whoever
            // reads the stream next still sees the terminator.
            if (tableId == 10)
            {
                cursor.baao(-2);
                return;
            }
            // Decoding of the length and body is left to reader.agdc, and agfj hands back the
            // resulting buffer; each list entry is one record.
            ReadRecordData();
            tables.Add(recordData);
        }
    }

    private void ReadRecordData()
    {
        reader.agdc(cursor, recordType);
        recordData = reader.agfj();
    }

    /// <summary>
    /// Same lookup as LoadSheet with a different property key, but here the stored records in
    /// cache.alag are decoded first and the stream is then parsed fully into the cache.
    /// </summary>
    internal void LoadSheetAndFinish(Workbook4 userCtx, WorksheetRecord book, BlockReader aConvertInfo)
    {
        reader = aConvertInfo;
        IPropertyBag ctxt = aConvertInfo.agcy;
        IPropertyProbe refed = ctxt.lpv().vnu(RecordTableEnumerator.b("", 18));
        if (refed == null)
            return;
        string id = NumberFormatter3.astl(userCtx.akzy);
        MemoryStream ds = refed.vnv(id);
        if (ds == null)
            return;
        cache = userCtx;
        refed.Remove(id);
        sheet = book;
        ReadExternalSources();
        ReadCacheStream(ds);
    }

    /// <summary>
    /// Expands an encoded link path whose first character is a control code. Codes 0 and 2 drop
    /// that character, code 1 decodes the rest, and any other first character returns the path as
    /// it is. Under code 1, codes 1 to 8 splice in parts of context.aenq() or DateConverter3
    /// values, and other characters are copied. Example: "\x01\x04book.xls" with aenq() =
    /// "C:\dir\a.xls" gives "C:\dir\" from code 4 and then copies "book.xls", for
    /// "C:\dir\book.xls". Null and empty input give null.
    /// </summary>
    internal string ResolveSheetPath(WorkbookContext context, string path)
    {
        if (path == null)
            return null;
        if (path == "")
            return null;
        StringBuilder newLink = new StringBuilder();
        char[] chars = path.ToCharArray();
        int kind = chars[0];
        switch (kind)
        {
            case 0:
            case 2:
                return path.Substring(1);
            case 1:
                break;
            default:
                return path;
        }
        for (int i = 1; i < chars.Length; i++)
        {
            int curChar = chars[i];
            switch (curChar)
            {
                // Code 1 always consumes the next character as well: '@' becomes only the
                // separator string, and any other character is emitted followed by that separator.
                case 1:
                    if (chars[i + 1] == '@')
                    {
                        i++;
                        newLink.Append(RecordTableEnumerator.b("", 15));
                    }
                    else
                    {
                        newLink.Append(chars[i + 1]);
                        i++;
                        newLink.Append(RecordTableEnumerator.b("", 15));
                    }
                    break;
                case 2:
                    // Code 2 gives the root of the context path, or the separator string when no
                    // context path exists.
                    if (context.aenq() == null)
                        newLink.Append(RecordTableEnumerator.b("", 15));
                    else
                        newLink.Append(Path.GetPathRoot(context.aenq()));
                    break;
                case 3:
                    // Code 3 gives the whole context path only when nothing has been emitted yet;
                    // otherwise it gives the separator string.
                    if (context.aenq() != null && newLink.Length == 0)
                        newLink.Append(context.aenq());
                    else
                        newLink.Append(RecordTableEnumerator.b("", 15));
                    break;
                case 4:
                    if (context.aenq() == null)
                    {
                        newLink.Append(RecordTableEnumerator.b("", 15));
                    }
                    else
                    {
                        // Code 4 keeps the directory part of the context path, up to and including
                        // its last backslash; a path without a backslash, or one ending in one, is
                        // used whole.
                        int lastSlash = context.aenq().LastIndexOf('\\');
                        if (lastSlash == -1 || lastSlash == context.aenq().Length - 1)
                            newLink.Append(context.aenq());
                        else
                            newLink.Append(context.aenq().Substring(0, lastSlash + 1));
                    }
                    break;
                case 5:
                    break;
                case 6:
                    if (DateConverter3.atxs() != null)
                        newLink.Append(DateConverter3.atxs());
                    break;
                case 7:
                    if (DateConverter3.atxt() != null)
                        newLink.Append(DateConverter3.atxt());
                    break;
                case 8:
                    if (DateConverter3.atxu() != null)
                        newLink.Append(DateConverter3.atxu());
                    break;
                default:
                    // A plain character in the first decoded position is prefixed with the context
                    // path, so a bare relative name becomes relative to it; later plain characters
                    // are copied as they are.
                    if (i == 1 && context.aenq() != null)
                        newLink.Append(context.aenq());
                    newLink.Append(chars[i]);
                    break;
            }
        }
        return newLink.ToString();
    }

    /// <summary>
    /// Reads a length-prefixed string from recordData: a UInt16 character count at _pos, a flag
    /// byte at _pos + 2 (non-zero means UTF-16, two bytes per character), and then the characters
    /// from _pos + 3. Example: 03 00 00 'a' 'b' 'c' gives "abc". A count of 0 returns null, and one
    /// leading '\x02' character is removed from the result.
    /// </summary>
    private string ReadString(byte[] ds, int _pos)
    {
        int byteLen = BitConverter.ToUInt16(recordData, _pos);
        string result = null;
        if (byteLen == 0)
            return null;
        if (recordData[_pos + 2] != 0)
            result = Encoding.Unicode.GetString(recordData, _pos + 3, byteLen * 2);
        else
            result = Encoding.ASCII.GetString(recordData, _pos + 3, byteLen);
        if (result[0] != '\x02')
            return result;
        return result.Substring(1);
    }

    /// <summary>
    /// Decodes the stored buffers in cache.alag. Each buffer starts with its type at offset 0 and
    /// its body fields from offset 4. Range (81) and named (82) sources become CacheField2 entries
    /// in cache.akzl, while 208, 209 and 210 fill the name and index tables cache.akzm and
    /// cache.akzn. 209 must follow a 208, because it writes into the arrays that 208 allocates.
    /// </summary>
    private void ReadExternalSources()
    {
        if (cache.alag == null)
            return;
        ArrayList fields = new ArrayList();
        int groupIndex = 0;
        int nameIndex = 0;
        int recordIndex = 0;
        while (recordIndex < cache.alag.Count)
        {
            recordData = (byte[])cache.alag[recordIndex];
            recordType = BitConverter.ToUInt16(recordData, 0);
            ushort type = recordType;
            switch (type)
            {
                case 81:
                    // A source that cannot be resolved stops the whole pass: cache.alag is not
                    // cleared and cache.akzl is not assigned.
                    if (!ReadRangeSource(fields))
                        return;
                    break;
                case 82:
                    if (!ReadNamedSource(fields))
                        return;
                    break;
                case 208:
                    // The flag bit 0x80 of byte 9 means a single shared name list, so akzm gets
                    // one slot instead of the count stored at offset 8.
                    cache.akzn = new int[BitConverter.ToInt16(recordData, 4)][];
                    cache.akzo = (recordData[9] & 128) != 0;
                    if (cache.akzo)
                        cache.akzm = new string[1][];
                    else
                        cache.akzm = new string[BitConverter.ToInt16(recordData, 8)][];
                    break;
                case 209:
                    // The count at offset 4 says how many of the following stored records are this
                    // list's values. Example: a 209 at index 5 with 3 values reads indices 6, 7
                    // and 8; then recordIndex goes 6 → 8 → 9 through the += and the loop's own ++,
                    // and lands on the next unread record.
                    string[] values = new string[BitConverter.ToUInt16(recordData, 4)];
                    cache.akzm[nameIndex] = values;
                    recordIndex++;
                    for (int valueIndex = 0; valueIndex < values.Length; valueIndex++)
                    {
                        recordData = (byte[])cache.alag[recordIndex + valueIndex];
                        recordType = BitConverter.ToUInt16(recordData, 0);
                        switch (recordType)
                        {
                            case 201:
                                // double.ToString uses the current culture, so the text form of
                                // numeric names depends on the thread's culture.
                                values[valueIndex] = BitConverter.ToDouble(recordData, 4).ToString();
                                break;
                            case 202:
                                if (recordData[4] != 0)
                                    values[valueIndex] = RecordTableEnumerator.b("", 8);
                                else
                                    values[valueIndex] = RecordTableEnumerator.b("", 8);
                                break;
                            case 205:
                                // A string value here has its flag byte at offset 6 and its
                                // characters filling the rest of the buffer from offset 7.
                                if (recordData[6] != 0)
                                    values[valueIndex] = Encoding.Unicode.GetString(recordData, 7, recordData.Length - 7);
                                else
                                    values[valueIndex] = Encoding.ASCII.GetString(recordData, 7, recordData.Length - 7);
                                break;
                            case 206:
                                values[valueIndex] = ReadDate(recordData, 4).ToString();
                                break;
                            case 207:
                                values[valueIndex] = null;
                                break;
                        }
                    }
                    nameIndex++;
                    recordIndex += values.Length - 1;
                    break;
                case 210:
                    // The body after offset 4 is read as UInt16 indexes, so a 12-byte buffer gives
                    // (12 - 4) / 2 = 4 entries; each 210 fills the next akzn slot.
                    int[] indexes = new int[(recordData.Length - 4) / 2];
                    cache.akzn[groupIndex] = indexes;
                    for (int index = 0; index < indexes.Length; index++)
                        indexes[index] = BitConverter.ToUInt16(recordData, index * 2 + 4);
                    groupIndex++;
                    break;
                case 2148:
                    // Everything after the first 8 bytes is passed on to cache.alah.gcs unchanged.
                    byte[] extra = new byte[recordData.Length - 8];
                    Array.Copy(recordData, 8, extra, 0, extra.Length);
                    cache.alah.gcs(extra);
                    break;
            }
            recordIndex++;
        }
        // Cleared only after a full pass with no failed sources, so the stored records are not
        // decoded twice.
        cache.alag = null;
        if (fields.Count == 0)
            return;
        cache.akzl = new CacheField2[fields.Count];
        for (int index = 0; index < fields.Count; index++)
            cache.akzl[index] = (CacheField2)fields[index];
    }

    /// <summary>
    /// Builds a source field from a range record: rows are UInt16 at offsets 4 and 6, columns are
    /// single bytes at 8 and 9, and the sheet name string is at 10. An empty name means the current
    /// sheet. Example: rows 0 to 9 and columns 1 to 3 give a CellRange5 starting at (0, 1), 10 rows
    /// by 3 columns. Returns false only when a named sheet cannot be found.
    /// </summary>
    private bool ReadRangeSource(ArrayList fields)
    {
        string sheetName = ReadString(recordData, 10);
        WorksheetRecord source;
        if (sheetName == null || sheetName == "")
            source = sheet;
        else
            source = sheet.GetRows().sro(sheetName);
        if (source == null)
            return false;
        int firstRow = BitConverter.ToUInt16(recordData, 4);
        int lastRow = BitConverter.ToUInt16(recordData, 6);
        int firstColumn = recordData[8];
        int lastColumn = recordData[9];
        CellRange5 range = new CellRange5(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, sheet.GetCellTable());
        string address;
        // The address text is the sheet name, wrapped when NeedsQuoting requires it, joined to the
        // range's own address text.
        if (SpreadsheetMetrics.NeedsQuoting(source.GetSheetName()))
            address = RecordTableEnumerator.b("", 8) + source.GetSheetName() + RecordTableEnumerator.b("", 8) + range.AddressText();
        else
            address = source.GetSheetName() + RecordTableEnumerator.b("", 8) + range.AddressText();
        CacheField2 field = new CacheField2(cache, source, address);
        // Both range properties get the same CellRange5 instance.
        field.ajel = range;
        field.ajem = range;
        fields.Add(field);
        return true;
    }

    /// <summary>
    /// Builds a source field from a defined name. The name length byte is at offset 4 and the
    /// compact name string starts at 6, with the sheet name string straight after it. The name is
    /// looked up in the sheet's scope first and then across the workbook. On any failure the name
    /// is stored in cache.alak and false is returned.
    /// </summary>
    private bool ReadNamedSource(ArrayList fields)
    {
        int offset = 6;
        string name = ReadCompactString(ref offset, recordData[4]);
        if (name.StartsWith(RecordTableEnumerator.b("", 8)))
            name = name.Substring(1);
        string sheetName = ReadString(recordData, offset);
        bool currentSheet = sheetName == null || sheetName == "";
        bool searchedWorkbook = false;
        WorksheetRecord source;
        if (currentSheet)
            source = sheet;
        else
            source = sheet.GetRows().sro(sheetName);
        if (source == null)
            return false;
        // -1 selects the lookup used for the current sheet; for a named sheet its
        // GetItemCountValue result is passed as the scope.
        int scope;
        if (currentSheet)
            scope = -1;
        else
            scope = source.GetItemCountValue();
        AreaReference area = sheet.GetRows().src().qfk(name, scope);
        if (area == null)
        {
            searchedWorkbook = true;
            // Falling back to the workbook-wide lookup also lets the source move to the sheet the
            // found area belongs to, when zjc() reports one.
            area = sheet.GetRows().src().qfk(name);
        }
        if (area == null)
        {
            cache.alak = name;
            return false;
        }
        if (searchedWorkbook && area.zjc() != null)
            source = area.zjc().lmk();
        CellRange5 range = area.zja();
        if (range == null)
        {
            cache.alak = name;
            return false;
        }
        // On the current sheet the field keeps the bare name as its address; on another sheet it
        // gets a sheet-qualified range address built as in ReadRangeSource.
        string address = name;
        if (!currentSheet)
        {
            if (SpreadsheetMetrics.NeedsQuoting(source.GetSheetName()))
                address = RecordTableEnumerator.b("", 8) + source.GetSheetName() + RecordTableEnumerator.b("", 8) + range.AddressText();
            else
                address = source.GetSheetName() + RecordTableEnumerator.b("", 8) + range.AddressText();
        }
        CacheField2 field = new CacheField2(cache, source, address);
        field.ajel = range;
        field.ajem = range;
        fields.Add(field);
        return true;
    }

    /// <summary>
    /// Reads a string of known length made of a flag byte and then the characters, and moves offset
    /// past both. Example: offset 6, length 4, flag set reads 8 UTF-16 bytes from 7 and leaves
    /// offset at 6 + 9 = 15; with the flag clear it reads 4 ASCII bytes and leaves offset at 11.
    /// </summary>
    private string ReadCompactString(ref int offset, int length)
    {
        string text = null;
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
    /// Top-level stream walk: 198 fills the cache header, 199 hands off to the definition reader,
    /// 290 reads a date and any formulas, and 200 hands off to the row reader and returns. Only
    /// when the stream runs out without a 10 or a 200 does it call cache.alar(false, 1), and only
    /// if no row table was created.
    /// </summary>
    private void ReadCacheStream(MemoryStream stream)
    {
        int formulaCount;
        cursor = new RecordCursor(stream);
        while (!cursor.baan())
        {
            recordType = cursor.baap(headerBuffer);
            ushort type = recordType;
            if (type == 10)
            {
                // Unlike ReadRawRecords, the terminator here is consumed by skipping its two
                // length bytes.
                cursor.baao(2);
                return;
            }
            switch (type)
            {
                // Fixed header layout: Int32 at 0, UInt16 values at 4, 6, 8, 10 and 12, source
                // type byte at 16, and a name string with its flag at 20 and characters from 21 to
                // the end. akzp is later used as the column count of the row table.
                case 198:
                    ReadRecordBody();
                    cache.akzr = BitConverter.ToInt32(recordData, 0);
                    cache.akzy = BitConverter.ToUInt16(recordData, 4);
                    cache.akzs = BitConverter.ToUInt16(recordData, 6);
                    cache.alaf = BitConverter.ToUInt16(recordData, 8);
                    cache.akzp = BitConverter.ToUInt16(recordData, 10);
                    cache.akzq = BitConverter.ToUInt16(recordData, 12);
                    cache.akzk = (CacheSourceType)recordData[16];
                    if (recordData[20] != 0)
                        cache.alad = Encoding.Unicode.GetString(recordData, 21, recordData.Length - 21);
                    else
                        cache.alad = Encoding.ASCII.GetString(recordData, 21, recordData.Length - 21);
                    break;
                case 199:
                    // Stepping back two bytes lets ReadConditionalFormats read this 199 as its
                    // first record; the loop then continues after whatever that reader leaves
                    // unread.
                    cursor.baao(-2);
                    ReadConditionalFormats();
                    break;
                case 200:
                    cursor.baao(-2);
                    ReadCacheRows();
                    return;
                case 290:
                    ReadRecordBody();
                    // The double at offset 0 is converted with the document's format setting, and
                    // the UInt16 at offset 8 decides whether formula records follow.
                    cache.akzz = DateConverter3.atxt(BitConverter.ToDouble(recordData, 0), sheet.GetDocumentFormat().aemp().yuc());
                    formulaCount = BitConverter.ToUInt16(recordData, 8);
                    if (formulaCount != 0)
                        ReadFormulaRecords(formulaCount);
                    break;
            }
        }
        if (cache.akzu == null)
            cache.alar(false, 1);
    }

    /// <summary>
    /// Reads formula records until a 10, 199 or 200 appears, stepping back so the caller sees that
    /// type; other types up to 200 are skipped. The records depend on order: 249 creates the entry
    /// that 240, 246 and 259 write into, 240 must come before 242, 242 before 245, and 246 before
    /// 248, because each writes into the object made by the one before it.
    /// </summary>
    private void ReadFormulaRecords(int count)
    {
        FormulaEntry entry = null;
        TokenRef token = null;
        CacheSettings settings = null;
        CacheFieldItem item = null;
        TokenInfo info;
        int length;
        while (true)
        {
            recordType = cursor.baap(headerBuffer);
            ushort type = recordType;
            if (type <= 200)
            {
                if (type == 10 || type == 199 || type == 200)
                {
                    cursor.baao(-2);
                    return;
                }
                SkipRecord();
                continue;
            }
            switch (type)
            {
                case 240:
                    ReadRecordBody();
                    settings = new CacheSettings();
                    entry.ajef = settings;
                    settings.anhs = recordData[0];
                    settings.anht = recordData[1];
                    settings.anhu = BitConverter.ToUInt16(recordData, 2);
                    break;
                case 242:
                    ReadRecordBody();
                    item = new CacheFieldItem();
                    settings.anhw.Add(item);
                    item.jly = BitConverter.ToUInt16(recordData, 0);
                    item.jlz = BitConverter.ToUInt16(recordData, 2);
                    item.jmp(BitConverter.ToUInt16(recordData, 4));
                    break;
                case 245:
                    ReadRecordBody();
                    if (item.jma == null)
                        item.jma = new ArrayList();
                    item.jma.Add((int)BitConverter.ToUInt16(recordData, 0));
                    break;
                case 246:
                    ReadRecordBody();
                    token = new TokenRef();
                    if (entry.ajed == null)
                        entry.ajed = new FormulaTokenList();
                    entry.ajed.qaw(token);
                    token.apfv = BitConverter.ToUInt16(recordData, 0);
                    token.apfw = BitConverter.ToUInt16(recordData, 2);
                    token.apfx = BitConverter.ToUInt16(recordData, 4);
                    break;
                case 248:
                    ReadRecordBody();
                    info = new TokenInfo();
                    token.apga().avoy(info);
                    info.aeou = BitConverter.ToUInt16(recordData, 0);
                    info.aeov = BitConverter.ToUInt16(recordData, 2);
                    info.aeow = BitConverter.ToUInt16(recordData, 6);
                    break;
                case 249:
                    ReadRecordBody();
                    entry = new FormulaEntry(cache);
                    if (cache.alac == null)
                        cache.alac = new CacheItemList();
                    cache.alac.askx(entry);
                    length = BitConverter.ToUInt16(recordData, 0);
                    entry.ajec = new byte[length];
                    // The UInt16 at offset 0 gives the formula byte count, and those bytes are
                    // copied from offset 4.
                    Array.Copy(recordData, 4, entry.ajec, 0, length);
                    break;
                case 259:
                    ReadRecordBody();
                    entry.ajee = BitConverter.ToInt16(recordData, 2);
                    break;
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads field definitions (199) and the records that follow each one: item values 201 to 207,
    /// grouping 216, formula 249 with tokens 246, and 443. Values and tokens always attach to the
    /// most recent 199, so none may come before it. A 200 runs the row reader and the loop goes on;
    /// a 10 skips its length bytes and ends.
    /// </summary>
    internal void ReadConditionalFormats()
    {
        CacheDefinition definition = null;
        CacheValue value;
        string text;
        int length;
        TokenRef token;
        while (!cursor.baan())
        {
            recordType = cursor.baap(headerBuffer);
            ushort type = recordType;
            if (type == 10)
            {
                cursor.baao(2);
                return;
            }
            switch (type)
            {
                case 199:
                    ReadRecordBody();
                    definition = new CacheDefinition(cache);
                    if (cache.akzw == null)
                        cache.akzw = new ArrayList();
                    cache.akzw.Add(definition);
                    definition.apgd = BitConverter.ToUInt16(recordData, 0);
                    definition.apgj = BitConverter.ToUInt16(recordData, 2);
                    definition.aphc(BitConverter.ToUInt16(recordData, 4));
                    definition.apgm = BitConverter.ToUInt16(recordData, 12);
                    // The field name has its flag at offset 16 and its characters from offset 17
                    // to the end of the body.
                    if (recordData[16] != 0)
                        definition.apgc = Encoding.Unicode.GetString(recordData, 17, recordData.Length - 17);
                    else
                        definition.apgc = Encoding.ASCII.GetString(recordData, 17, recordData.Length - 17);
                    // Only definitions for which apgt() holds get an item list; when aphi() also
                    // holds, values go to a new SxRng grouping object, which takes apgk and, if
                    // aphg() holds, apgj.
                    if (definition.apgt())
                    {
                        definition.apge = new ArrayList();
                        definition.apgx(false);
                        if (definition.aphi())
                        {
                            SxRng range = new SxRng(definition);
                            definition.apgl = range;
                            definition.apgl.elk = new ArrayList();
                            definition.apgl.els = definition.apgk;
                            if (definition.aphg())
                                definition.apgl.elt = definition.apgj;
                        }
                    }
                    break;
                case 200:
                    cursor.baao(-2);
                    ReadCacheRows();
                    break;
                case 201:
                    ReadRecordBody();
                    value = new CacheValue();
                    value.lnf = BitConverter.ToDouble(recordData, 0);
                    AddCacheValue(definition, value);
                    break;
                case 202:
                    ReadRecordBody();
                    value = new CacheValue();
                    value.lnf = recordData[0] != 0;
                    AddCacheValue(definition, value);
                    break;
                case 203:
                    ReadRecordBody();
                    value = new CacheValue();
                    // Only the listed error codes set lnf, to the same looked-up string; any other
                    // code adds a value whose lnf was never assigned.
                    byte errorCode = recordData[0];
                    switch (errorCode)
                    {
                        case 0:
                        case 7:
                        case 15:
                        case 23:
                        case 29:
                        case 36:
                        case 42:
                            value.lnf = RecordTableEnumerator.b("", 14);
                            break;
                    }
                    AddCacheValue(definition, value);
                    break;
                case 204:
                    ReadRecordBody();
                    value = new CacheValue();
                    value.lnf = BitConverter.ToInt16(recordData, 0);
                    AddCacheValue(definition, value);
                    break;
                case 205:
                    ReadRecordBody();
                    text = null;
                    // For one-byte text, each byte is put in the low byte of a UTF-16 unit with
                    // the high byte zero, so bytes 0 to 255 map one-to-one onto code points U+0000
                    // to U+00FF.
                    if (recordData[2] != 0)
                    {
                        text = Encoding.Unicode.GetString(recordData, 3, recordData.Length - 3);
                    }
                    else
                    {
                        length = recordData.Length - 3;
                        byte[] readData = new byte[length * 2];
                        for (int i = 0; i < length; i++)
                            readData[i * 2] = recordData[3 + i];
                        text = Encoding.Unicode.GetString(readData, 0, length * 2);
                    }
                    value = new CacheValue();
                    value.lnf = text;
                    AddCacheValue(definition, value);
                    // Outside grouping, any text item calls apgx(true) on the definition.
                    if (!definition.aphi())
                        definition.apgx(true);
                    break;
                case 206:
                    ReadRecordBody();
                    value = new CacheValue();
                    value.lnf = ReadDate(recordData, 0);
                    AddCacheValue(definition, value);
                    break;
                case 207:
                    // This record has no body, so only its two length bytes are skipped.
                    cursor.baao(2);
                    value = new CacheValue();
                    value.lnf = null;
                    AddCacheValue(definition, value);
                    break;
                case 216:
                    if (definition.apgl != null)
                    {
                        ReadRecordBody();
                        // The flag byte gives bit 0 and bit 1 as booleans and bits 2 to 4 passed
                        // through BitHelper.fwq; e.g. 0x0D gives true, false and fwq(3). The next
                        // records are then read as the grouping bounds.
                        definition.apgl.elg = (recordData[0] & 1) != 0;
                        definition.apgl.elh = (recordData[0] & 2) != 0;
                        definition.apgl.elj = BitHelper.fwq((recordData[0] & 31) >> 2);
                        Array.Copy(recordData, definition.apgl.ell, 2);
                        ReadRangeBounds(definition);
                    }
                    else
                    {
                        SkipRecord();
                    }
                    break;
                case 246:
                    ReadRecordBody();
                    token = new TokenRef();
                    definition.apgh.Add(token);
                    token.apfv = BitConverter.ToUInt16(recordData, 0);
                    token.apfw = BitConverter.ToUInt16(recordData, 2);
                    token.apfx = BitConverter.ToUInt16(recordData, 4);
                    break;
                case 249:
                    ReadRecordBody();
                    length = BitConverter.ToUInt16(recordData, 0);
                    definition.apgg = new byte[length];
                    Array.Copy(recordData, 4, definition.apgg, 0, length);
                    // A new token list is started, so later 246 records belong to this formula.
                    definition.apgh = new ArrayList();
                    break;
                case 443:
                    ReadRecordBody();
                    definition.apgi = BitConverter.ToUInt16(recordData, 0);
                    break;
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// A value is added to the definition's item list when aphi() is false, and to the grouping's
    /// list when it is true; it is dropped if that list is null.
    /// </summary>
    private static void AddCacheValue(CacheDefinition definition, CacheValue value)
    {
        if (!definition.aphi())
        {
            if (definition.apge != null)
                definition.apge.Add(value);
        }
        else if (definition.apgl != null && definition.apgl.elk != null)
        {
            definition.apgl.elk.Add(value);
        }
    }

    /// <summary>
    /// Reads the records after a 216 as grouping bounds, counting them in boundIndex across all
    /// types. Doubles at positions 0, 1 and 2 set elo, elp and elq; an Int16 at position 2 sets
    /// elq; dates at positions 0 and 1 set elm and eln. Later doubles and dates are added to apge.
    /// Example: double, double, Int16 sets elo, elp and then elq from the Int16.
    /// </summary>
    private void ReadRangeBounds(CacheDefinition definition)
    {
        int boundIndex = 0;
        CacheValue value;
        int step;
        while (!cursor.baan())
        {
            recordType = cursor.baap(headerBuffer);
            ushort type = recordType;
            switch (type)
            {
                case 201:
                    ReadRecordBody();
                    value = new CacheValue();
                    value.lnf = BitConverter.ToDouble(recordData, 0);
                    if (boundIndex == 0)
                        definition.apgl.elo = (double)value.lnf;
                    else if (boundIndex == 1)
                        definition.apgl.elp = (double)value.lnf;
                    else if (boundIndex == 2)
                        definition.apgl.elq = (double)value.lnf;
                    else if (definition.apge != null)
                        definition.apge.Add(value);
                    boundIndex++;
                    break;
                case 204:
                    ReadRecordBody();
                    step = BitConverter.ToInt16(recordData, 0);
                    if (boundIndex == 2)
                        definition.apgl.elq = step;
                    boundIndex++;
                    break;
                case 206:
                    ReadRecordBody();
                    value = new CacheValue();
                    value.lnf = ReadDate(recordData, 0);
                    if (boundIndex == 0)
                        definition.apgl.elm = (DateTime)value.lnf;
                    else if (boundIndex == 1)
                        definition.apgl.eln = (DateTime)value.lnf;
                    else if (definition.apge != null)
                        definition.apge.Add(value);
                    boundIndex++;
                    break;
                default:
                    // The first record of any other type ends the bounds; stepping back two bytes
                    // returns it to ReadConditionalFormats.
                    cursor.baao(-2);
                    return;
            }
        }
    }

    /// <summary>
    /// Builds the row table from akzr and akzp and fills its rows in place. Each 200 starts a new
    /// row and gives index values for the columns flagged in extFmts. Value records 201 to 207 fill
    /// the other columns of the current row from left to right. Rows past the end of qeu are read
    /// but not stored.
    /// </summary>
    private void ReadCacheRows()
    {
        object[] row;
        string temp;
        int column;
        int offset;
        CacheRange dt = new CacheRange(cache, cache.akzr, cache.akzp);
        cache.akzu = dt;
        dt.qey();
        int headerRange = dt.qez();
        int maxCol = cache.akzp;
        bool[] extFmts = dt.qev;
        bool[] neg = dt.qew;
        int row_index = -1;
        int col_index = 0;
        while (!cursor.baan())
        {
            recordType = cursor.baap(headerBuffer);
            ushort type = recordType;
            if (type == 10)
            {
                cursor.baao(2);
                return;
            }
            switch (type)
            {
                case 200:
                    col_index = 0;
                    row_index++;
                    ReadRecordBody();
                    if (row_index >= dt.qeu.Count)
                        break;
                    row = (object[])dt.qeu[row_index];
                    // When the body is exactly the width from qez(), every flagged column takes
                    // one index byte. Unflagged columns are stepped over without using any bytes.
                    if (recordLength == headerRange)
                    {
                        column = 0;
                        offset = 0;
                        while (offset < recordLength)
                        {
                            if (column < maxCol && !extFmts[column])
                            {
                                column++;
                                continue;
                            }
                            if (column >= row.Length)
                                break;
                            row[column++] = (int)recordData[offset];
                            offset++;
                        }
                    }
                    else
                    {
                        column = 0;
                        offset = 0;
                        // Otherwise columns flagged in neg take a UInt16 and the others one byte.
                        // Example: extFmts {true, false, true}, neg {false, false, true}, length
                        // 3: column 0 takes byte 0, column 1 is skipped, and column 2 takes bytes
                        // 1 to 2.
                        while (offset < recordLength)
                        {
                            if (column < maxCol && !extFmts[column])
                            {
                                column++;
                                continue;
                            }
                            if (column >= neg.Length || column >= row.Length)
                                break;
                            if (neg[column] && offset + 2 > recordLength)
                                break;
                            if (!neg[column])
                            {
                                row[column++] = (int)recordData[offset];
                                offset++;
                            }
                            else
                            {
                                row[column++] = (int)BitConverter.ToUInt16(recordData, offset);
                                offset += 2;
                            }
                        }
                    }
                    break;
                case 201:
                case 202:
                case 205:
                case 206:
                case 207:
                    // col_index is moved past columns filled by index bytes, so each value record
                    // lands in the next column that has no index.
                    while (col_index < maxCol && extFmts[col_index])
                        col_index++;
                    ReadRecordBody();
                    if (row_index >= dt.qeu.Count)
                        break;
                    row = (object[])dt.qeu[row_index];
                    if (col_index >= row.Length)
                        break;
                    switch (type)
                    {
                        case 201:
                            row[col_index++] = BitConverter.ToDouble(recordData, 0);
                            break;
                        case 202:
                            row[col_index++] = recordData[0] != 0;
                            break;
                        case 205:
                            temp = null;
                            if (recordData[2] != 0)
                                temp = Encoding.Unicode.GetString(recordData, 3, recordData.Length - 3);
                            else
                                temp = Encoding.ASCII.GetString(recordData, 3, recordData.Length - 3);
                            row[col_index++] = temp;
                            break;
                        case 206:
                            row[col_index++] = ReadDate(recordData, 0);
                            break;
                        case 207:
                            row[col_index++] = null;
                            break;
                    }
                    break;
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the two-byte length and then that many body bytes into a new recordData. A zero length
    /// reads nothing and leaves recordData holding the previous record's buffer.
    /// </summary>
    private void ReadRecordBody()
    {
        recordLength = cursor.baap(headerBuffer);
        if (recordLength == 0)
            return;
        recordData = new byte[recordLength];
        cursor.baao(recordData);
    }

    /// <summary>
    /// Reads the length and moves the cursor past that many bytes without keeping them.
    /// </summary>
    private void SkipRecord()
    {
        recordLength = cursor.baap(headerBuffer);
        cursor.baao(recordLength);
    }

    /// <summary>
    /// Reads a date from recordData: UInt16 year at _pos, UInt16 month at _pos + 2, and day, hour,
    /// minute and second bytes from _pos + 4. A day byte of 0 gives the first day of that month at
    /// midnight. Invalid parts cause the DateTime constructor to throw.
    /// </summary>
    private DateTime ReadDate(byte[] _array, int _pos)
    {
        int year = BitConverter.ToUInt16(recordData, _pos);
        int month = BitConverter.ToUInt16(recordData, 2 + _pos);
        byte daysInfo = recordData[4 + _pos];
        DateTime top = new DateTime(1900, 1, 1);
        if (daysInfo != 0)
            top = new DateTime(year, month, recordData[4 + _pos], recordData[5 + _pos], recordData[6 + _pos], recordData[7 + _pos]);
        else
            top = new DateTime(year, month, 1);
        return top;
    }
}
