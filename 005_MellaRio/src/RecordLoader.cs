/*
 * Reads binary record streams out of a compound storage and fills a BindingContext with what they
 * hold. LoadRecordList copies the raw payload of each record into a list on the context. LoadCache
 * first walks the records held in context.amev to build cell range links, item groups and page
 * lists, then reads its own stream through ReadCacheStream, which hands off to ReadFields,
 * ReadFormulas and ReadItems. Each record is a 2-byte type, then a 2-byte length and a payload,
 * all read through the shared stream and the recordType, recordLength and recordData fields, which
 * every read overwrites. ResolvePath is separate and turns a marker-encoded path string into a
 * plain path.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds its reading state in fields rather than locals, so the helper methods share one stream
/// position and one current record; an instance should be used for one load at a time.
/// </summary>
internal class RecordLoader
{
    /// <summary>
    /// Type of the record most recently read; reading methods set it before dispatching on it.
    /// </summary>
    private ushort recordType;
    /// <summary>
    /// Length of the current record's payload as set by ReadRecordData or SkipRecord; ReadItems
    /// compares it with the table's flag count to pick a row layout.
    /// </summary>
    private ushort recordLength;
    /// <summary>
    /// Two-byte scratch array passed to every stream.bblo call; it is allocated once in the
    /// constructor and reused.
    /// </summary>
    private byte[] buffer;
    /// <summary>
    /// Payload of the current record; ReadRecordData only replaces it when the declared length is
    /// nonzero, and ResolveSources points it at entries of context.amev.
    /// </summary>
    private byte[] recordData;
    /// <summary>
    /// Context being filled; it is only set after both the storage entry and the stream were found.
    /// </summary>
    private BindingContext context;
    /// <summary>
    /// Reader over the stream being parsed; a new one is made for each load.
    /// </summary>
    private RecordStream stream;
    private Worksheet2 worksheet;
    private RecordParser2 parser;

    /// <summary>
    /// Only the scratch buffer is prepared here; every other field is set by LoadRecordList or
    /// LoadCache.
    /// </summary>
    internal RecordLoader()
    {
        buffer = new byte[2];
    }

    /// <summary>
    /// Finds a storage entry by a fixed name, then a stream inside it named from
    /// bindingContext.amen, and reads that stream's raw records. If either lookup fails it returns
    /// with only the parser field changed and the context untouched.
    /// </summary>
    internal void LoadRecordList(BindingContext bindingContext, Worksheet2 sheet, RecordParser2 recordParser)
    {
        parser = recordParser;
        CompoundStorage storage = recordParser.ahes;
        NameLookup streams = storage.lyq().wkg(RecordTableEnumerator.b("", 13));
        if (streams == null)
            return;
        string streamName = NumberFormatter2.aucc(bindingContext.amen);
        MemoryStream data = streams.wkh(streamName);
        if (data == null)
            return;
        context = bindingContext;
        // The stream is removed from the lookup before reading, so a second call for the same
        // context finds nothing and returns early.
        streams.Remove(streamName);
        worksheet = sheet;
        ReadRawRecords(data);
    }

    /// <summary>
    /// Collects each record's payload into one list, stored on context.amfc before any record is
    /// added. The loop stops only at a record of type 10.
    /// </summary>
    private void ReadRawRecords(MemoryStream data)
    {
        ArrayList records = new ArrayList();
        context.amfc = records;
        stream = new RecordStream(data);
        while (true)
        {
            recordType = stream.bblo(buffer);
            if (recordType == 10)
            {
                // Moves the stream back over the two type bytes, so the type 10 record is left
                // unread for whatever reads the stream next.
                stream.bblm(-2);
                return;
            }
            ReadRawRecord();
            records.Add(recordData);
        }
    }

    /// <summary>
    /// The parser reads the body of the record whose type was just read, and its Payload becomes
    /// the current recordData.
    /// </summary>
    private void ReadRawRecord()
    {
        parser.ReadRecordBody(stream, recordType);
        recordData = parser.Payload();
    }

    /// <summary>
    /// Same lookup as LoadRecordList but under a different fixed name. ResolveSources handles the
    /// records already held in context.amev, then ReadCacheStream reads the stream found here.
    /// </summary>
    internal void LoadCache(BindingContext bindingContext, Worksheet2 sheet, RecordParser2 recordParser)
    {
        parser = recordParser;
        CompoundStorage storage = recordParser.ahes;
        NameLookup streams = storage.lyq().wkg(RecordTableEnumerator.b("", 19));
        if (streams == null)
            return;
        string streamName = NumberFormatter2.aucc(bindingContext.amen);
        MemoryStream data = streams.wkh(streamName);
        if (data == null)
            return;
        context = bindingContext;
        streams.Remove(streamName);
        worksheet = sheet;
        ResolveSources();
        ReadCacheStream(data);
    }

    /// <summary>
    /// Returns null for null or empty input. The first character selects the handling: 0 or 2 drop
    /// that character, 1 decodes the rest, and any other value returns the string unchanged. While
    /// decoding, control characters 1 to 8 expand into parts built from workbook.afpk(),
    /// DateConverter values or a fixed string, and all other characters are copied.
    /// </summary>
    internal string ResolvePath(WorkbookContext3 workbook, string encodedPath)
    {
        if (encodedPath == null || encodedPath == "")
            return null;

        StringBuilder path = new StringBuilder();
        char[] chars = encodedPath.ToCharArray();
        int marker = chars[0];
        switch (marker)
        {
            case 0:
            case 2:
                return encodedPath.Substring(1);
            case 1:
                break;
            default:
                return encodedPath;
        }

        for (int index = 1; index < chars.Length; index++)
        {
            int code = chars[index];
            switch (code)
            {
                // Takes the character after the marker, adds it unless it is '@', skips over it
                // and then adds a fixed string.
                case 1:
                    if (chars[index + 1] != '@')
                        path.Append(chars[index + 1]);
                    index++;
                    path.Append(RecordTableEnumerator.b("", 16));
                    break;
                // Adds the root of workbook.afpk(), as computed by Path.GetPathRoot.
                case 2:
                    if (workbook.afpk() == null)
                        path.Append(RecordTableEnumerator.b("", 16));
                    else
                        path.Append(Path.GetPathRoot(workbook.afpk()));
                    break;
                case 3:
                    if (workbook.afpk() == null || path.Length != 0)
                        path.Append(RecordTableEnumerator.b("", 16));
                    else
                        path.Append(workbook.afpk());
                    break;
                // Adds afpk() up to and including its last backslash. "C:\\Data\\book.xls" gives
                // "C:\\Data\\"; a value with no backslash, or one ending in a backslash, is added
                // whole.
                case 4:
                    if (workbook.afpk() == null)
                    {
                        path.Append(RecordTableEnumerator.b("", 16));
                    }
                    else
                    {
                        int separator = workbook.afpk().LastIndexOf('\\');
                        if (separator == -1 || separator == workbook.afpk().Length - 1)
                            path.Append(workbook.afpk());
                        else
                            path.Append(workbook.afpk().Substring(0, separator + 1));
                    }
                    break;
                case 5:
                    break;
                case 6:
                    if (DateConverter.avgn() != null)
                        path.Append(DateConverter.avgn());
                    break;
                case 7:
                    if (DateConverter.avgo() != null)
                        path.Append(DateConverter.avgo());
                    break;
                case 8:
                    if (DateConverter.avgp() != null)
                        path.Append(DateConverter.avgp());
                    break;
                // A plain character directly after the marker is prefixed with afpk() when that is
                // not null.
                default:
                    if (index == 1 && workbook.afpk() != null)
                        path.Append(workbook.afpk());
                    path.Append(chars[index]);
                    break;
            }
        }
        return path.ToString();
    }

    private string ReadString(byte[] data, int offset)
    {
        int length = BitConverter.ToUInt16(data, offset);
        if (length == 0)
            return null;

        string text;
        if (data[offset + 2] != 0)
            text = Encoding.Unicode.GetString(data, offset + 3, length * 2);
        else
            text = Encoding.ASCII.GetString(data, offset + 3, length);

        if (text[0] != '\u0002')
            return text;
        return text.Substring(1);
    }

    /// <summary>
    /// Walks the payloads in context.amev, each starting with a 2-byte type, and fills the context
    /// from them. If a sheet, name or range cannot be found, it returns at once, leaving
    /// context.amev set and context.amea unassigned. Otherwise it clears context.amev and publishes
    /// any links it built.
    /// </summary>
    private void ResolveSources()
    {
        if (context.amev == null)
            return;

        ArrayList links = new ArrayList();
        // pageIndex and itemGroupIndex count the page and item-group records seen so far, which
        // fill the arrays sized by a type 208 record in order.
        int pageIndex = 0;
        int itemGroupIndex = 0;
        int index = 0;

        while (index < context.amev.Count)
        {
            recordData = (byte[])context.amev[index];
            recordType = BitConverter.ToUInt16(recordData, 0);
            switch (recordType)
            {
                // Type 81 has a sheet name at offset 10, first and last rows as 16-bit values at 4
                // and 6, and first and last columns as bytes at 8 and 9. An empty name means the
                // current worksheet.
                case 81:
                    {
                        string sheetName = ReadString(recordData, 10);
                        Worksheet2 sheet;
                        if (sheetName == null || sheetName == "")
                            sheet = worksheet;
                        else
                            sheet = worksheet.loe().tct(sheetName);
                        if (sheet == null)
                            return;

                        int firstRow = BitConverter.ToUInt16(recordData, 4);
                        int lastRow = BitConverter.ToUInt16(recordData, 6);
                        int firstColumn = recordData[8];
                        int lastColumn = recordData[9];
                        // Bounds are inclusive, so rows 2 to 5 and columns 1 to 1 give a range 4
                        // rows high and 1 column wide.
                        CellRange3 range = new CellRange3(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, worksheet.loi());
                        string address;
                        // When NameValidator.bbkh accepts the sheet name, it is wrapped in the
                        // same fixed string that joins it to the range address.
                        if (NameValidator.bbkh(sheet.loo()))
                            address = RecordTableEnumerator.b("", 11) + sheet.loo() + RecordTableEnumerator.b("", 11) + range.ToAddress();
                        else
                            address = sheet.loo() + RecordTableEnumerator.b("", 11) + range.ToAddress();

                        CellRangeLink link = new CellRangeLink(context, sheet, address);
                        link.akip = range;
                        link.akiq = range;
                        links.Add(link);
                        break;
                    }
                // Type 82 names its source. The name's length is the byte at 4 and the name starts
                // at 6, and ReadCompactString moves offset past it so the sheet name is read right
                // after it.
                case 82:
                    {
                        int offset = 6;
                        string name = ReadCompactString(ref offset, recordData[4]);
                        if (name.StartsWith(RecordTableEnumerator.b("", 11)))
                            name = name.Substring(1);
                        string sheetName = ReadString(recordData, offset);
                        bool workbookScope = sheetName == null || sheetName == "";
                        bool globalLookup = false;

                        Worksheet2 sheet;
                        if (workbookScope)
                            sheet = worksheet;
                        else
                            sheet = worksheet.loe().tct(sheetName);
                        if (sheet == null)
                            return;

                        int sheetIndex;
                        if (workbookScope)
                            sheetIndex = -1;
                        else
                            sheetIndex = sheet.lqs();

                        // Looks up the name in the sheet's scope first (-1 for workbook scope) and
                        // falls back to qqk. A name found only by that fallback takes its sheet
                        // from the reference's aafo() when present.
                        CellReference4 reference = worksheet.loe().tcs().qqj(name, sheetIndex);
                        if (reference == null)
                        {
                            globalLookup = true;
                            reference = worksheet.loe().tcs().qqk(name);
                        }
                        if (reference == null)
                        {
                            // The unresolved name is kept on context.amez before stopping.
                            context.amez = name;
                            return;
                        }
                        if (globalLookup && reference.aafo() != null)
                            sheet = reference.aafo().Workbook();

                        CellRange3 range = reference.aafy();
                        if (range == null)
                        {
                            context.amez = name;
                            return;
                        }

                        // In workbook scope the name itself serves as the address; otherwise it
                        // becomes a sheet-qualified range address, as for type 81.
                        string address = name;
                        if (!workbookScope)
                        {
                            if (NameValidator.bbkh(sheet.loo()))
                                address = RecordTableEnumerator.b("", 11) + sheet.loo() + RecordTableEnumerator.b("", 11) + range.ToAddress();
                            else
                                address = sheet.loo() + RecordTableEnumerator.b("", 11) + range.ToAddress();
                        }

                        CellRangeLink link = new CellRangeLink(context, sheet, address);
                        link.akip = range;
                        link.akiq = range;
                        links.Add(link);
                        break;
                    }
                // Sizes the page array from the 16-bit count at 4. When bit 0x80 of byte 9 is set,
                // context.amed is true and the item-group array gets a single slot; otherwise its
                // size comes from offset 8.
                case 208:
                    context.amec = new int[BitConverter.ToInt16(recordData, 4)][];
                    context.amed = (recordData[9] & 128) != 0;
                    if (context.amed)
                        context.ameb = new string[1][];
                    else
                        context.ameb = new string[BitConverter.ToInt16(recordData, 8)][];
                    break;
                // The item count at 4 is how many of the following amev entries belong to this
                // group. The group is skipped if no item array exists, all its slots are filled,
                // or fewer entries follow than the count needs.
                case 209:
                    {
                        int itemCount = BitConverter.ToUInt16(recordData, 4);
                        if (context.ameb == null || itemGroupIndex >= context.ameb.Length || index + itemCount >= context.amev.Count)
                            break;
                        string[] items = new string[itemCount];
                        context.ameb[itemGroupIndex] = items;
                        // Item records start at the entry after the group record. With the group
                        // at index 5 and 3 items, entries 6, 7 and 8 are read, index becomes 8,
                        // and the outer step moves on to 9.
                        index++;
                        for (int item = 0; item < items.Length; item++)
                        {
                            recordData = (byte[])context.amev[index + item];
                            recordType = BitConverter.ToUInt16(recordData, 0);
                            // Each item is stored as text. Item types not listed here leave their
                            // slot null, as type 207 does.
                            switch (recordType)
                            {
                                case 201:
                                    items[item] = BitConverter.ToDouble(recordData, 4).ToString();
                                    break;
                                case 202:
                                    if (recordData[4] != 0)
                                        items[item] = RecordTableEnumerator.b("", 11);
                                    else
                                        items[item] = RecordTableEnumerator.b("", 11);
                                    break;
                                case 205:
                                    {
                                        string text = null;
                                        if (recordData[6] != 0)
                                            text = Encoding.Unicode.GetString(recordData, 7, recordData.Length - 7);
                                        else
                                            text = Encoding.ASCII.GetString(recordData, 7, recordData.Length - 7);
                                        items[item] = text;
                                        break;
                                    }
                                case 206:
                                    items[item] = ReadDateTime(recordData, 4).ToString();
                                    break;
                                case 207:
                                    items[item] = null;
                                    break;
                            }
                        }
                        itemGroupIndex++;
                        index += items.Length - 1;
                        break;
                    }
                // Reads 16-bit values from offset 4 to the end. A 10-byte record yields 3 values,
                // taken from offsets 4, 6 and 8.
                case 210:
                    {
                        if (context.amec == null || pageIndex >= context.amec.Length)
                            break;
                        int[] pages = new int[(recordData.Length - 4) / 2];
                        context.amec[pageIndex] = pages;
                        for (int page = 0; page < pages.Length; page++)
                            pages[page] = BitConverter.ToUInt16(recordData, page * 2 + 4);
                        pageIndex++;
                        break;
                    }
                // Passes everything after the first 8 bytes to context.amew.gfm.
                case 2148:
                    {
                        byte[] extra = new byte[recordData.Length - 8];
                        Array.Copy(recordData, 8, extra, 0, extra.Length);
                        context.amew.gfm(extra);
                        break;
                    }
            }
            index++;
        }

        // Clearing the list keeps the same records from being resolved again by a later call.
        context.amev = null;
        if (links.Count == 0)
            return;

        context.amea = new CellRangeLink[links.Count];
        for (int link = 0; link < links.Count; link++)
            context.amea[link] = (CellRangeLink)links[link];
    }

    /// <summary>
    /// Reads from recordData at offset: a flag byte, then length characters, UTF-16 if the flag is
    /// nonzero and ASCII otherwise. offset is moved past both, so 4 UTF-16 characters advance it by
    /// 9.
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
    /// Reads records until stream.bbll() reports true or a type 10 record is met, which is passed
    /// over by moving two bytes forward. Field and item records step back over their type so that
    /// ReadFields and ReadItems see it again. A type 200 record ends this loop once ReadItems
    /// returns.
    /// </summary>
    private void ReadCacheStream(MemoryStream data)
    {
        stream = new RecordStream(data);
        while (!stream.bbll())
        {
            recordType = stream.bblo(buffer);
            ushort type = recordType;
            if (type == 10)
            {
                stream.bblm(2);
                return;
            }

            switch (type)
            {
                // Header fields sit at fixed offsets, and a text value runs from offset 21 to the
                // end, decoded as UTF-16 or ASCII according to the flag byte at 20.
                case 198:
                    ReadRecordData();
                    context.ameg = BitConverter.ToInt32(recordData, 0);
                    context.amen = BitConverter.ToUInt16(recordData, 4);
                    context.ameh = BitConverter.ToUInt16(recordData, 6);
                    context.ameu = BitConverter.ToUInt16(recordData, 8);
                    context.amee = BitConverter.ToUInt16(recordData, 10);
                    context.amef = BitConverter.ToUInt16(recordData, 12);
                    context.amdz = (CellKind)recordData[16];
                    if (recordData[20] != 0)
                        context.ames = Encoding.Unicode.GetString(recordData, 21, recordData.Length - 21);
                    else
                        context.ames = Encoding.ASCII.GetString(recordData, 21, recordData.Length - 21);
                    break;
                case 199:
                    stream.bblm(-2);
                    ReadFields();
                    break;
                case 200:
                    stream.bblm(-2);
                    ReadItems();
                    return;
                case 290:
                    {
                        ReadRecordData();
                        // The double at offset 0 is converted by DateConverter.avgo using a
                        // setting from the worksheet's workbook, and the 16-bit value at 8 is
                        // passed on as the formula count.
                        context.ameo = DateConverter.avgo(BitConverter.ToDouble(recordData, 0), worksheet.lof().afok().zqz());
                        int formulaCount = BitConverter.ToUInt16(recordData, 8);
                        if (formulaCount != 0)
                            ReadFormulas(formulaCount);
                        break;
                    }
            }
        }

        // When no type 200 record built an item table, context.amfg(false, 1) is called.
        if (context.amej == null)
            context.amfg(false, 1);
    }

    /// <summary>
    /// Reads records that form a tree: type 249 starts a DefinedName added to context.amer, and
    /// 240, 246 and 259 attach to the latest name. 242 attaches to the latest format, 245 to the
    /// latest band and 248 to the latest field info, so each child record must come after its
    /// parent. Reading stops, with the type stepped back for the caller, at type 10, 199 or 200;
    /// every other type up to 200 is skipped.
    /// </summary>
    private void ReadFormulas(int count)
    {
        DefinedName name = null;
        FieldInfo2 field = null;
        CellFormat2 format = null;
        Band band = null;

        while (true)
        {
            recordType = stream.bblo(buffer);
            ushort type = recordType;

            if (type <= 200)
            {
                if (type == 10 || type == 199 || type == 200)
                {
                    stream.bblm(-2);
                    return;
                }
                SkipRecord();
                continue;
            }

            switch (type)
            {
                case 240:
                    ReadRecordData();
                    format = new CellFormat2();
                    name.Record = format;
                    format.aoon = recordData[0];
                    format.aooo = recordData[1];
                    format.aoop = BitConverter.ToUInt16(recordData, 2);
                    break;
                case 242:
                    ReadRecordData();
                    band = new Band();
                    format.aoor.Add(band);
                    band.juv = BitConverter.ToUInt16(recordData, 0);
                    band.juw = BitConverter.ToUInt16(recordData, 2);
                    band.jvm(BitConverter.ToUInt16(recordData, 4));
                    break;
                case 245:
                    ReadRecordData();
                    if (band.jux == null)
                        band.jux = new ArrayList();
                    band.jux.Add((int)BitConverter.ToUInt16(recordData, 0));
                    break;
                case 246:
                    ReadRecordData();
                    field = new FieldInfo2();
                    if (name.References == null)
                        name.References = new LayoutInfo();
                    name.References.qlu(field);
                    field.aqnv = BitConverter.ToUInt16(recordData, 0);
                    field.aqnw = BitConverter.ToUInt16(recordData, 2);
                    field.aqnx = BitConverter.ToUInt16(recordData, 4);
                    break;
                case 248:
                    {
                        ReadRecordData();
                        FontInfo3 font = new FontInfo3();
                        field.aqoa().awys(font);
                        font.afqp = BitConverter.ToUInt16(recordData, 0);
                        font.afqq = BitConverter.ToUInt16(recordData, 2);
                        font.afqr = BitConverter.ToUInt16(recordData, 6);
                        break;
                    }
                case 249:
                    {
                        ReadRecordData();
                        name = new DefinedName(context);
                        if (context.amer == null)
                            context.amer = new ItemCollection3();
                        context.amer.Add(name);
                        // The declared byte count is capped by what follows the 4-byte prefix: a
                        // declared 10 in an 8-byte record copies 4 bytes.
                        int length = Math.Min((int)BitConverter.ToUInt16(recordData, 0), Math.Max(recordData.Length - 4, 0));
                        name.akig = new byte[length];
                        Array.Copy(recordData, 4, name.akig, 0, length);
                        break;
                    }
                case 259:
                    ReadRecordData();
                    name.ReferenceIndex = BitConverter.ToInt16(recordData, 2);
                    break;
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Each type 199 record starts a new ChartFormat2, added to context.amel, and the value records
    /// after it are attached to that format through AddItem. A type 10 record ends the loop by
    /// moving two bytes forward. A type 200 record hands over to ReadItems and then the loop
    /// continues.
    /// </summary>
    internal void ReadFields()
    {
        ChartFormat2 field = null;

        while (!stream.bbll())
        {
            recordType = stream.bblo(buffer);
            ushort type = recordType;
            PendingWriteState item;

            switch (type)
            {
                case 10:
                    stream.bblm(2);
                    return;
                case 199:
                    ReadRecordData();
                    field = new ChartFormat2(context);
                    if (context.amel == null)
                        context.amel = new ArrayList();
                    context.amel.Add(field);
                    field.aqod = BitConverter.ToUInt16(recordData, 0);
                    field.aqoj = BitConverter.ToUInt16(recordData, 2);
                    field.aqpi(BitConverter.ToUInt16(recordData, 4));
                    field.aqom = BitConverter.ToUInt16(recordData, 12);
                    if (recordData[16] != 0)
                        field.aqoc = Encoding.Unicode.GetString(recordData, 17, recordData.Length - 17);
                    else
                        field.aqoc = Encoding.ASCII.GetString(recordData, 17, recordData.Length - 17);

                    // When aqot() is true, a value list is created. When aqpj() is also true, an
                    // SxRng is attached with its own list, so that AddItem sends values there
                    // instead.
                    if (field.aqot())
                    {
                        field.aqoe = new ArrayList();
                        field.aqpd(false);
                        if (field.aqpj())
                        {
                            SxRng range = new SxRng(field);
                            field.aqol = range;
                            field.aqol.dst = new ArrayList();
                            field.aqol.dta = field.aqok;
                            if (field.aqpd())
                                field.aqol.dtc = field.aqoj;
                        }
                    }
                    break;
                case 200:
                    stream.bblm(-2);
                    ReadItems();
                    break;
                case 201:
                    ReadRecordData();
                    item = new PendingWriteState();
                    item.Value = BitConverter.ToDouble(recordData, 0);
                    AddItem(field, item);
                    break;
                case 202:
                    ReadRecordData();
                    item = new PendingWriteState();
                    item.Value = recordData[0] != 0;
                    AddItem(field, item);
                    break;
                case 203:
                    ReadRecordData();
                    item = new PendingWriteState();
                    // The byte at offset 0 selects one of several fixed strings; any other value
                    // leaves Value null.
                    switch (recordData[0])
                    {
                        case 0:
                            item.Value = RecordTableEnumerator.b("", 3);
                            break;
                        case 7:
                            item.Value = RecordTableEnumerator.b("", 3);
                            break;
                        case 15:
                            item.Value = RecordTableEnumerator.b("", 3);
                            break;
                        case 23:
                            item.Value = RecordTableEnumerator.b("", 3);
                            break;
                        case 29:
                            item.Value = RecordTableEnumerator.b("", 3);
                            break;
                        case 36:
                            item.Value = RecordTableEnumerator.b("", 3);
                            break;
                        case 42:
                            item.Value = RecordTableEnumerator.b("", 3);
                            break;
                    }
                    AddItem(field, item);
                    break;
                case 204:
                    ReadRecordData();
                    item = new PendingWriteState();
                    item.Value = BitConverter.ToInt16(recordData, 0);
                    AddItem(field, item);
                    break;
                case 205:
                    {
                        ReadRecordData();
                        string text = null;
                        // When the flag byte is 0, each byte is widened into the low byte of a
                        // UTF-16 unit, so bytes 0 to 255 map to the same code points (0xE9 becomes
                        // U+00E9).
                        if (recordData[2] != 0)
                        {
                            text = Encoding.Unicode.GetString(recordData, 3, recordData.Length - 3);
                        }
                        else
                        {
                            int count = recordData.Length - 3;
                            byte[] wide = new byte[count * 2];
                            for (int i = 0; i < count; i++)
                                wide[i * 2] = recordData[3 + i];
                            text = Encoding.Unicode.GetString(wide, 0, count * 2);
                        }
                        item = new PendingWriteState();
                        item.Value = text;
                        AddItem(field, item);
                        // A text value makes aqpd(true) be set on a format that has no range.
                        if (!field.aqpj())
                            field.aqpd(true);
                        break;
                    }
                case 206:
                    ReadRecordData();
                    item = new PendingWriteState();
                    item.Value = ReadDateTime(recordData, 0);
                    AddItem(field, item);
                    break;
                case 207:
                    // No payload is read here; the stream only moves two bytes forward.
                    stream.bblm(2);
                    item = new PendingWriteState();
                    item.Value = null;
                    AddItem(field, item);
                    break;
                case 216:
                    if (field.aqol != null)
                    {
                        ReadRecordData();
                        // Bit 0 and bit 1 become two flags, and bits 2 to 4 go through
                        // CellHelper.fzj. A byte 0x0D gives true, false and 3. The first two bytes
                        // are copied into dsu before the range values are read.
                        field.aqol.dsq = (recordData[0] & 1) != 0;
                        field.aqol.dsr = (recordData[0] & 2) != 0;
                        field.aqol.dss = CellHelper.fzj((recordData[0] & 31) >> 2);
                        Array.Copy(recordData, field.aqol.dsu, 2);
                        ReadGroupRange(field);
                    }
                    else
                    {
                        SkipRecord();
                    }
                    break;
                case 246:
                    {
                        ReadRecordData();
                        FieldInfo2 info = new FieldInfo2();
                        // Adds to the list that a preceding type 249 record creates for this
                        // format.
                        field.aqoh.Add(info);
                        info.aqnv = BitConverter.ToUInt16(recordData, 0);
                        info.aqnw = BitConverter.ToUInt16(recordData, 2);
                        info.aqnx = BitConverter.ToUInt16(recordData, 4);
                        break;
                    }
                case 249:
                    {
                        ReadRecordData();
                        // Capped the same way as in ReadFormulas, and the info list is restarted
                        // for the 246 records that follow.
                        int length = Math.Min((int)BitConverter.ToUInt16(recordData, 0), Math.Max(recordData.Length - 4, 0));
                        field.aqog = new byte[length];
                        Array.Copy(recordData, 4, field.aqog, 0, length);
                        field.aqoh = new ArrayList();
                        break;
                    }
                case 443:
                    ReadRecordData();
                    field.aqoi = BitConverter.ToUInt16(recordData, 0);
                    break;
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Sends a value to the range's list when aqpj() is true and to the format's own list
    /// otherwise. If the target list does not exist, the value is dropped.
    /// </summary>
    private static void AddItem(ChartFormat2 field, PendingWriteState item)
    {
        if (field.aqpj())
        {
            if (field.aqol != null && field.aqol.dst != null)
                field.aqol.dst.Add(item);
        }
        else if (field.aqoe != null)
        {
            field.aqoe.Add(item);
        }
    }

    /// <summary>
    /// Assigns values by their position after the 216 record: a double or date at position 0 or 1
    /// goes to the range's first or second value, and a double or 16-bit value at position 2 goes
    /// to dsz. Later doubles and dates go to the format's list. The first record of any other type
    /// is stepped back over and ends the method.
    /// </summary>
    private void ReadGroupRange(ChartFormat2 field)
    {
        int index = 0;
        while (!stream.bbll())
        {
            recordType = stream.bblo(buffer);
            ushort type = recordType;
            PendingWriteState item;

            switch (type)
            {
                case 201:
                    ReadRecordData();
                    item = new PendingWriteState();
                    item.Value = BitConverter.ToDouble(recordData, 0);
                    if (index == 0)
                        field.aqol.dsx = (double)item.Value;
                    else if (index == 1)
                        field.aqol.dsy = (double)item.Value;
                    else if (index == 2)
                        field.aqol.dsz = (double)item.Value;
                    else if (field.aqoe != null)
                        field.aqoe.Add(item);
                    break;
                case 204:
                    {
                        ReadRecordData();
                        // A 16-bit value counts toward the position even when it is not stored,
                        // since only position 2 keeps it.
                        int step = BitConverter.ToInt16(recordData, 0);
                        if (index == 2)
                            field.aqol.dsz = step;
                        break;
                    }
                case 206:
                    ReadRecordData();
                    item = new PendingWriteState();
                    item.Value = ReadDateTime(recordData, 0);
                    if (index == 0)
                        field.aqol.dsv = (DateTime)item.Value;
                    else if (index == 1)
                        field.aqol.dsw = (DateTime)item.Value;
                    else if (field.aqoe != null)
                        field.aqoe.Add(item);
                    break;
                default:
                    stream.bblm(-2);
                    return;
            }
            index++;
        }
    }

    /// <summary>
    /// Builds a RecordTable2 sized from context.ameg and context.amee and stores it in context.amej
    /// before reading. Each type 200 record starts the next row; value records of types 201 to 207
    /// then fill that row's fields whose value flag is false, left to right. Rows past
    /// table.Rows.Count are read but not stored.
    /// </summary>
    private void ReadItems()
    {
        RecordTable2 table = new RecordTable2(context, context.ameg, context.amee);
        context.amej = table;
        table.ResetBuffers();
        int flagCount = table.CountFlags();
        int fieldCount = context.amee;
        bool[] valueFlags = table.ValueFlags;
        bool[] nullFlags = table.NullFlags;
        // Starts at -1 so the first type 200 record fills row 0.
        int rowIndex = -1;
        int column = 0;

        while (!stream.bbll())
        {
            recordType = stream.bblo(buffer);
            ushort type = recordType;
            if (type == 10)
            {
                stream.bblm(2);
                return;
            }

            switch (type)
            {
                case 200:
                    {
                        column = 0;
                        rowIndex++;
                        ReadRecordData();
                        if (rowIndex >= table.Rows.Count)
                            break;

                        object[] row = (object[])table.Rows[rowIndex];
                        int position = 0;
                        int index = 0;
                        // Only fields whose value flag is set take bytes here. If the length
                        // differs from the flag count, a field with its null flag set takes a
                        // 2-byte value and the others take one byte. Two such fields, the first
                        // with its null flag set, read bytes 0 to 1 and then byte 2 of a 3-byte
                        // record.
                        if (recordLength != flagCount)
                        {
                            while (position < recordLength)
                            {
                                if (index < fieldCount && !valueFlags[index])
                                {
                                    index++;
                                    continue;
                                }
                                if (index >= nullFlags.Length)
                                    break;
                                if (nullFlags[index])
                                {
                                    row[index++] = (int)BitConverter.ToUInt16(recordData, position);
                                    position++;
                                }
                                else
                                {
                                    row[index++] = (int)recordData[position];
                                }
                                position++;
                            }
                        }
                        else
                        {
                            // When the length equals the flag count, each byte is one value.
                            while (position < recordLength)
                            {
                                if (index < fieldCount && !valueFlags[index])
                                {
                                    index++;
                                    continue;
                                }
                                row[index++] = (int)recordData[position];
                                position++;
                            }
                        }
                        break;
                    }
                case 201:
                case 202:
                case 205:
                case 206:
                case 207:
                    {
                        // Moves past fields filled by the row record. With value flags [true,
                        // false, true, false], successive values land in columns 1 and 3.
                        while (column < fieldCount && valueFlags[column])
                            column++;
                        ReadRecordData();
                        if (rowIndex >= table.Rows.Count)
                            break;

                        object[] values = (object[])table.Rows[rowIndex];
                        if (column >= values.Length)
                            break;

                        switch (type)
                        {
                            case 201:
                                values[column++] = BitConverter.ToDouble(recordData, 0);
                                break;
                            case 202:
                                values[column++] = recordData[0] != 0;
                                break;
                            case 205:
                                {
                                    string text = null;
                                    if (recordData[2] != 0)
                                        text = Encoding.Unicode.GetString(recordData, 3, recordData.Length - 3);
                                    else
                                        text = Encoding.ASCII.GetString(recordData, 3, recordData.Length - 3);
                                    values[column++] = text;
                                    break;
                                }
                            case 206:
                                values[column++] = ReadDateTime(recordData, 0);
                                break;
                            case 207:
                                values[column++] = null;
                                break;
                        }
                        break;
                    }
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the 2-byte length and then that many payload bytes into a new array. A zero length
    /// reads nothing and keeps the previous recordData.
    /// </summary>
    private void ReadRecordData()
    {
        recordLength = stream.bblo(buffer);
        if (recordLength == 0)
            return;
        recordData = new byte[recordLength];
        stream.bblm(recordData);
    }

    /// <summary>
    /// Reads the length and moves the stream past that many bytes, consuming a record whose payload
    /// is not needed.
    /// </summary>
    private void SkipRecord()
    {
        recordLength = stream.bblo(buffer);
        stream.bblm((int)recordLength);
    }

    /// <summary>
    /// Year and month are 16-bit values at offset and offset+2, and day, hour, minute and second
    /// are bytes at +4 to +7. A zero day gives midnight on the first of the month. Values outside
    /// DateTime's ranges make its constructor throw ArgumentOutOfRangeException.
    /// </summary>
    private DateTime ReadDateTime(byte[] data, int offset)
    {
        int year = BitConverter.ToUInt16(data, offset);
        int month = BitConverter.ToUInt16(data, 2 + offset);
        byte day = data[4 + offset];
        DateTime value = new DateTime(1900, 1, 1);
        if (day != 0)
            value = new DateTime(year, month, data[4 + offset], data[5 + offset], data[6 + offset], data[7 + offset]);
        else
            value = new DateTime(year, month, 1);
        return value;
    }
}
