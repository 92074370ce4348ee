/*
 * Reads a stream of binary records through the cursor and sends each record type it knows to a
 * reader method, skipping the body of any other type by its length, until record type 132 ends the
 * walk. Each reader loads its record bytes through source.hqd into the shared data field and
 * writes decoded values into the workbook, the sheet context or the maps held on source.hqb.
 * ReadStyles, ReadDocumentProperties and ReadExtensions each consume a nested run of records up to
 * their own closing type, and the outer loop then resumes after that closing record. The readers
 * rely on the cursor and table that Process stores.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

internal partial class SheetRecordReader2
{
    private Workbook3 workbook;
    /// <summary>
    /// Taken once from workbook.afnh() in the constructor; several readers call workbook.afnh()
    /// again instead of using this field.
    /// </summary>
    private SheetContext3 context;
    /// <summary>
    /// Scratch state shared by every reader: each reader overwrites recordType and data for the
    /// record it is handling.
    /// </summary>
    private int recordType;
    private int recordLength;
    private byte[] data;
    private ReadSource source;
    private IRecordCursor cursor;
    private RecordTable table;

    internal SheetRecordReader2(ReadSource A_0)
    {
        source = A_0;
        workbook = A_0.hqa;
        context = workbook.afnh();
    }

    internal void Process(IRecordCursor A_0, RecordTable A_1)
    {
        table = A_1;
        cursor = A_0;
        // The loop exits only on record type 132 or when a reader throws.
        while (true)
        {
            recordType = cursor.uou();
            switch (recordType)
            {
                case 39:
                    ReadDefinedName();
                    break;
                case 132:
                    cursor.uox(1L);
                    return;
                case 135:
                    ReadDocumentProperties();
                    break;
                case 143:
                    ReadStyles();
                    break;
                case 153:
                    ReadFormatting();
                    break;
                case 353:
                    ReadExtensions();
                    break;
                case 386:
                    ReadFileEntry();
                    break;
                case 534:
                    ReadSheetOptions();
                    break;
                case 549:
                    ReadSheetTag();
                    break;
                default:
                    // Unknown records are skipped by their length, and a zero length makes no skip
                    // call.
                    recordLength = cursor.uov();
                    if (recordLength != 0)
                    {
                        cursor.uox((long)recordLength);
                    }
                    break;
            }
        }
    }

    private void ReadSheetOptions()
    {
        data = source.hqd(cursor);
        SheetContext3 sheet = workbook.afnh();
        // Layout: bytes 0-1 hold a 16-bit value, and bits 0 and 1 of byte 4 are two flags. For
        // example, byte 4 equal to 3 sets both flags.
        sheet.tbd(BitConverter.ToUInt16(data, 0));
        bool firstFlag = (data[4] & 1) != 0;
        bool secondFlag = (data[4] & 2) != 0;
        sheet.tbd(firstFlag);
        sheet.tbk(secondFlag);
    }

    private void ReadFileEntry()
    {
        data = source.hqd(cursor);
        FileEntry entry = new FileEntry();
        // The int at byte 0 goes through ValueFormatter.anha, and the name string starts at byte
        // 4.
        int value = BitConverter.ToInt32(data, 0);
        entry.asbs = ValueFormatter.anha(value);
        int offset = 4;
        string name = BinaryHelper2.avfz(data, ref offset);
        Hashtable known = source.hqb.ReadRowMap();
        // The name must already be a key in ReadRowMap; otherwise the record is rejected before
        // anything is added to ayoy.
        if (!known.ContainsKey(name))
        {
            throw new SpreadsheetException(ErrorCode.ErrorInvalidSheetPropertyType, "_font." + name + "_");
        }
        entry.asbu = name;
        source.hqb.ayoy.Add(entry);
    }

    private void ReadSheetTag()
    {
        data = source.hqd(cursor);
        context.tbs((object)BinaryHelper2.avfx(data, 0));
    }

    private void ReadDefinedName()
    {
        data = source.hqd(cursor);
        AreaReference reference = new AreaReference(context);
        // Layout: bytes 0-3 are read as an int and cut to 16 bits, byte 4 is a single byte, and
        // bytes 5-8 are an int stored plus one, so a stored 0 becomes 1. Strings begin at byte 9.
        reference.aadl((ushort)BitConverter.ToInt32(data, 0));
        reference.aadl(data[4]);
        reference.aadl(BitConverter.ToInt32(data, 5) + 1);
        int offset = 9;
        if ((int)reference.aadl() != 0)
        {
            reference.aaec(BinaryHelper2.avfz(data, ref offset));
        }
        else
        {
            reference.aadz(BinaryHelper2.avfz(data, ref offset));
        }
        // Two length-prefixed blocks follow the string, and the sums are done in long so large
        // lengths cannot wrap. This first check also makes sure the second length field, which
        // ends at offset+8+formulaLength, lies inside data.
        int formulaLength = BitConverter.ToInt32(data, offset);
        if (formulaLength < 0 || (long)offset + 8L + formulaLength > data.Length)
        {
            throw new SpreadsheetException(ErrorCode.ErrorInvalidSheetPropertyType, "_XLSBBrokenFile_");
        }
        int extraLength = BitConverter.ToInt32(data, offset + 4 + formulaLength);
        if (extraLength < 0 || (long)offset + 8L + formulaLength + extraLength > data.Length)
        {
            throw new SpreadsheetException(ErrorCode.ErrorInvalidSheetPropertyType, "_XLSBBrokenFile_");
        }
        // The copy keeps both 4-byte length fields with their bodies. For example, with offset 20,
        // formulaLength 10 and extraLength 3, it copies 21 bytes from byte 20 and leaves offset at
        // 41.
        reference.aadn(new byte[formulaLength + 8 + extraLength]);
        Array.Copy(data, offset, reference.aadm(), 0, formulaLength + 8 + extraLength);
        offset += formulaLength + 8 + extraLength;
        reference.aadw(BinaryHelper2.avfz(data, ref offset));
        // Four more strings are present only when aaei() is true and aadt() is false.
        if (reference.aaei() && !reference.aadt())
        {
            reference.aadp(BinaryHelper2.avfz(data, ref offset));
            reference.aadr(BinaryHelper2.avfz(data, ref offset));
            reference.aadt(BinaryHelper2.avfz(data, ref offset));
            reference.aads(BinaryHelper2.avfz(data, ref offset));
        }
        // Every name is registered here, before the early returns. Only names whose aadl() is zero
        // and whose text is Print_Area or Print_Titles also change a sheet.
        context.tbi().qoy(reference, false);
        if ((int)reference.aadl() != 0)
        {
            return;
        }
        string name = reference.aadz();
        if (name == null)
        {
            return;
        }
        string first;
        string second;
        if (name == "Print_Area")
        {
            // aaej() is used as a 1-based sheet position, hence the minus one. A value of zero or
            // less, or aaeh() being true, means no sheet is touched.
            if (reference.aaej() <= 0 || reference.aaeh())
            {
                return;
            }
            Cell6 cell = context.tbz(reference.aaej() - 1).lop();
            // Print_Area passes true and uses only the first output, while Print_Titles passes
            // false and uses both.
            RowReader.aoxi(reference, true, out first, out second);
            cell.wfn(first);
            cell.wgo(false);
        }
        else if (name == "Print_Titles")
        {
            if (reference.aaej() <= 0 || reference.aaeh())
            {
                return;
            }
            Cell6 cell = context.tbz(reference.aaej() - 1).lop();
            RowReader.aoxi(reference, false, out first, out second);
            cell.wfu(first);
            cell.wfs(second);
            cell.wfw(false);
        }
    }

    private void ReadExtensions()
    {
        // Builds a fresh collection attached to the sheet context and fills it until record type
        // 354 appears. The entry variable tracks the most recent SheetEntry, so record type 361
        // attaches its format to whichever entry came last.
        cursor.uox(1L);
        RecordCollection3 collection = new RecordCollection3();
        workbook.afnh().tbd(collection);
        SheetEntry entry = null;
        bool started = false;
        while (true)
        {
            recordType = cursor.uou();
            switch (recordType)
            {
                case 354:
                    cursor.uox(1L);
                    // When no 357 record appeared, closing appends a CTFLDTTM entry here. Either
                    // way, tcn receives at least one collection index.
                    if (!started)
                    {
                        entry = new SheetEntry(CellKind5.CTFLDTTM);
                        collection.AddItem(entry);
                        context.tcn(collection.Count - 1);
                    }
                    return;
                case 355:
                {
                    data = source.hqd(cursor);
                    // The key at byte 0 selects an ExtensionItem. Its path gives both the "_name_"
                    // stream checked for a record map and the "_path" stream the object reader
                    // parses.
                    string key = BinaryHelper2.avga(data, 0);
                    ExtensionItem item = (ExtensionItem)source.hqb.RowMap()[key];
                    Hashtable recordMap = null;
                    string fileName = Path.GetFileName(item.abrl);
                    string mapName = "_" + fileName + "_";
                    // When gmq returns -1, no map stream exists and the object reader receives a
                    // null map.
                    if (table.gmq(mapName, false) != -1)
                    {
                        XmlTextReader reader = ReadSource.hqd(table, mapName);
                        recordMap = XmlRecordReader.ReadRecordMap(reader);
                        reader.Close();
                    }
                    string objectName = "_" + item.abrl;
                    entry = new SheetEntry(CellKind5.CTOLEOBJ);
                    spr5452 objectReader = new spr5452(source, entry);
                    objectReader.hrw(ReadSource.hqe(table, objectName), recordMap);
                    collection.AddItem(entry);
                    break;
                }
                case 357:
                    cursor.uox(1L);
                    started = true;
                    entry = new SheetEntry(CellKind5.CTFLDTTM);
                    collection.AddItem(entry);
                    context.tcn(collection.Count - 1);
                    break;
                case 358:
                    cursor.uox(1L);
                    entry = new SheetEntry(CellKind5.CTLHEADER);
                    collection.AddItem(entry);
                    break;
                case 361:
                {
                    data = source.hqd(cursor);
                    string format = BinaryHelper2.avga(data, 0);
                    CellFormat6 cellFormat = new CellFormat6(entry);
                    cellFormat.axtg(format);
                    entry.aoii().Add(cellFormat);
                    break;
                }
                case 362:
                    ReadRanges();
                    break;
                case 667:
                    cursor.uox(1L);
                    entry = new SheetEntry(CellKind5.CTQUERY);
                    collection.AddItem(entry);
                    break;
                default:
                    // Other records inside the extension run are skipped by their length.
                    recordLength = cursor.uov();
                    cursor.uox((long)recordLength);
                    break;
            }
        }
    }

    private void ReadRanges()
    {
        // Clearing first makes each record replace earlier ranges rather than add to them.
        context.tci().Clear();
        data = source.hqd(cursor);
        int count = BitConverter.ToInt32(data, 0);
        // Each range takes 12 bytes after the 4-byte count. For example, a 40-byte record allows
        // at most (40-4)/12 = 3 ranges.
        if (count > (data.Length - 4) / 12)
        {
            throw new SpreadsheetException(ErrorCode.ErrorInvalidSheetPropertyType, "_XLSBBrokenFile_");
        }
        for (int i = 0; i < count; i++)
        {
            int first = BitConverter.ToInt32(data, 4 + i * 12);
            int second = BitConverter.ToInt32(data, 8 + i * 12);
            int third = BitConverter.ToInt32(data, 12 + i * 12);
            // Each of the three ints is cut to 16 bits.
            context.tci().mdq((ushort)first, (ushort)second, (ushort)third);
        }
    }

    internal void ReadFormatting()
    {
        FontAttributes attributes = workbook.afmk.huo;
        data = source.hqd(cursor);
        // Bit 0 can only switch zpq on; a clear bit leaves the earlier setting as it is.
        if ((data[0] & 1) != 0)
        {
            workbook.afmz().zpq(true);
        }
        // The fields are stored as decimal strings. pff takes bits 7-8 of the 16-bit value at byte
        // 0, mask 384, giving 0 to 3; on a little-endian machine, bytes 0x80 0x01 give 0x0180,
        // which yields 3.
        attributes.pfd = ((data[0] & 8) >> 3).ToString();
        attributes.pff = ((BitConverter.ToInt16(data, 0) & 384) >> 7).ToString();
        attributes.pfe = ((data[1] & 4) >> 2).ToString();
        attributes.pfg = ((data[1] & 8) >> 3).ToString();
        attributes.pfc = BitConverter.ToInt32(data, 4).ToString();
        int offset = 8;
        string name = BinaryHelper2.avfz(data, ref offset);
        // An empty name leaves the current value unchanged.
        if (name.Length > 0)
        {
            workbook.afnh().tbk(name);
        }
    }

    internal void ReadDocumentProperties()
    {
        // Record type 136 closes the run, and any type other than 158 inside it is rejected.
        cursor.uox(1L);
        while (true)
        {
            recordType = cursor.uou();
            if (recordType == 136)
            {
                cursor.uox(1L);
                return;
            }
            if (recordType != 158)
            {
                throw new SpreadsheetException(ErrorCode.ErrorInvalidSheetPropertyType, "_XLSBBrokenFile_");
            }
            data = source.hqd(cursor);
            int index = 0;
            // Seven 4-byte ints sit at bytes 0-24, and a flag byte follows at byte 28. zqi and zqp
            // are set first from ints and then again from flag bits.
            context.tby().afmz().zpz(BitConverter.ToInt32(data, index));
            index += 4;
            context.tby().afmz().zqp(BitConverter.ToInt32(data, index));
            index += 4;
            context.tby().afmz().zpq(BitConverter.ToInt32(data, index));
            index += 4;
            context.tby().afmz().zqi(BitConverter.ToInt32(data, index));
            index += 4;
            context.tby().afmz().zpr(BitConverter.ToInt32(data, index));
            index += 4;
            context.tbj(BitConverter.ToInt32(data, index));
            index += 4;
            context.taz(BitConverter.ToInt32(data, index));
            index += 4;
            // Bits 0, 2, 3, 4 and 5 are read; bit 1 is not.
            context.tby().afmz().zqi((data[index] & 1) != 0);
            context.tby().afmz().zqq((data[index] & 4) != 0);
            context.tby().afmz().zqb((data[index] & 8) != 0);
            context.tby().afmz().zqr((data[index] & 16) != 0);
            context.tby().afmz().zqp((data[index] & 32) != 0);
        }
    }

    internal void ReadStyles()
    {
        cursor.uox(1L);
        // tdg runs once before the sheet records. Record type 144 closes the run, and any type
        // other than 156 is rejected.
        workbook.afnh().tdg();
        // Counts the 156 records from zero; each one's position becomes its key in LinkMap.
        int sheetIndex = 0;
        while (true)
        {
            recordType = cursor.uou();
            if (recordType == 144)
            {
                cursor.uox(1L);
                return;
            }
            if (recordType != 156)
            {
                throw new SpreadsheetException(ErrorCode.ErrorInvalidSheetPropertyType, "_XLSBBrokenFile_");
            }
            data = source.hqd(cursor);
            // Layout: byte 0 is a mode, bytes 4-7 an id, and two strings follow from byte 8.
            int offset = 4;
            int sheetId = BitConverter.ToInt32(data, offset);
            offset += 4;
            string relationId = BinaryHelper2.avfz(data, ref offset);
            string sheetName = BinaryHelper2.avfz(data, ref offset);
            Workbook2 sheet = workbook.afnh().taz(sheetName);
            sheet.llt = new RecordBuffer(sheet);
            // Mode 1 or 2 calls lmt with a different second argument, and any other mode leaves
            // the sheet as it is.
            if (data[0] == 1)
            {
                sheet.lmt(false, false);
            }
            else if (data[0] == 2)
            {
                sheet.lmt(false, true);
            }
            ParseContext parseContext = new ParseContext((LinkTable)null, sheet);
            parseContext.hvb = sheet;
            parseContext.huy = sheetIndex;
            parseContext.huz = sheetId.ToString();
            parseContext.hva = relationId;
            source.hqb.LinkMap().Add(sheetIndex, parseContext);
            sheetIndex++;
        }
    }
}
