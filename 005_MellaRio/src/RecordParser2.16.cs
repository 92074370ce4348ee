/*
 * Decodes typed binary records for a CellBlock2 and fills the block's fields with what they hold.
 * LoadSheetRecords and ReadSheetTable each fetch a MemoryStream from a RecordTable, keyed by a
 * string built from block.amds, and remove that entry from the table. LoadSheetRecords then keeps
 * every raw record in a list on the block. ReadSheetTable first resolves the records already
 * stored in block.amea, then walks the stream with ParseStream, which hands work to
 * ReadPivotCacheRecords, ReadCacheFields, ReadGroupingValues and ReadDataRows. All of these
 * readers share the stream, recordType, recordLength and recordData fields, so a reader that meets
 * a type it does not handle steps back over it and leaves it for its caller.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal partial class RecordParser2
{
    /// <summary>
    /// Type of the record most recently read. The stream readers set it from bbkt, and
    /// ResolveExternalReferences sets it from the first two bytes of each stored array. ReadChunk
    /// passes it on to the chunk reader.
    /// </summary>
    private ushort recordType;
    /// <summary>
    /// Payload length of the last record that was read or skipped. ReadDataRows compares it with
    /// the builder's row length to choose how a row record is unpacked.
    /// </summary>
    private ushort recordLength;
    /// <summary>
    /// Two-byte scratch buffer passed to bbkt every time a record type or length is read, so
    /// reading a header allocates nothing new.
    /// </summary>
    private byte[] headerBuffer;
    /// <summary>
    /// Bytes of the current record. ReadRecord does not replace it when a length is zero, so after
    /// an empty record it still holds the previous record's bytes.
    /// </summary>
    private byte[] recordData;
    /// <summary>
    /// Block being filled. Both entry points set it only after a stream has been found, and the
    /// private readers use it without a null check.
    /// </summary>
    private CellBlock2 cellBlock;
    /// <summary>
    /// Cursor over the found MemoryStream. CollectRecords and ParseStream each create a new one,
    /// and every nested reader advances that same instance.
    /// </summary>
    private RecordStream2 stream;
    /// <summary>
    /// Context used to resolve sheet names, defined names and the date setting. It is set together
    /// with cellBlock.
    /// </summary>
    private WorkbookContext workbook;
    private ChunkReader chunkReader;

    // Methods
    internal RecordParser2()
    {
        // Sized to two bytes because bbkt reads each type and length through this buffer and
        // returns it as a ushort.
        this.headerBuffer = new byte[2];
    }

    /// <summary>
    /// Fills block.ameh with the raw records of the block's stream. It returns without touching the
    /// block when there is no table or no stream under the block's key.
    /// </summary>
    internal void LoadSheetRecords(CellBlock2 block, WorkbookContext context, ChunkReader reader)
    {
        this.chunkReader = reader;
        RecordContainer container = reader.ahdx;
        // The table is fetched through wjl with the value from the enumerator helper.
        // ReadSheetTable passes 19 instead of 10, so the two entry points read from different
        // tables.
        RecordTable table = container.lxv().wjl(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        if (table == null)
        {
            return;
        }
        // The key comes from block.amds, so the block must carry that value before either entry
        // point is called.
        string key = NumberFormatter2.aubh(block.amds);
        MemoryStream data = table.wjm(key);
        if (data == null)
        {
            return;
        }
        this.cellBlock = block;
        // Removing the entry means a second call for the same block finds no stream and returns
        // early, so each stream is consumed only once.
        table.Remove((object)key);
        this.workbook = context;
        this.CollectRecords(data);
    }

    /// <summary>
    /// Collects the records up to the first type 10 as byte arrays. The list is assigned to
    /// cellBlock.ameh before it is filled, so the block holds the same list that grows here.
    /// </summary>
    private void CollectRecords(MemoryStream data)
    {
        ArrayList records = new ArrayList();
        this.cellBlock.ameh = records;
        this.stream = new RecordStream2(data);
        while (true)
        {
            // bbkt reads the two-byte type. The loop has no end-of-stream test, so it stops only
            // when it reaches a type 10.
            this.recordType = this.stream.bbkt(this.headerBuffer);
            ushort type = this.recordType;
            if (type == 10)
            {
                // Steps back two bytes, the size of the type just read, so the terminator can be
                // read again from this position.
                this.stream.bbkr(-2);
                return;
            }
            // The chunk reader reads the whole record for this type, so this loop never reads a
            // length itself.
            this.ReadChunk();
            records.Add((object)this.recordData);
        }
    }

    /// <summary>
    /// Asks the chunk reader to read the record at the stream position for recordType, then takes
    /// the resulting bytes from ahgj into recordData.
    /// </summary>
    private void ReadChunk()
    {
        this.chunkReader.aheb(this.stream, (int)this.recordType);
        this.recordData = this.chunkReader.ahgj();
    }

    /// <summary>
    /// Same lookup and one-time removal as LoadSheetRecords, on a different table. The order
    /// matters: the stored records in cellBlock.amea are resolved against the workbook before
    /// ParseStream reads the stream.
    /// </summary>
    internal void ReadSheetTable(CellBlock2 block, WorkbookContext context, ChunkReader reader)
    {
        this.chunkReader = reader;
        RecordContainer container = reader.ahdx;
        RecordTable table = container.lxv().wjl(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        if (table == null)
        {
            return;
        }
        string key = NumberFormatter2.aubh(block.amds);
        MemoryStream data = table.wjm(key);
        if (data == null)
        {
            return;
        }
        this.cellBlock = block;
        table.Remove((object)key);
        this.workbook = context;
        this.ResolveExternalReferences();
        this.ParseStream(data);
    }

    /// <summary>
    /// Expands a path whose first character is a marker. Markers 0 and 2 return the rest of the
    /// string, any other first character returns the input unchanged, and marker 1 starts a walk
    /// over the characters in which codes 1 to 8 are replaced by pieces of the context or
    /// DateConverter values. Null or empty input returns null.
    /// </summary>
    internal string BuildFilePath(EvaluationContext context, string encodedPath)
    {
        if (encodedPath == null || encodedPath == "")
        {
            return null;
        }
        string path = encodedPath;
        StringBuilder builder = new StringBuilder();
        char[] chars = path.ToCharArray();
        int kind = chars[0];
        int index;
        switch (kind)
        {
            case 0:
            case 2:
                return encodedPath.Substring(1);
            case 1:
                index = 1;
                break;
            default:
                return encodedPath;
        }
        // Walk for marker 1. Each pass handles one character, and case 1 also consumes the
        // character after it.
        while (index < chars.Length)
        {
            int code = chars[index];
            switch (code)
            {
                // Code 1 with a following '@' drops the '@' and appends only the fixed string.
                // With any other following character, that character is appended, then the fixed
                // string.
                case 1:
                    if (chars[index + 1] != '@')
                    {
                        builder.Append(chars[index + 1]);
                        index++;
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    }
                    else
                    {
                        index++;
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    }
                    break;
                // Code 2 appends the root of context.afop(), computed by Path.GetPathRoot.
                case 2:
                    if (context.afop() == null)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    }
                    else
                    {
                        builder.Append(Path.GetPathRoot(context.afop()));
                    }
                    break;
                // Code 3 inserts afop() only when nothing has been built yet, so it can add that
                // text only at the front.
                case 3:
                    if (context.afop() == null || builder.Length != 0)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    }
                    else
                    {
                        builder.Append(context.afop());
                    }
                    break;
                // Code 4 keeps afop() up to and including its last backslash. For example
                // "C:\data\book.xls" gives "C:\data\". When there is no backslash, or the
                // backslash is the last character, afop() is appended whole.
                case 4:
                    if (context.afop() == null)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    }
                    else
                    {
                        int slash = context.afop().LastIndexOf('\\');
                        if (slash == -1 || slash == context.afop().Length - 1)
                        {
                            builder.Append(context.afop());
                        }
                        else
                        {
                            builder.Append(context.afop().Substring(0, slash + 1));
                        }
                    }
                    break;
                // Code 5 adds nothing, so the marker is just dropped.
                case 5:
                    break;
                case 6:
                    if (DateConverter.avfs() != null)
                    {
                        builder.Append(DateConverter.avfs());
                    }
                    break;
                case 7:
                    if (DateConverter.avft() != null)
                    {
                        builder.Append(DateConverter.avft());
                    }
                    break;
                case 8:
                    if (DateConverter.avfu() != null)
                    {
                        builder.Append(DateConverter.avfu());
                    }
                    break;
                default:
                    if (index == 1 && context.afop() != null)
                    {
                        builder.Append(context.afop());
                    }
                    builder.Append(chars[index]);
                    break;
            }
            index++;
        }
        return builder.ToString();
    }

    /// <summary>
    /// Reads a string made of a two-byte count at offset, a flag byte, then the characters, always
    /// taken from recordData. A count of zero returns null. For example 03 00 00 'a' 'b' 'c' reads
    /// as "abc".
    /// </summary>
    private string ReadString(byte[] data, int offset)
    {
        int length = BitConverter.ToUInt16(this.recordData, offset);
        string text = null;
        if (length == 0)
        {
            return null;
        }
        // Flag 0 means one byte per character read as ASCII. Any other flag means UTF-16, so the
        // byte count is twice the character count.
        if (this.recordData[offset + 2] == 0)
        {
            text = Encoding.ASCII.GetString(this.recordData, offset + 3, length);
        }
        else
        {
            text = Encoding.Unicode.GetString(this.recordData, offset + 3, length * 2);
        }
        // A leading '\x0002' is dropped from the result.
        if (text[0] != '\x0002')
        {
            return text;
        }
        return text.Substring(1);
    }

    /// <summary>
    /// Turns the records stored in cellBlock.amea into references, value rows and column lists.
    /// Type 81 and 82 records become ExtensionInfo entries, 208 sizes the arrays, 209 and the
    /// records after it fill one value row, 210 fills one column list, and 2148 passes bytes on.
    /// These arrays start with the type at offset 0 and their fields start at offset 4, so a field
    /// sits four bytes later here than in the stream readers.
    /// </summary>
    private void ResolveExternalReferences()
    {
        if (this.cellBlock.amea == null)
        {
            return;
        }
        ArrayList references = new ArrayList();
        // tableIndex counts the 210 lists and rowIndex counts the 209 rows, each indexing into the
        // arrays that a 208 record allocated.
        int tableIndex = 0;
        int rowIndex = 0;
        int index = 0;
        while (index < this.cellBlock.amea.Count)
        {
            this.recordData = (byte[])this.cellBlock.amea[index];
            this.recordType = BitConverter.ToUInt16(this.recordData, 0);
            ushort type = this.recordType;
            switch (type)
            {
                // Reference to an area. A sheet name at offset 10 picks the sheet, and an empty
                // name means this workbook context. If the sheet cannot be found, the method
                // returns at once, leaving amea set and amdf unassigned.
                case 81:
                {
                    string sheetName = this.ReadString(this.recordData, 10);
                    WorkbookContext sheet;
                    if (sheetName == null || sheetName == "")
                    {
                        sheet = this.workbook;
                    }
                    else
                    {
                        sheet = this.workbook.lnj().tby(sheetName);
                    }
                    if (sheet == null)
                    {
                        return;
                    }
                    int firstRow = BitConverter.ToUInt16(this.recordData, 4);
                    int lastRow = BitConverter.ToUInt16(this.recordData, 6);
                    int firstColumn = this.recordData[8];
                    int lastColumn = this.recordData[9];
                    // Counts are inclusive. Rows 2 through 5 with columns 1 through 1 give 4 rows
                    // and 1 column.
                    CellRange3 range = new CellRange3(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, this.workbook.lnm());
                    string reference;
                    // The sheet name is wrapped in the fixed string on both sides only when
                    // NameValidator2.bbjm accepts it. Otherwise name, separator and range text are
                    // simply joined.
                    if (!NameValidator2.bbjm(sheet.lns()))
                    {
                        reference = sheet.lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + range.ReferenceText;
                    }
                    else
                    {
                        reference = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + sheet.lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + range.ReferenceText;
                    }
                    ExtensionInfo info = new ExtensionInfo(this.cellBlock, sheet, reference);
                    // Both akhu and akhv get the same range object.
                    info.akhu = range;
                    info.akhv = range;
                    references.Add((object)info);
                    break;
                }
                // Reference through a defined name. The name length is the byte at offset 4 and
                // the characters start at 6. ReadCharacters moves offset past them, so the
                // sheet-name string is read right after the name.
                case 82:
                {
                    int offset = 6;
                    string name = this.ReadCharacters(ref offset, (int)this.recordData[4]);
                    // The name is shortened by one leading character when it starts with the fixed
                    // string.
                    if (name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
                    {
                        name = name.Substring(1);
                    }
                    string sheetName = this.ReadString(this.recordData, offset);
                    bool useWorkbook = sheetName == null || sheetName == "";
                    bool isGlobal = false;
                    WorkbookContext sheet;
                    if (useWorkbook)
                    {
                        sheet = this.workbook;
                    }
                    else
                    {
                        sheet = this.workbook.lnj().tby(sheetName);
                    }
                    if (sheet == null)
                    {
                        return;
                    }
                    // A sheet-scoped lookup uses the sheet's index, and -1 stands for the
                    // workbook. If nothing is found, qpp retries by name alone, and isGlobal
                    // records that the fallback was used.
                    int sheetIndex = useWorkbook ? -1 : sheet.lpx();
                    Formula3 definedName = this.workbook.lnj().tbx().qpo(name, sheetIndex);
                    if (definedName == null)
                    {
                        isGlobal = true;
                        definedName = this.workbook.lnj().tbx().qpp(name);
                    }
                    // An unknown name, or a name without a range, is stored in amee and processing
                    // stops at once, so later records in amea are not read.
                    if (definedName == null)
                    {
                        this.cellBlock.amee = name;
                        return;
                    }
                    // For a name found by the fallback, the sheet that the name itself points to
                    // replaces the one named in the record.
                    if (isGlobal && definedName.aaet() != null)
                    {
                        sheet = definedName.aaet().Sheet;
                    }
                    CellRange3 range = definedName.aafd();
                    if (range == null)
                    {
                        this.cellBlock.amee = name;
                        return;
                    }
                    // With no sheet name the reference is the bare name. Otherwise it is rebuilt
                    // from the sheet and range, like a type 81 record.
                    string reference = name;
                    if (!useWorkbook)
                    {
                        if (!NameValidator2.bbjm(sheet.lns()))
                        {
                            reference = sheet.lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + range.ReferenceText;
                        }
                        else
                        {
                            reference = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + sheet.lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + range.ReferenceText;
                        }
                    }
                    ExtensionInfo info = new ExtensionInfo(this.cellBlock, sheet, reference);
                    info.akhu = range;
                    info.akhv = range;
                    references.Add((object)info);
                    break;
                }
                // Sizes the jagged arrays. amdh gets the count at offset 4. Bit 0x80 of byte 9
                // sets amdi, and then amdg has a single row; otherwise amdg gets the row count at
                // offset 8.
                case 208:
                    this.cellBlock.amdh = new int[(int)BitConverter.ToInt16(this.recordData, 4)][];
                    this.cellBlock.amdi = (this.recordData[9] & 128) != 0;
                    if (this.cellBlock.amdi)
                    {
                        this.cellBlock.amdg = new string[1][];
                    }
                    else
                    {
                        this.cellBlock.amdg = new string[(int)BitConverter.ToInt16(this.recordData, 8)][];
                    }
                    break;
                // A value row. Its count is at offset 4, and the next that many stored records are
                // its values. The row is kept only while rowIndex is within amdg.
                case 209:
                {
                    string[] values = new string[(int)BitConverter.ToUInt16(this.recordData, 4)];
                    if (this.cellBlock.amdg != null && rowIndex < this.cellBlock.amdg.Length)
                    {
                        this.cellBlock.amdg[rowIndex] = values;
                    }
                    // Moves to the first value record. The inner loop stops early when amea runs
                    // out.
                    index++;
                    for (int column = 0; column < values.Length; column++)
                    {
                        if (index + column >= this.cellBlock.amea.Count)
                        {
                            break;
                        }
                        this.recordData = (byte[])this.cellBlock.amea[index + column];
                        this.recordType = BitConverter.ToUInt16(this.recordData, 0);
                        ushort valueType = this.recordType;
                        switch (valueType)
                        {
                            case 201:
                                // Doubles are stored as text formatted by ToString.
                                values[column] = BitConverter.ToDouble(this.recordData, 4).ToString();
                                break;
                            case 202:
                                if (this.recordData[4] != 0)
                                {
                                    values[column] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
                                }
                                else
                                {
                                    values[column] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
                                }
                                break;
                            case 205:
                            {
                                string text;
                                // Text records carry a flag at offset 6 and characters from offset
                                // 7 to the end of the array.
                                if (this.recordData[6] != 0)
                                {
                                    text = Encoding.Unicode.GetString(this.recordData, 7, this.recordData.Length - 7);
                                }
                                else
                                {
                                    text = Encoding.ASCII.GetString(this.recordData, 7, this.recordData.Length - 7);
                                }
                                values[column] = text;
                                break;
                            }
                            case 206:
                                values[column] = this.ReadDate(this.recordData, 4).ToString();
                                break;
                            case 207:
                                values[column] = null;
                                break;
                        }
                    }
                    rowIndex++;
                    // Skips past the values consumed. For a 209 at index 5 with 3 values, index
                    // becomes 6, the values are read from 6 to 8, this adds 2 to reach 8, and the
                    // loop's increment moves on to 9.
                    index += values.Length - 1;
                    break;
                }
                // Column list. It is skipped when no 208 has allocated amdh or all slots are used.
                // Each two-byte value after the 4-byte header is one entry, so a 10-byte array
                // gives 3 entries.
                case 210:
                {
                    if (this.cellBlock.amdh == null || tableIndex >= this.cellBlock.amdh.Length)
                    {
                        break;
                    }
                    int[] columns = new int[(this.recordData.Length - 4) / 2];
                    this.cellBlock.amdh[tableIndex] = columns;
                    for (int k = 0; k < columns.Length; k++)
                    {
                        columns[k] = BitConverter.ToUInt16(this.recordData, k * 2 + 4);
                    }
                    tableIndex++;
                    break;
                }
                // The bytes after offset 8 are copied and passed to ameb.geq.
                case 2148:
                {
                    byte[] extra = new byte[this.recordData.Length - 8];
                    Array.Copy(this.recordData, 8, extra, 0, extra.Length);
                    this.cellBlock.ameb.geq(extra);
                    break;
                }
            }
            index++;
        }
        // Clearing amea means the stored records are resolved only once. The early returns above
        // exit before this line.
        this.cellBlock.amea = null;
        if (references.Count == 0)
        {
            return;
        }
        // References are copied into a typed array only when at least one was built. With none,
        // amdf is left unchanged.
        this.cellBlock.amdf = new ExtensionInfo[references.Count];
        for (int i = 0; i < references.Count; i++)
        {
            this.cellBlock.amdf[i] = (ExtensionInfo)references[i];
        }
    }

    /// <summary>
    /// Reads length characters after a flag byte at offset, then advances offset past them. A
    /// nonzero flag means UTF-16. For example, at offset 6 with length 4, ASCII moves offset to 11
    /// and UTF-16 moves it to 15.
    /// </summary>
    private string ReadCharacters(ref int offset, int length)
    {
        string text = null;
        if (this.recordData[offset] != 0)
        {
            text = Encoding.Unicode.GetString(this.recordData, offset + 1, length * 2);
            offset = offset + (length * 2 + 1);
        }
        else
        {
            text = Encoding.ASCII.GetString(this.recordData, offset + 1, length);
            offset = offset + (length + 1);
        }
        return text;
    }

    /// <summary>
    /// Reads records until bbkq reports the end or a type 10 arrives. Type 198 fills the block
    /// header, 199 and 200 hand over to the nested readers, and 290 reads a date and then the cache
    /// fields. Other types are not skipped here; they are left for the next bbkt read.
    /// </summary>
    private void ParseStream(MemoryStream data)
    {
        this.stream = new RecordStream2(data);
        while (!this.stream.bbkq())
        {
            this.recordType = this.stream.bbkt(this.headerBuffer);
            ushort type = this.recordType;
            if (type == 10)
            {
                // A type 10 moves the stream two bytes on and returns at once, so the default from
                // amel below is not applied on this path.
                this.stream.bbkr(2);
                return;
            }
            switch (type)
            {
                // Block header. The int at offset 0 and the ushort at offset 10 later size the
                // CellRecordBuilder. amds is overwritten here with the value from the stream.
                case 198:
                    this.ReadRecord();
                    this.cellBlock.amdl = BitConverter.ToInt32(this.recordData, 0);
                    this.cellBlock.amds = BitConverter.ToUInt16(this.recordData, 4);
                    this.cellBlock.amdm = BitConverter.ToUInt16(this.recordData, 6);
                    this.cellBlock.amdz = BitConverter.ToUInt16(this.recordData, 8);
                    this.cellBlock.amdj = BitConverter.ToUInt16(this.recordData, 10);
                    this.cellBlock.amdk = BitConverter.ToUInt16(this.recordData, 12);
                    this.cellBlock.amde = (AxisPosition)this.recordData[16];
                    // A nonzero flag at offset 20 means UTF-16. The text runs from offset 21 to
                    // the end of the record.
                    if (this.recordData[20] != 0)
                    {
                        this.cellBlock.amdx = Encoding.Unicode.GetString(this.recordData, 21, this.recordData.Length - 21);
                    }
                    else
                    {
                        this.cellBlock.amdx = Encoding.ASCII.GetString(this.recordData, 21, this.recordData.Length - 21);
                    }
                    break;
                case 199:
                    // Steps back over the type so ReadPivotCacheRecords reads the 199 itself and
                    // creates its cache.
                    this.stream.bbkr(-2);
                    this.ReadPivotCacheRecords();
                    break;
                case 200:
                    this.stream.bbkr(-2);
                    // Data rows end the parse. The method returns, and ReadDataRows has already
                    // set amdo.
                    this.ReadDataRows();
                    return;
                case 290:
                {
                    this.ReadRecord();
                    // The double at offset 0 is converted by DateConverter.avft using the
                    // workbook's date setting. The count at offset 8 decides whether cache field
                    // records follow.
                    this.cellBlock.amdt = DateConverter.avft(BitConverter.ToDouble(this.recordData, 0), this.workbook.lnk().afnp().zqe());
                    int fieldCount = BitConverter.ToUInt16(this.recordData, 8);
                    if (fieldCount != 0)
                    {
                        this.ReadCacheFields(fieldCount);
                    }
                    break;
                }
            }
        }
        // Reached only when the stream ends without a type 10 or a 200. A block with no builder
        // then gets amel(false, 1).
        if (this.cellBlock.amdo == null)
        {
            this.cellBlock.amel(false, 1);
        }
    }

    /// <summary>
    /// Reads cache field records until a type 10, 199 or 200, steps back over it and returns, so
    /// ParseStream reads that type next. Each record attaches to the most recent parent: 249 starts
    /// a field, 240 and 246 hang off that field, 242 off the last 240, 245 off the last 242, and
    /// 248 off the last 246.
    /// </summary>
    private void ReadCacheFields(int count)
    {
        CacheField field = null;
        RecordBlock block = null;
        CellFormat2 format = null;
        CellFormat cellFormat = null;
        while (true)
        {
            this.recordType = this.stream.bbkt(this.headerBuffer);
            ushort type = this.recordType;
            // Types up to 200 other than the three stop types are skipped by reading their length
            // and moving past the payload.
            if (type <= 200)
            {
                if (type == 10 || type == 199 || type == 200)
                {
                    this.stream.bbkr(-2);
                    return;
                }
                this.recordLength = this.stream.bbkt(this.headerBuffer);
                this.stream.bbkr((int)this.recordLength);
                continue;
            }
            switch (type)
            {
                // Needs an earlier 249 in the stream, because field is null until one is read.
                case 240:
                    this.ReadRecord();
                    format = new CellFormat2();
                    field.akho = format;
                    format.aons = this.recordData[0];
                    format.aont = this.recordData[1];
                    format.aonu = BitConverter.ToUInt16(this.recordData, 2);
                    break;
                case 242:
                    this.ReadRecord();
                    cellFormat = new CellFormat();
                    // Adds to the list of the last format from a 240 record. Its flags word at
                    // offset 4 is unpacked by UnpackFlags.
                    format.aonw.Add((object)cellFormat);
                    cellFormat.PackedAttributes = BitConverter.ToUInt16(this.recordData, 0);
                    cellFormat.PackedData = BitConverter.ToUInt16(this.recordData, 2);
                    cellFormat.UnpackFlags(BitConverter.ToUInt16(this.recordData, 4));
                    break;
                case 245:
                    this.ReadRecord();
                    // Extras is created on first use, and each 245 adds one ushort to the current
                    // CellFormat.
                    if (cellFormat.Extras == null)
                    {
                        cellFormat.Extras = new ArrayList();
                    }
                    cellFormat.Extras.Add((object)(int)BitConverter.ToUInt16(this.recordData, 0));
                    break;
                case 246:
                    this.ReadRecord();
                    // The block is added to the field's ShapeProperties, created on first use. A
                    // later 248 adds to this block.
                    block = new RecordBlock();
                    if (field.akhm == null)
                    {
                        field.akhm = new ShapeProperties();
                    }
                    field.akhm.qkz(block);
                    block.aqna = BitConverter.ToUInt16(this.recordData, 0);
                    block.aqnb = BitConverter.ToUInt16(this.recordData, 2);
                    block.aqnc = BitConverter.ToUInt16(this.recordData, 4);
                    break;
                case 248:
                {
                    this.ReadRecord();
                    RowInfo2 rowInfo = new RowInfo2();
                    block.aqnf().awxx(rowInfo);
                    rowInfo.afpu = BitConverter.ToUInt16(this.recordData, 0);
                    rowInfo.afpv = BitConverter.ToUInt16(this.recordData, 2);
                    rowInfo.afpw = BitConverter.ToUInt16(this.recordData, 6);
                    break;
                }
                case 249:
                {
                    this.ReadRecord();
                    // Starts a new field, added to amdw, which is created on first use. The byte
                    // count is at offset 0 and the bytes are copied from offset 4.
                    field = new CacheField(this.cellBlock);
                    if (this.cellBlock.amdw == null)
                    {
                        this.cellBlock.amdw = new RecordList2();
                    }
                    this.cellBlock.amdw.AddRecord(field);
                    int length = BitConverter.ToUInt16(this.recordData, 0);
                    field.akhl = new byte[length];
                    Array.Copy(this.recordData, 4, field.akhl, 0, length);
                    break;
                }
                case 259:
                    this.ReadRecord();
                    field.akhn = BitConverter.ToInt16(this.recordData, 2);
                    break;
                default:
                    this.recordLength = this.stream.bbkt(this.headerBuffer);
                    this.stream.bbkr((int)this.recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads cache definitions, from a 199 header through its item records, until a type 10 or the
    /// end of the stream. Each item record becomes a CacheItem, which goes to cache.aqnq.dre when
    /// aqoo() is true and to cache.aqnj otherwise; with neither list present the item is dropped.
    /// Items, 246, 249 and 443 records use the current cache and so need a 199 before them.
    /// </summary>
    internal void ReadPivotCacheRecords()
    {
        PivotCache cache = null;
        CacheItem item;
        while (!this.stream.bbkq())
        {
            this.recordType = this.stream.bbkt(this.headerBuffer);
            ushort type = this.recordType;
            // Types above 216 are handled here. A 249 sets aqnl and a fresh aqnm list, so 246
            // blocks gather under the most recent 249.
            if (type > 216)
            {
                if (type == 246)
                {
                    this.ReadRecord();
                    RecordBlock block = new RecordBlock();
                    cache.aqnm.Add((object)block);
                    block.aqna = BitConverter.ToUInt16(this.recordData, 0);
                    block.aqnb = BitConverter.ToUInt16(this.recordData, 2);
                    block.aqnc = BitConverter.ToUInt16(this.recordData, 4);
                }
                else if (type == 249)
                {
                    this.ReadRecord();
                    int length = BitConverter.ToUInt16(this.recordData, 0);
                    cache.aqnl = new byte[length];
                    Array.Copy(this.recordData, 4, cache.aqnl, 0, length);
                    cache.aqnm = new ArrayList();
                }
                else if (type == 443)
                {
                    this.ReadRecord();
                    cache.aqnn = BitConverter.ToUInt16(this.recordData, 0);
                }
                else
                {
                    this.recordLength = this.stream.bbkt(this.headerBuffer);
                    this.stream.bbkr((int)this.recordLength);
                }
                continue;
            }
            if (type == 10)
            {
                // On type 10 this reader moves two bytes on, past the terminator's length field as
                // the other readers do, and returns.
                this.stream.bbkr(2);
                return;
            }
            switch (type)
            {
                // Creates a cache and appends it to amdq, which is created on first use. A nonzero
                // flag at offset 16 means the name from offset 17 to the end is UTF-16.
                case 199:
                    this.ReadRecord();
                    cache = new PivotCache(this.cellBlock);
                    if (this.cellBlock.amdq == null)
                    {
                        this.cellBlock.amdq = new ArrayList();
                    }
                    this.cellBlock.amdq.Add((object)cache);
                    cache.aqni = BitConverter.ToUInt16(this.recordData, 0);
                    cache.aqno = BitConverter.ToUInt16(this.recordData, 2);
                    cache.aqon((int)BitConverter.ToUInt16(this.recordData, 4));
                    cache.aqnr = BitConverter.ToUInt16(this.recordData, 12);
                    if (this.recordData[16] != 0)
                    {
                        cache.aqnh = Encoding.Unicode.GetString(this.recordData, 17, this.recordData.Length - 17);
                    }
                    else
                    {
                        cache.aqnh = Encoding.ASCII.GetString(this.recordData, 17, this.recordData.Length - 17);
                    }
                    // When aqny() holds, an item list is made and aqoi is set to false. When
                    // aqoo() also holds, an SxRng is attached with its own item list, and its drl
                    // takes the cache's aqnp.
                    if (cache.aqny())
                    {
                        cache.aqnj = new ArrayList();
                        cache.aqoi(false);
                        if (cache.aqoo())
                        {
                            MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng range = new MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng(cache);
                            cache.aqnq = range;
                            cache.aqnq.dre = new ArrayList();
                            cache.aqnq.drl = cache.aqnp;
                            if (cache.aqoi())
                            {
                                cache.aqnq.dro = cache.aqno;
                            }
                        }
                    }
                    break;
                // Data rows found here are read at once, and then this loop carries on.
                case 200:
                    this.stream.bbkr(-2);
                    this.ReadDataRows();
                    break;
                case 201:
                    this.ReadRecord();
                    item = new CacheItem();
                    item.lvg = BitConverter.ToDouble(this.recordData, 0);
                    if (cache.aqoo())
                    {
                        if (cache.aqnq != null && cache.aqnq.dre != null)
                        {
                            cache.aqnq.dre.Add((object)item);
                        }
                    }
                    else if (cache.aqnj != null)
                    {
                        cache.aqnj.Add((object)item);
                    }
                    break;
                case 202:
                    this.ReadRecord();
                    item = new CacheItem();
                    item.lvg = this.recordData[0] != 0;
                    if (cache.aqoo())
                    {
                        if (cache.aqnq != null && cache.aqnq.dre != null)
                        {
                            cache.aqnq.dre.Add((object)item);
                        }
                    }
                    else if (cache.aqnj != null)
                    {
                        cache.aqnj.Add((object)item);
                    }
                    break;
                case 203:
                {
                    this.ReadRecord();
                    item = new CacheItem();
                    // Each listed code maps to a fixed string. Any other code leaves lvg
                    // unassigned on the item.
                    byte errorCode = this.recordData[0];
                    switch (errorCode)
                    {
                        case 0:
                            item.lvg = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
                            break;
                        case 7:
                            item.lvg = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
                            break;
                        case 15:
                            item.lvg = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
                            break;
                        case 23:
                            item.lvg = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
                            break;
                        case 29:
                            item.lvg = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
                            break;
                        case 36:
                            item.lvg = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
                            break;
                        case 42:
                            item.lvg = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
                            break;
                    }
                    if (cache.aqoo())
                    {
                        if (cache.aqnq != null && cache.aqnq.dre != null)
                        {
                            cache.aqnq.dre.Add((object)item);
                        }
                    }
                    else if (cache.aqnj != null)
                    {
                        cache.aqnj.Add((object)item);
                    }
                    break;
                }
                case 204:
                    this.ReadRecord();
                    item = new CacheItem();
                    item.lvg = BitConverter.ToInt16(this.recordData, 0);
                    if (cache.aqoo())
                    {
                        if (cache.aqnq != null && cache.aqnq.dre != null)
                        {
                            cache.aqnq.dre.Add((object)item);
                        }
                    }
                    else if (cache.aqnj != null)
                    {
                        cache.aqnj.Add((object)item);
                    }
                    break;
                case 205:
                {
                    this.ReadRecord();
                    string text = null;
                    // Flag byte at offset 2. When it is zero, each byte is widened to a UTF-16
                    // unit with a zero high byte, so byte 0xE9 reads as U+00E9.
                    if (this.recordData[2] != 0)
                    {
                        text = Encoding.Unicode.GetString(this.recordData, 3, this.recordData.Length - 3);
                    }
                    else
                    {
                        int length = this.recordData.Length - 3;
                        byte[] wide = new byte[length * 2];
                        for (int i = 0; i < length; i++)
                        {
                            wide[i * 2] = this.recordData[3 + i];
                        }
                        text = Encoding.Unicode.GetString(wide, 0, length * 2);
                    }
                    item = new CacheItem();
                    item.lvg = text;
                    if (cache.aqoo())
                    {
                        if (cache.aqnq != null && cache.aqnq.dre != null)
                        {
                            cache.aqnq.dre.Add((object)item);
                        }
                    }
                    else if (cache.aqnj != null)
                    {
                        cache.aqnj.Add((object)item);
                    }
                    // A text item on a cache without aqoo() sets aqoi to true.
                    if (!cache.aqoo())
                    {
                        cache.aqoi(true);
                    }
                    break;
                }
                case 206:
                    this.ReadRecord();
                    item = new CacheItem();
                    item.lvg = this.ReadDate(this.recordData, 0);
                    if (cache.aqoo())
                    {
                        if (cache.aqnq != null && cache.aqnq.dre != null)
                        {
                            cache.aqnq.dre.Add((object)item);
                        }
                    }
                    else if (cache.aqnj != null)
                    {
                        cache.aqnj.Add((object)item);
                    }
                    break;
                case 207:
                    // Moves two bytes on before adding a null item; no payload is read into
                    // recordData for this type.
                    this.stream.bbkr(2);
                    item = new CacheItem();
                    item.lvg = null;
                    if (cache.aqoo())
                    {
                        if (cache.aqnq != null && cache.aqnq.dre != null)
                        {
                            cache.aqnq.dre.Add((object)item);
                        }
                    }
                    else if (cache.aqnj != null)
                    {
                        cache.aqnj.Add((object)item);
                    }
                    break;
                // Grouping settings, read only when the cache has an SxRng. Bit 0 sets dqz, bit 1
                // sets dra, and bits 2 to 4 go through ValueCodec.fyo. For example byte 13 gives
                // dqz true, dra false and fyo(3). The first two bytes are copied into drf, and the
                // values that follow are read next.
                case 216:
                    if (cache.aqnq != null)
                    {
                        this.ReadRecord();
                        cache.aqnq.dqz = (this.recordData[0] & 1) != 0;
                        cache.aqnq.dra = (this.recordData[0] & 2) != 0;
                        cache.aqnq.drb = ValueCodec.fyo((this.recordData[0] & 31) >> 2);
                        Array.Copy(this.recordData, cache.aqnq.drf, 2);
                        this.ReadGroupingValues(cache);
                    }
                    else
                    {
                        this.recordLength = this.stream.bbkt(this.headerBuffer);
                        this.stream.bbkr((int)this.recordLength);
                    }
                    break;
                default:
                    this.recordLength = this.stream.bbkt(this.headerBuffer);
                    this.stream.bbkr((int)this.recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the numeric and date values after a 216 record until some other type arrives, steps
    /// back over that type and returns. index counts the values read. For doubles, positions 0, 1
    /// and 2 go to dri, drj and drk; for dates, positions 0 and 1 go to drg and drh. Later doubles
    /// and dates are added to aqnj.
    /// </summary>
    private void ReadGroupingValues(PivotCache cache)
    {
        int index = 0;
        CacheItem item;
        while (!this.stream.bbkq())
        {
            this.recordType = this.stream.bbkt(this.headerBuffer);
            ushort type = this.recordType;
            if (type == 201)
            {
                this.ReadRecord();
                item = new CacheItem();
                item.lvg = BitConverter.ToDouble(this.recordData, 0);
                if (index == 0)
                {
                    cache.aqnq.dri = (double)item.lvg;
                }
                else if (index == 1)
                {
                    cache.aqnq.drj = (double)item.lvg;
                }
                else if (index == 2)
                {
                    cache.aqnq.drk = (double)item.lvg;
                }
                else if (cache.aqnj != null)
                {
                    cache.aqnj.Add((object)item);
                }
                index++;
            }
            else if (type == 204)
            {
                this.ReadRecord();
                int interval = BitConverter.ToInt16(this.recordData, 0);
                if (index == 2)
                {
                    cache.aqnq.drk = interval;
                }
                index++;
            }
            else if (type == 206)
            {
                this.ReadRecord();
                item = new CacheItem();
                item.lvg = this.ReadDate(this.recordData, 0);
                if (index == 0)
                {
                    cache.aqnq.drg = (DateTime)item.lvg;
                }
                else if (index == 1)
                {
                    cache.aqnq.drh = (DateTime)item.lvg;
                }
                else if (cache.aqnj != null)
                {
                    cache.aqnj.Add((object)item);
                }
                index++;
            }
            else
            {
                this.stream.bbkr(-2);
                return;
            }
        }
    }

    /// <summary>
    /// Fills the builder's rows. A 200 record starts a new row and fills the packed columns, and
    /// value records 201 to 207 then fill the other columns in order. The builder is stored in amdo
    /// first, which is what ParseStream checks before applying its default.
    /// </summary>
    private void ReadDataRows()
    {
        CellRecordBuilder builder = new CellRecordBuilder(this.cellBlock, this.cellBlock.amdl, this.cellBlock.amdj);
        this.cellBlock.amdo = builder;
        // qpb is called before qpc reads the row length, and the packed and wide flags are taken
        // from the builder.
        builder.qpb();
        int rowLength = builder.qpc();
        int columnCount = this.cellBlock.amdj;
        bool[] packedColumns = builder.qoy;
        bool[] wideColumns = builder.qoz;
        // Starts at -1 so the first 200 record selects row 0.
        int rowIndex = -1;
        int column = 0;
        while (!this.stream.bbkq())
        {
            this.recordType = this.stream.bbkt(this.headerBuffer);
            ushort type = this.recordType;
            if (type == 10)
            {
                this.stream.bbkr(2);
                return;
            }
            switch (type)
            {
                case 200:
                {
                    column = 0;
                    rowIndex++;
                    this.ReadRecord();
                    if (rowIndex >= builder.qox.Count)
                    {
                        break;
                    }
                    object[] values = (object[])builder.qox[rowIndex];
                    int target = 0;
                    int offset = 0;
                    // When the length differs from the builder's row length, each packed column
                    // takes one byte, or two bytes if it is wide. For example, with packed columns
                    // 0 and 2, column 2 wide and bytes 05 01 00, column 0 gets 5 and column 2 gets
                    // 1.
                    if (this.recordLength != rowLength)
                    {
                        while (offset < this.recordLength)
                        {
                            while (target < columnCount && !packedColumns[target])
                            {
                                target++;
                            }
                            if (target >= wideColumns.Length || target >= values.Length)
                            {
                                break;
                            }
                            if (!wideColumns[target])
                            {
                                values[target++] = (int)this.recordData[offset];
                            }
                            else
                            {
                                // A wide column that does not fit in the bytes left ends the row.
                                if (offset + 1 >= this.recordLength)
                                {
                                    break;
                                }
                                values[target++] = (int)BitConverter.ToUInt16(this.recordData, offset);
                                offset++;
                            }
                            offset++;
                        }
                    }
                    else
                    {
                        // When the length matches the row length, every packed column takes
                        // exactly one byte.
                        while (offset < this.recordLength)
                        {
                            while (target < columnCount && !packedColumns[target])
                            {
                                target++;
                            }
                            if (target >= values.Length)
                            {
                                break;
                            }
                            values[target++] = (int)this.recordData[offset];
                            offset++;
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
                    // Moves past packed columns, which the 200 record already filled. With packed
                    // flags true, false, true, false, the first value lands in column 1 and the
                    // second in column 3.
                    while (column < columnCount && packedColumns[column])
                    {
                        column++;
                    }
                    this.ReadRecord();
                    // Values for rows beyond the builder's list, or columns beyond the row, are
                    // read and then dropped.
                    if (rowIndex >= builder.qox.Count)
                    {
                        break;
                    }
                    object[] row = (object[])builder.qox[rowIndex];
                    if (column >= row.Length)
                    {
                        break;
                    }
                    switch (type)
                    {
                        case 201:
                            row[column++] = BitConverter.ToDouble(this.recordData, 0);
                            break;
                        case 202:
                            row[column++] = this.recordData[0] != 0;
                            break;
                        case 205:
                        {
                            string text = null;
                            if (this.recordData[2] != 0)
                            {
                                text = Encoding.Unicode.GetString(this.recordData, 3, this.recordData.Length - 3);
                            }
                            else
                            {
                                text = Encoding.ASCII.GetString(this.recordData, 3, this.recordData.Length - 3);
                            }
                            row[column++] = text;
                            break;
                        }
                        case 206:
                            row[column++] = this.ReadDate(this.recordData, 0);
                            break;
                        case 207:
                            row[column++] = null;
                            break;
                    }
                    break;
                }
                default:
                    this.recordLength = this.stream.bbkt(this.headerBuffer);
                    this.stream.bbkr((int)this.recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads a length and then that many payload bytes into a new array. A length of zero returns
    /// without changing recordData.
    /// </summary>
    private void ReadRecord()
    {
        this.recordLength = this.stream.bbkt(this.headerBuffer);
        if (this.recordLength == 0)
        {
            return;
        }
        this.recordData = new byte[(int)this.recordLength];
        this.stream.bbkr(this.recordData);
    }

    /// <summary>
    /// Reads a date from recordData: a two-byte year, a two-byte month, then single bytes for day,
    /// hour, minute and second. A day of 0 gives the first of that month at midnight.
    /// </summary>
    private DateTime ReadDate(byte[] data, int offset)
    {
        int year = BitConverter.ToUInt16(this.recordData, offset);
        int month = BitConverter.ToUInt16(this.recordData, 2 + offset);
        byte day = this.recordData[4 + offset];
        if (day != 0)
        {
            return new DateTime(year, month, (int)this.recordData[4 + offset], (int)this.recordData[5 + offset], (int)this.recordData[6 + offset], (int)this.recordData[7 + offset]);
        }
        return new DateTime(year, month, 1);
    }
}
