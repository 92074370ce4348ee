/// <summary>
/// Parses a record stream, taken from a named collection, into the fields of an ArrayToken. Both
/// entry points find a collection ("Workbook" or "Styles") through the RecordStreamReader's
/// formatter, pick a stream named from the token's alcg, and remove it from the collection before
/// reading. ReadSheet only copies records into a list on the token. ReadSheetData first turns byte
/// arrays already stored in token.alco into lists and FormulaEncoders, then walks the stream
/// through a header, field definitions, per-field caches and a row table. Every parser reads a
/// two-byte type, then a length and body, and shares the reader, recordType, recordLength and
/// recordData fields. A parser hands control to another by stepping the reader back two bytes, so
/// the next one reads the same type again.
/// </summary>
internal class BiffSheetReader
{
    /// <summary>
    /// Type of the record being handled. It is set by each reader.badb call, or in ReadNameRecords
    /// from the first two bytes of a stored array, and it is read again in the shared switch
    /// statements.
    /// </summary>
    private ushort recordType;
    private ushort recordLength;
    /// <summary>
    /// Two-byte scratch buffer handed to every reader.badb call. badb reads both record types and
    /// record lengths through it.
    /// </summary>
    private byte[] lengthBuffer;
    /// <summary>
    /// Body of the latest record. ReadRecordBody fills it, and ReadNameRecords and CollectRecords
    /// assign it too. ReadString, ReadFlaggedString and ReadDateTime read their bytes from this
    /// field.
    /// </summary>
    private byte[] recordData;
    /// <summary>
    /// Token being filled. It is assigned only after the named stream is found, so a missing stream
    /// leaves it untouched.
    /// </summary>
    private ArrayToken token;
    /// <summary>
    /// Reader over the current stream, recreated for each stream. Its position is the state that
    /// the parsing methods pass to one another.
    /// </summary>
    private RecordReader4 reader;
    private SheetModel sheet;
    /// <summary>
    /// Source of the formatter used to find the collections, and the target of AppendRecord calls
    /// in CollectRecords.
    /// </summary>
    private RecordStreamReader streamReader;
    internal BiffSheetReader()
    {
        lengthBuffer = new byte[2];
    }
    /// <summary>
    /// Looks up the "Workbook" collection and the stream named by
    /// FormatIntegerQuaternary(arrayToken.alcg). If either is missing it returns and sets nothing.
    /// Because the stream entry is removed before parsing, a second call for the same token finds
    /// no stream and does nothing.
    /// </summary>
    internal void ReadSheet(ArrayToken arrayToken, SheetModel sheetModel, RecordStreamReader recordStreamReader)
    {
        streamReader = recordStreamReader;
        ObjectFormatter formatter = recordStreamReader.agfe;
        Records records = formatter.lsa().vqa("Workbook");
        if (records != null)
        {
            string streamName = ValueConverter3.FormatIntegerQuaternary(arrayToken.alcg);
            System.IO.MemoryStream stream = records.vqb(streamName);
            if (stream != null)
            {
                token = arrayToken;
                records.Remove(streamName);
                sheet = sheetModel;
                // The stream is captured raw: the records are not parsed here.
                CollectRecords(stream);
            }
        }
    }
    /// <summary>
    /// Builds token.alcv. Each record before the first type 10 is passed to
    /// streamReader.AppendRecord together with the reader, and the bytes that GetData then returns
    /// are added to the list. The list is assigned to the token before the loop fills it.
    /// </summary>
    private void CollectRecords(System.IO.MemoryStream stream)
    {
        System.Collections.ArrayList records = new System.Collections.ArrayList();
        token.alcv = records;
        reader = new RecordReader4(stream);
        recordType = reader.badb(lengthBuffer);
        while (recordType != 10)
        {
            AppendCurrentRecord();
            records.Add(recordData);
            recordType = reader.badb(lengthBuffer);
        }
        // Steps back over the two-byte type 10 just read, so the reader is left positioned at that
        // record's type.
        reader.bada(-2);
    }
    /// <summary>
    /// Depends on recordType having been set by the badb call just before it. AppendRecord receives
    /// the reader itself, so it is AppendRecord that moves past the record body.
    /// </summary>
    private void AppendCurrentRecord()
    {
        streamReader.AppendRecord(reader, recordType);
        recordData = streamReader.GetData();
    }
    /// <summary>
    /// Same lookup and removal as ReadSheet, but in the "Styles" collection. It then parses rather
    /// than copies: first the records already stored in token.alco, then the stream itself.
    /// </summary>
    internal void ReadSheetData(ArrayToken arrayToken, SheetModel sheetModel, RecordStreamReader recordStreamReader)
    {
        streamReader = recordStreamReader;
        ObjectFormatter formatter = recordStreamReader.agfe;
        Records records = formatter.lsa().vqa("Styles");
        if (records != null)
        {
            string streamName = ValueConverter3.FormatIntegerQuaternary(arrayToken.alcg);
            System.IO.MemoryStream stream = records.vqb(streamName);
            if (stream != null)
            {
                token = arrayToken;
                records.Remove(streamName);
                sheet = sheetModel;
                // Works only on token.alco, not on the stream. Because ReadStreamRecords runs
                // afterwards, the header fields it sets (albz, alcg and others) are not yet
                // updated when the name records are turned into encoders.
                ReadNameRecords();
                ReadStreamRecords(stream);
            }
        }
    }
    /// <summary>
    /// Expands an encoded path whose first character is a kind marker. For a null or empty input it
    /// returns null. Markers 0 and 2 only drop the marker. Marker 1 decodes the remaining
    /// characters, where codes 1 to 8 are directives and any other character is copied. Any other
    /// marker returns the input unchanged.
    /// </summary>
    internal string ResolveExternalName(Workbook3 workbook, string encodedPath)
    {
        if (encodedPath == null || encodedPath == "")
        {
            return null;
        }
        string path = encodedPath;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        char[] chars = path.ToCharArray();
        int kind = chars[0];
        if (kind == 0 || kind == 2)
        {
            return encodedPath.Substring(1);
        }
        if (kind != 1)
        {
            return encodedPath;
        }
        // Walks the characters after the marker. Every case, including the ones that also consume
        // the following character, ends with the shared index++ below.
        int index = 1;
        while (index < chars.Length)
        {
            int code = chars[index];
            switch (code)
            {
                case 1:
                    // Code 1 consumes the next character as well. If that character is '@' only
                    // the string from b("", 0) is appended; otherwise the character is appended,
                    // followed by that string.
                    if (chars[index + 1] == '@')
                    {
                        index++;
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                    }
                    else
                    {
                        builder.Append(chars[index + 1]);
                        index++;
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                    }
                    break;
                // Code 2 appends only the root part of workbook.aepw(), as returned by
                // Path.GetPathRoot.
                case 2:
                    if (workbook.aepw() == null)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                    }
                    else
                    {
                        builder.Append(System.IO.Path.GetPathRoot(workbook.aepw()));
                    }
                    break;
                // Code 3 appends the full aepw() value only when nothing has been built yet. Later
                // in the string it appends the b("", 0) string instead.
                case 3:
                    if (workbook.aepw() == null || builder.Length != 0)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                    }
                    else
                    {
                        builder.Append(workbook.aepw());
                    }
                    break;
                // Code 4 appends the directory part of aepw(), including its last backslash. For
                // example, {1, 4, 'x'} with aepw() "C:\dir\book.xls" appends "C:\dir\" and then
                // 'x' through the default case, giving "C:\dir\x". With no backslash, or a
                // trailing one, the whole value is appended.
                case 4:
                    if (workbook.aepw() == null)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                    }
                    else
                    {
                        int separator = workbook.aepw().LastIndexOf('\\');
                        if (separator == -1 || separator == workbook.aepw().Length - 1)
                        {
                            builder.Append(workbook.aepw());
                        }
                        else
                        {
                            builder.Append(workbook.aepw().Substring(0, separator + 1));
                        }
                    }
                    break;
                // Code 5 appends nothing.
                case 5:
                    break;
                // Codes 6, 7 and 8 append the matching DateConverter value, or nothing when that
                // value is null.
                case 6:
                    if (DateConverter.auaa() != null)
                    {
                        builder.Append(DateConverter.auaa());
                    }
                    break;
                case 7:
                    if (DateConverter.auab() != null)
                    {
                        builder.Append(DateConverter.auab());
                    }
                    break;
                case 8:
                    if (DateConverter.auac() != null)
                    {
                        builder.Append(DateConverter.auac());
                    }
                    break;
                // A plain character is copied. When it is the first character after the marker,
                // aepw() is put in front of it, so {1, 'a'} gives aepw() followed by "a".
                default:
                    if (index == 1 && workbook.aepw() != null)
                    {
                        builder.Append(workbook.aepw());
                    }
                    builder.Append(chars[index]);
                    break;
            }
            index++;
        }
        return builder.ToString();
    }
    /// <summary>
    /// Reads a counted string from recordData at offset. The layout is a ushort character count,
    /// one flag byte, then the characters. A non-zero flag means UTF-16 with two bytes per
    /// character; zero means ASCII with one byte each. For example, bytes 03 00 00 'a' 'b' 'c' give
    /// "abc". A count of zero returns null.
    /// </summary>
    private string ReadString(byte[] data, int offset)
    {
        ushort length = System.BitConverter.ToUInt16(recordData, offset);
        string text = null;
        if (length == 0)
        {
            return null;
        }
        if (recordData[offset + 2] != 0)
        {
            text = System.Text.Encoding.Unicode.GetString(recordData, offset + 3, length * 2);
        }
        else
        {
            text = System.Text.Encoding.ASCII.GetString(recordData, offset + 3, length);
        }
        // A leading character with code 2 is removed from the result, so {2, 'a', 'b'} becomes
        // "ab".
        if (text[0] != 2)
        {
            return text;
        }
        return text.Substring(1);
    }
    /// <summary>
    /// Turns each stored byte array in token.alco into token state. Type 81 and 82 records become
    /// FormulaEncoders, 208 sizes albu and albv, 209 and 210 fill those lists, and 2148 payloads go
    /// to alcp.gfa. An unknown sheet or name stops the method at once. Such an early return leaves
    /// token.alco in place and never sets token.albt, so encoders built so far are dropped.
    /// </summary>
    private void ReadNameRecords()
    {
        System.Collections.ArrayList encoders = null;
        int valueListIndex = 0, stringListIndex = 0, recordIndex = 0;
        int[] values = null;
        int valueIndex = 0;
        string[] items = null;
        int itemIndex = 0;
        string itemText = null, sheetName = null;
        SheetModel rangeSheet = null;
        Observer rangeObserver = null;
        string rangeText = null;
        int nameOffset = 0;
        string name = null, scopeName = null;
        bool isGlobal = false, isLookedUp = false;
        SheetModel nameSheet = null;
        CellRecord2 nameRecord = null;
        Observer nameObserver = null;
        string nameText = null;
        int encoderIndex = 0;
        // No stored records: nothing to do, and albt stays as it was.
        if (token.alco == null)
        {
            return;
        }
        encoders = new System.Collections.ArrayList();
        valueListIndex = 0; stringListIndex = 0; recordIndex = 0;
        while (recordIndex < token.alco.Count)
        {
            // Each stored array starts with its own two-byte type, so the body fields below are
            // read at offsets counted from that type.
            recordData = (byte[])token.alco[recordIndex];
            recordType = System.BitConverter.ToUInt16(recordData, 0);
            ushort type = recordType;
            switch (type)
            {
                // Type 81: a cell range on a sheet. The sheet name is read at offset 10; a null or
                // empty name means the current sheet, and any other name is looked up through
                // sheet.lho().sty.
                case 81:
                    sheetName = ReadString(recordData, 10);
                    if (sheetName == null || sheetName == "")
                    {
                        rangeSheet = sheet;
                    }
                    else
                    {
                        rangeSheet = sheet.lho().sty(sheetName);
                    }
                    if (rangeSheet == null)
                    {
                        return;
                    }
                    // Rows are ushorts at offsets 4 and 6, and columns are single bytes at 8 and
                    // 9. The Observer takes the first row, first column, row count and column
                    // count. For example, rows 2..5 and columns 1..3 give Observer(2, 1, 4, 3,
                    // ...).
                    int firstRow = System.BitConverter.ToUInt16(recordData, 4);
                    int lastRow = System.BitConverter.ToUInt16(recordData, 6);
                    int firstColumn = recordData[8];
                    int lastColumn = recordData[9];
                    rangeObserver = new Observer(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, sheet.lhr());
                    rangeText = null;
                    // The text is the sheet's lhy() name followed by the b("", 19) string and
                    // rangeObserver.lou(). When RangeHelper.babv accepts the name, the b("", 19)
                    // string is also put in front of the name.
                    if (RangeHelper.babv(rangeSheet.lhy()))
                    {
                        rangeText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + rangeSheet.lhy() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + rangeObserver.lou();
                    }
                    else
                    {
                        rangeText = rangeSheet.lhy() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + rangeObserver.lou();
                    }
                    // The same observer is stored as both range and SecondRange of the encoder.
                    FormulaEncoder rangeEncoder = new FormulaEncoder(token, rangeSheet, rangeText);
                    rangeEncoder.range = rangeObserver;
                    rangeEncoder.SecondRange = rangeObserver;
                    encoders.Add(rangeEncoder);
                    break;
                // Type 82: a defined name. The name's length is the byte at offset 4, and its
                // flagged string starts at offset 6.
                case 82:
                    nameOffset = 6;
                    // ReadFlaggedString moves nameOffset past the name, so the scope string that
                    // follows is read at the correct position.
                    name = ReadFlaggedString(ref nameOffset, recordData[4]);
                    if (name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
                    {
                        name = name.Substring(1);
                    }
                    scopeName = ReadString(recordData, nameOffset);
                    // An empty scope means the name is global, and the current sheet is used.
                    // Otherwise the scope is looked up as a sheet name.
                    isGlobal = scopeName == null || scopeName == "";
                    isLookedUp = false;
                    if (isGlobal)
                    {
                        nameSheet = sheet;
                    }
                    else
                    {
                        nameSheet = sheet.lho().sty(scopeName);
                    }
                    if (nameSheet == null)
                    {
                        return;
                    }
                    // Global names are looked up with sheet index -1, and sheet-scoped names with
                    // the sheet's ljz() value.
                    int sheetIndex;
                    if (isGlobal)
                    {
                        sheetIndex = -1;
                    }
                    else
                    {
                        sheetIndex = nameSheet.ljz();
                    }
                    // Tries the lookup that includes the sheet index first. If that fails it falls
                    // back to qhp(name) with no index, and isLookedUp records that the fallback
                    // was used.
                    nameRecord = sheet.lho().sth().qhp(name, sheetIndex);
                    nameObserver = null;
                    if (nameRecord == null)
                    {
                        isLookedUp = true;
                        nameRecord = sheet.lho().sth().qhp(name);
                    }
                    // A name that cannot be found, or one with no zlg() range, is stored in
                    // token.alcs. The method then stops for all remaining records.
                    if (nameRecord == null)
                    {
                        token.alcs = name;
                        return;
                    }
                    // Only a name found through the fallback may take its sheet from zli().loq(),
                    // instead of the scope sheet.
                    if (isLookedUp && nameRecord.zli() != null)
                    {
                        nameSheet = nameRecord.zli().loq();
                    }
                    nameObserver = nameRecord.zlg();
                    if (nameObserver == null)
                    {
                        token.alcs = name;
                        return;
                    }
                    // A global name keeps its bare text. A scoped name becomes a sheet-qualified
                    // reference built the same way as for type 81.
                    nameText = name;
                    if (!isGlobal)
                    {
                        if (RangeHelper.babv(nameSheet.lhy()))
                        {
                            nameText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + nameSheet.lhy() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + nameObserver.lou();
                        }
                        else
                        {
                            nameText = nameSheet.lhy() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + nameObserver.lou();
                        }
                    }
                    FormulaEncoder nameEncoder = new FormulaEncoder(token, nameSheet, nameText);
                    nameEncoder.range = nameObserver;
                    nameEncoder.SecondRange = nameObserver;
                    encoders.Add(nameEncoder);
                    break;
                // Type 208: sizes the lists. albv gets the Int16 count at offset 4. If bit 0x80 of
                // byte 9 is set, albu gets a single slot; otherwise it gets the Int16 count at
                // offset 8.
                case 208:
                    token.albv = new int[System.BitConverter.ToInt16(recordData, 4)][];
                    token.albw = (recordData[9] & 128) != 0;
                    if (token.albw)
                    {
                        token.albu = new string[1][];
                    }
                    else
                    {
                        token.albu = new string[System.BitConverter.ToInt16(recordData, 8)][];
                    }
                    break;
                // Type 209: a string list with the item count at offset 4. The items are the
                // arrays that follow it in token.alco, and they are consumed here instead of by
                // the outer loop. albu must have been sized by a 208 record before this point.
                case 209:
                    items = new string[System.BitConverter.ToUInt16(recordData, 4)];
                    token.albu[stringListIndex] = items;
                    recordIndex++;
                    for (itemIndex = 0; itemIndex < items.Length; itemIndex++)
                    {
                        // Each item array starts with its own type. Types 201, 205 and 206 are
                        // converted to text and 207 gives null. Any other type leaves the item
                        // null.
                        recordData = (byte[])token.alco[recordIndex + itemIndex];
                        recordType = System.BitConverter.ToUInt16(recordData, 0);
                        switch (recordType)
                        {
                            case 201:
                                double number = System.BitConverter.ToDouble(recordData, 4);
                                items[itemIndex] = number.ToString();
                                break;
                            case 202:
                                if (recordData[4] != 0)
                                {
                                    items[itemIndex] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
                                }
                                else
                                {
                                    items[itemIndex] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
                                }
                                break;
                            // Type 205 item: a flag byte at offset 6, then text running from
                            // offset 7 to the end of the array. The text is UTF-16 when the flag
                            // is non-zero and ASCII otherwise.
                            case 205:
                                itemText = null;
                                if (recordData[6] != 0)
                                {
                                    itemText = System.Text.Encoding.Unicode.GetString(recordData, 7, recordData.Length - 7);
                                }
                                else
                                {
                                    itemText = System.Text.Encoding.ASCII.GetString(recordData, 7, recordData.Length - 7);
                                }
                                items[itemIndex] = itemText;
                                break;
                            case 206:
                                System.DateTime date = ReadDateTime(recordData, 4);
                                items[itemIndex] = date.ToString();
                                break;
                            case 207:
                                items[itemIndex] = null;
                                break;
                        }
                    }
                    stringListIndex++;
                    // Moves the index past the consumed items. For example, a header at index 5
                    // with three items reads indexes 6, 7 and 8. This line then sets the index to
                    // 8, and the shared increment makes it 9. With zero items the index returns to
                    // 5 and the increment makes it 6.
                    recordIndex += items.Length - 1;
                    break;
                // Type 210: every ushort after the four header bytes becomes a value. For example,
                // a 10-byte array gives three values, read from offsets 4, 6 and 8.
                case 210:
                    values = new int[(recordData.Length - 4) / 2];
                    token.albv[valueListIndex] = values;
                    for (valueIndex = 0; valueIndex < values.Length; valueIndex++)
                    {
                        values[valueIndex] = System.BitConverter.ToUInt16(recordData, (valueIndex * 2) + 4);
                    }
                    valueListIndex++;
                    break;
                // Type 2148: everything after the first eight bytes is copied out and passed to
                // token.alcp.gfa.
                case 2148:
                    byte[] payload = new byte[recordData.Length - 8];
                    System.Array.Copy(recordData, 8, payload, 0, payload.Length);
                    token.alcp.gfa(payload);
                    break;
            }
            recordIndex++;
        }
        // Clearing the stored arrays means a later call returns at the first check instead of
        // processing them twice.
        token.alco = null;
        // albt is replaced only when at least one encoder was built. Otherwise it keeps its
        // earlier value.
        if (encoders.Count != 0)
        {
            token.albt = new FormulaEncoder[encoders.Count];
            for (encoderIndex = 0; encoderIndex < encoders.Count; encoderIndex++)
            {
                token.albt[encoderIndex] = (FormulaEncoder)encoders[encoderIndex];
            }
        }
    }
    /// <summary>
    /// Reads length characters that follow a flag byte at offset. The text is UTF-16 when the flag
    /// is non-zero and ASCII otherwise. offset is moved past the flag and the characters. For
    /// example, a length of 4 with flag 1 at offset 6 reads 8 bytes from offset 7 and leaves offset
    /// at 15.
    /// </summary>
    private string ReadFlaggedString(ref int offset, int length)
    {
        string text = null;
        if (recordData[offset] != 0)
        {
            text = System.Text.Encoding.Unicode.GetString(recordData, offset + 1, length * 2);
            offset = offset + (length * 2 + 1);
        }
        else
        {
            text = System.Text.Encoding.ASCII.GetString(recordData, offset + 1, length);
            offset = offset + (length + 1);
        }
        return text;
    }
    /// <summary>
    /// Reads the stream until its end or a type 10 record. Type 198 sets the header and 290 reads
    /// field definitions. Types 199 and 200 hand over to ReadCellRecords and ReadCacheRecords; for
    /// 200 the method then returns.
    /// </summary>
    private void ReadStreamRecords(System.IO.MemoryStream stream)
    {
        int fieldCount = 0;
        ushort type = 0;
        reader = new RecordReader4(stream);
        while (!reader.bacz())
        {
            recordType = reader.badb(lengthBuffer);
            type = recordType;
            // After the type 10 marker, the two following bytes are skipped.
            if (type == 10)
            {
                reader.bada(2);
                return;
            }
            switch (type)
            {
                // Type 198: the header. albz (Int32 at 0) and albx (ushort at 10) are later passed
                // to the SharedRecordTable constructor, so this record has to come before any type
                // 200. The text starts at offset 21 and is UTF-16 when byte 20 is non-zero,
                // otherwise ASCII.
                case 198:
                    ReadRecordBody();
                    token.albz = System.BitConverter.ToInt32(recordData, 0);
                    token.alcg = System.BitConverter.ToUInt16(recordData, 4);
                    token.alca = System.BitConverter.ToUInt16(recordData, 6);
                    token.alcn = System.BitConverter.ToUInt16(recordData, 8);
                    token.albx = System.BitConverter.ToUInt16(recordData, 10);
                    token.alby = System.BitConverter.ToUInt16(recordData, 12);
                    token.albs = (LockKind)recordData[16];
                    if (recordData[20] != 0)
                    {
                        token.alcl = System.Text.Encoding.Unicode.GetString(recordData, 21, recordData.Length - 21);
                    }
                    else
                    {
                        token.alcl = System.Text.Encoding.ASCII.GetString(recordData, 21, recordData.Length - 21);
                    }
                    break;
                // Steps back two bytes so that ReadCellRecords reads this type 199 itself and
                // opens its first cache.
                case 199:
                    reader.bada(-2);
                    ReadCellRecords();
                    break;
                // Steps back for ReadCacheRecords. Returning here skips the alcc fallback below,
                // but ReadCacheRecords always sets alcc.
                case 200:
                    reader.bada(-2);
                    ReadCacheRecords();
                    return;
                // Type 290: alch is converted from the double at offset 0 using
                // sheet.lhp().aeov().ywi(). The ushort at offset 8 is the number of field
                // definitions that follow; when it is zero none are read.
                case 290:
                    ReadRecordBody();
                    token.alch = DateConverter.auab(System.BitConverter.ToDouble(recordData, 0), sheet.lhp().aeov().ywi());
                    fieldCount = System.BitConverter.ToUInt16(recordData, 8);
                    if (fieldCount != 0)
                    {
                        ReadFieldRecords(fieldCount);
                    }
                    break;
            }
        }
        // If no row table was read, alcz(false, 1) is called instead.
        if (token.alcc == null)
        {
            token.alcz(false, 1);
        }
    }
    /// <summary>
    /// Reads field definitions until it meets type 10, 199 or 200. It then steps back over that
    /// type, so ReadStreamRecords handles it. fieldCount is passed in but does not bound the loop.
    /// Each type 249 starts a new NameToken, and the records that follow attach to the newest
    /// object of the right kind.
    /// </summary>
    private void ReadFieldRecords(int fieldCount)
    {
        ushort type = 0;
        NameToken field = null;
        RangeRecord range = null;
        RowBlock block = null;
        PackedFlags flags = null;
        int length;
        DimensionsSource dimensions;
        while (true)
        {
            recordType = reader.badb(lengthBuffer);
            type = recordType;
            switch (type)
            {
                case 10:
                case 199:
                case 200:
                    reader.bada(-2);
                    return;
                // Type 240: a RowBlock for the current field, with two single bytes and a ushort.
                case 240:
                    ReadRecordBody();
                    block = new RowBlock();
                    field.ajgn = block;
                    block.anka = recordData[0];
                    block.ankb = recordData[1];
                    block.ankc = System.BitConverter.ToUInt16(recordData, 2);
                    break;
                // Type 242: a PackedFlags entry added to the newest block.
                case 242:
                    ReadRecordBody();
                    flags = new PackedFlags();
                    block.anke.Add(flags);
                    flags.packedKindTag = System.BitConverter.ToUInt16(recordData, 0);
                    flags.maskBits = System.BitConverter.ToUInt16(recordData, 2);
                    flags.State = System.BitConverter.ToUInt16(recordData, 4);
                    break;
                // Type 245: adds a ushort item to the newest PackedFlags, creating its list on
                // first use.
                case 245:
                    ReadRecordBody();
                    if (flags.items == null)
                    {
                        flags.items = new System.Collections.ArrayList();
                    }
                    flags.items.Add((int)System.BitConverter.ToUInt16(recordData, 0));
                    break;
                // Type 246: a RangeRecord added to the current field's ajgl list, created on first
                // use.
                case 246:
                    ReadRecordBody();
                    range = new RangeRecord();
                    if (field.ajgl == null)
                    {
                        field.ajgl = new SubRecordList();
                    }
                    field.ajgl.qdb(range);
                    range.apid = System.BitConverter.ToUInt16(recordData, 0);
                    range.apie = System.BitConverter.ToUInt16(recordData, 2);
                    range.apif = System.BitConverter.ToUInt16(recordData, 4);
                    break;
                // Type 248: a DimensionsSource added to the newest range. The ushorts are read
                // from offsets 0, 2 and 6; offset 4 is not read.
                case 248:
                    ReadRecordBody();
                    dimensions = new DimensionsSource();
                    range.apii().avrj(dimensions);
                    dimensions.aera = System.BitConverter.ToUInt16(recordData, 0);
                    dimensions.aerb = System.BitConverter.ToUInt16(recordData, 2);
                    dimensions.aerc = System.BitConverter.ToUInt16(recordData, 6);
                    break;
                // Type 249: creates a new field and appends it to token.alck, creating that list
                // on first use.
                case 249:
                    ReadRecordBody();
                    field = new NameToken(token);
                    if (token.alck == null)
                    {
                        token.alck = new ListRecord2();
                    }
                    token.alck.asnf(field);
                    // The copied length is the declared ushort at offset 0, capped by the bytes
                    // after the four-byte header. For example, a declared 10 in an 8-byte record
                    // copies 4 bytes, and a record shorter than 4 bytes copies none.
                    length = System.Math.Min((int)System.BitConverter.ToUInt16(recordData, 0), System.Math.Max(0, recordData.Length - 4));
                    field.ajgk = new byte[length];
                    System.Array.Copy(recordData, 4, field.ajgk, 0, length);
                    break;
                // Type 259: sets ajgm from the Int16 at offset 2.
                case 259:
                    ReadRecordBody();
                    field.ajgm = System.BitConverter.ToInt16(recordData, 2);
                    break;
                // Any other type: its length is read and that many bytes are skipped.
                default:
                    recordLength = reader.badb(lengthBuffer);
                    reader.bada(recordLength);
                    break;
            }
        }
    }
    /// <summary>
    /// Reads caches until the stream ends or a type 10 record. Each type 199 opens a
    /// PivotFieldCache, and the value, range and 216 records that follow attach to the newest one.
    /// Type 200 hands over to ReadCacheRecords, and this loop continues after that returns.
    /// </summary>
    internal void ReadCellRecords()
    {
        PivotFieldCache cache = null;
        RecordEntry2 value = null;
        string text = null;
        ushort type = 0;
        byte errorCode = 0;
        int length;
        RangeRecord range;
        while (!reader.bacz())
        {
            recordType = reader.badb(lengthBuffer);
            type = recordType;
            if (type == 10)
            {
                reader.bada(2);
                return;
            }
            switch (type)
            {
                // Type 199: the cache header. The ushorts come from offsets 0, 2, 4 and 12, and
                // the name starts at offset 17. The name is UTF-16 when byte 16 is non-zero,
                // otherwise ASCII.
                case 199:
                    ReadRecordBody();
                    cache = new PivotFieldCache(token);
                    if (token.alce == null)
                    {
                        token.alce = new System.Collections.ArrayList();
                    }
                    token.alce.Add(cache);
                    cache.apil = System.BitConverter.ToUInt16(recordData, 0);
                    cache.apir = System.BitConverter.ToUInt16(recordData, 2);
                    cache.apjk(System.BitConverter.ToUInt16(recordData, 4));
                    cache.apiu = System.BitConverter.ToUInt16(recordData, 12);
                    if (recordData[16] != 0)
                    {
                        cache.apik = System.Text.Encoding.Unicode.GetString(recordData, 17, recordData.Length - 17);
                    }
                    else
                    {
                        cache.apik = System.Text.Encoding.ASCII.GetString(recordData, 17, recordData.Length - 17);
                    }
                    // When apjb() holds, values are collected in apim, and apjf(false) is called.
                    // When apjq() also holds, an SxRng with its own value list is created. It
                    // copies apis, and also apir when apjo() holds.
                    if (cache.apjb())
                    {
                        cache.apim = new System.Collections.ArrayList();
                        cache.apjf(false);
                        if (cache.apjq())
                        {
                            cache.apit = new MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng(cache);
                            cache.apit.enm = new System.Collections.ArrayList();
                            cache.apit.ent = cache.apis;
                            if (cache.apjo())
                            {
                                cache.apit.env = cache.apir;
                            }
                        }
                    }
                    break;
                case 200:
                    reader.bada(-2);
                    ReadCacheRecords();
                    break;
                // Types 201 to 207 each wrap one value in a RecordEntry2 and pass it to
                // AddCachedValue.
                case 201:
                    ReadRecordBody();
                    value = new RecordEntry2();
                    value.lpl = System.BitConverter.ToDouble(recordData, 0);
                    AddCachedValue(cache, value);
                    break;
                case 202:
                    ReadRecordBody();
                    value = new RecordEntry2();
                    value.lpl = recordData[0] != 0;
                    AddCachedValue(cache, value);
                    break;
                case 203:
                    ReadRecordBody();
                    value = new RecordEntry2();
                    // Each listed error byte sets lpl to the string that b("", 4) returns. Any
                    // other byte leaves lpl unset, but the entry is still added.
                    errorCode = recordData[0];
                    switch (errorCode)
                    {
                        case 0:
                            value.lpl = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                            break;
                        case 7:
                            value.lpl = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                            break;
                        case 15:
                            value.lpl = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                            break;
                        case 23:
                            value.lpl = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                            break;
                        case 29:
                            value.lpl = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                            break;
                        case 36:
                            value.lpl = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                            break;
                        case 42:
                            value.lpl = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                            break;
                    }
                    AddCachedValue(cache, value);
                    break;
                case 204:
                    ReadRecordBody();
                    value = new RecordEntry2();
                    value.lpl = System.BitConverter.ToInt16(recordData, 0);
                    AddCachedValue(cache, value);
                    break;
                // Type 205: text follows a flag byte at offset 2. With the flag clear, each byte
                // becomes the low byte of a UTF-16 unit, so byte values above 127 keep their value
                // as characters rather than going through ASCII decoding.
                case 205:
                    ReadRecordBody();
                    text = null;
                    if (recordData[2] != 0)
                    {
                        text = System.Text.Encoding.Unicode.GetString(recordData, 3, recordData.Length - 3);
                    }
                    else
                    {
                        int charCount = recordData.Length - 3;
                        byte[] wideText = new byte[charCount * 2];
                        for (int i = 0; i < charCount; i++)
                        {
                            wideText[i * 2] = recordData[3 + i];
                        }
                        text = System.Text.Encoding.Unicode.GetString(wideText, 0, charCount * 2);
                    }
                    value = new RecordEntry2();
                    value.lpl = text;
                    AddCachedValue(cache, value);
                    // After a text value, apjf(true) is called unless apjq() holds.
                    if (!cache.apjq())
                    {
                        cache.apjf(true);
                    }
                    break;
                case 206:
                    ReadRecordBody();
                    value = new RecordEntry2();
                    value.lpl = ReadDateTime(recordData, 0);
                    AddCachedValue(cache, value);
                    break;
                // Type 207 has no body: only its two length bytes are skipped.
                case 207:
                    reader.bada(2);
                    value = new RecordEntry2();
                    value.lpl = null;
                    AddCachedValue(cache, value);
                    break;
                // Type 216 is used only when the cache has an SxRng. Bit 0 sets eng, bit 1 sets
                // enk, and bits 2 to 4 go through RecordUtil.fyx to set enl. For example, byte
                // 0x0D gives true, false and fyx(3).
                case 216:
                    if (cache.apit != null)
                    {
                        ReadRecordBody();
                        cache.apit.eng = (recordData[0] & 1) != 0;
                        cache.apit.enk = (recordData[0] & 2) != 0;
                        cache.apit.enl = RecordUtil.fyx((recordData[0] & 31) >> 2);
                        // Copies the first two body bytes into the existing enn array.
                        System.Array.Copy(recordData, cache.apit.enn, 2);
                        // The numeric and date records that follow belong to this range, and
                        // ReadRangeValues reads them.
                        ReadRangeValues(cache);
                    }
                    else
                    {
                        recordLength = reader.badb(lengthBuffer);
                        reader.bada(recordLength);
                    }
                    break;
                // Type 246: a RangeRecord added to cache.apip. That list is created by a type 249
                // record, which must come first.
                case 246:
                    ReadRecordBody();
                    range = new RangeRecord();
                    cache.apip.Add(range);
                    range.apid = System.BitConverter.ToUInt16(recordData, 0);
                    range.apie = System.BitConverter.ToUInt16(recordData, 2);
                    range.apif = System.BitConverter.ToUInt16(recordData, 4);
                    break;
                // Type 249: copies bytes using the same length cap as in ReadFieldRecords, and
                // starts a fresh apip list for the 246 records that follow.
                case 249:
                    ReadRecordBody();
                    length = System.Math.Min((int)System.BitConverter.ToUInt16(recordData, 0), System.Math.Max(0, recordData.Length - 4));
                    cache.apio = new byte[length];
                    System.Array.Copy(recordData, 4, cache.apio, 0, length);
                    cache.apip = new System.Collections.ArrayList();
                    break;
                // Type 443: sets apiq from the ushort at offset 0.
                case 443:
                    ReadRecordBody();
                    cache.apiq = System.BitConverter.ToUInt16(recordData, 0);
                    break;
                default:
                    recordLength = reader.badb(lengthBuffer);
                    reader.bada(recordLength);
                    break;
            }
        }
    }
    /// <summary>
    /// When apjq() holds, the value goes to the SxRng list; otherwise it goes to apim. When the
    /// chosen list does not exist, the value is dropped.
    /// </summary>
    private void AddCachedValue(PivotFieldCache cache, RecordEntry2 value)
    {
        if (cache.apjq())
        {
            if (cache.apit != null && cache.apit.enm != null)
            {
                cache.apit.enm.Add(value);
            }
        }
        else if (cache.apim != null)
        {
            cache.apim.Add(value);
        }
    }
    /// <summary>
    /// Reads the run of 201, 204 and 206 records after a 216. Their position in the run decides
    /// where each value goes, and values past the fixed slots go to apim. Any other type ends the
    /// run: the reader steps back over it so ReadCellRecords reads it again.
    /// </summary>
    private void ReadRangeValues(PivotFieldCache cache)
    {
        RecordEntry2 value = null;
        int number = 0;
        ushort type = 0;
        int index = 0;
        while (!reader.bacz())
        {
            recordType = reader.badb(lengthBuffer);
            type = recordType;
            switch (type)
            {
                case 201:
                    ReadRecordBody();
                    value = new RecordEntry2();
                    value.lpl = System.BitConverter.ToDouble(recordData, 0);
                    // Doubles at positions 0, 1 and 2 set enq, enr and ens. Later doubles are
                    // added to apim when it exists.
                    if (index == 0)
                    {
                        cache.apit.enq = (double)value.lpl;
                    }
                    else if (index == 1)
                    {
                        cache.apit.enr = (double)value.lpl;
                    }
                    else if (index == 2)
                    {
                        cache.apit.ens = (double)value.lpl;
                    }
                    else if (cache.apim != null)
                    {
                        cache.apim.Add(value);
                    }
                    index++;
                    break;
                // An Int16 sets ens only at position 2. At any position it still takes up a place
                // in the count.
                case 204:
                    ReadRecordBody();
                    number = System.BitConverter.ToInt16(recordData, 0);
                    if (index == 2)
                    {
                        cache.apit.ens = number;
                    }
                    index++;
                    break;
                // Dates at positions 0 and 1 set eno and enp. For example, the run 206, 206, 204
                // sets eno, enp and then ens.
                case 206:
                    ReadRecordBody();
                    value = new RecordEntry2();
                    value.lpl = ReadDateTime(recordData, 0);
                    if (index == 0)
                    {
                        cache.apit.eno = (System.DateTime)value.lpl;
                    }
                    else if (index == 1)
                    {
                        cache.apit.enp = (System.DateTime)value.lpl;
                    }
                    else if (cache.apim != null)
                    {
                        cache.apim.Add(value);
                    }
                    index++;
                    break;
                default:
                    reader.bada(-2);
                    return;
            }
        }
    }
    /// <summary>
    /// Creates token.alcc from albz and albx, then fills the table's qgz rows. Each type 200 record
    /// opens the next row and writes the columns marked in qha. The value records that follow fill
    /// the other columns from left to right. It stops at a type 10 record or at the end of the
    /// stream.
    /// </summary>
    private void ReadCacheRecords()
    {
        SharedRecordTable table = new SharedRecordTable(token, token.albz, token.albx);
        token.alcc = table;
        // qhd() is called before qhe(), qha and qhb are read; the row length and both flag arrays
        // come from the table after that call.
        table.qhd();
        int rowLength = table.qhe();
        int columnCount = token.albx;
        bool[] indexed = table.qha;
        bool[] wide = table.qhb;
        // Starts at -1 so that the first type 200 record fills row 0.
        int rowIndex = -1;
        int column = 0;
        object[] row = null;
        string text = null;
        while (!reader.bacz())
        {
            recordType = reader.badb(lengthBuffer);
            if (recordType == 10)
            {
                reader.bada(2);
                return;
            }
            switch (recordType)
            {
                // Type 200: resets the value column and advances to the next row. Rows beyond
                // qgz.Count are read but not stored.
                case 200:
                    column = 0;
                    rowIndex++;
                    ReadRecordBody();
                    if (rowIndex < table.qgz.Count)
                    {
                        object[] indexRow = (object[])table.qgz[rowIndex];
                        // When the length differs from qhe(), columns marked in qhb take two bytes
                        // each. Otherwise every marked column takes one byte.
                        if (recordLength != rowLength)
                        {
                            int wideTarget = 0;
                            int wideOffset = 0;
                            while (wideOffset < recordLength)
                            {
                                while (wideTarget < columnCount && !indexed[wideTarget])
                                {
                                    wideTarget++;
                                }
                                if (wideTarget >= wide.Length || wideTarget >= indexRow.Length)
                                {
                                    break;
                                }
                                // For example, with qha {true, false, true} and qhb {false, false,
                                // true}, column 0 gets byte 0, column 1 is skipped, and column 2
                                // gets the ushort at bytes 1 and 2. A wide column with only one
                                // byte left stops the row.
                                if (!wide[wideTarget])
                                {
                                    indexRow[wideTarget++] = (int)recordData[wideOffset];
                                }
                                else
                                {
                                    if (wideOffset + 1 >= recordLength)
                                    {
                                        break;
                                    }
                                    indexRow[wideTarget++] = (int)System.BitConverter.ToUInt16(recordData, wideOffset);
                                    wideOffset++;
                                }
                                wideOffset++;
                            }
                        }
                        else
                        {
                            // One byte per marked column, in order, until the record's bytes or
                            // the row's columns run out.
                            int target = 0;
                            int offset = 0;
                            while (offset < recordLength)
                            {
                                while (target < columnCount && !indexed[target])
                                {
                                    target++;
                                }
                                if (target >= indexRow.Length)
                                {
                                    break;
                                }
                                indexRow[target++] = (int)recordData[offset++];
                            }
                        }
                    }
                    break;
                // Value records fill the columns not marked in qha. Marked columns are skipped
                // first, so the value lands in the next unmarked column.
                case 201:
                case 202:
                case 205:
                case 206:
                case 207:
                    while (column < columnCount && indexed[column])
                    {
                        column++;
                    }
                    ReadRecordBody();
                    if (rowIndex < table.qgz.Count)
                    {
                        row = (object[])table.qgz[rowIndex];
                        // Values beyond the end of the row are read but dropped.
                        if (column < row.Length)
                        {
                            switch (recordType)
                            {
                                case 201:
                                    row[column++] = System.BitConverter.ToDouble(recordData, 0);
                                    break;
                                case 202:
                                    row[column++] = recordData[0] != 0;
                                    break;
                                case 205:
                                    text = null;
                                    if (recordData[2] != 0)
                                    {
                                        text = System.Text.Encoding.Unicode.GetString(recordData, 3, recordData.Length - 3);
                                    }
                                    else
                                    {
                                        // Here text with the flag clear is decoded as ASCII,
                                        // unlike the byte widening in ReadCellRecords.
                                        text = System.Text.Encoding.ASCII.GetString(recordData, 3, recordData.Length - 3);
                                    }
                                    row[column++] = text;
                                    break;
                                case 206:
                                    row[column++] = ReadDateTime(recordData, 0);
                                    break;
                                case 207:
                                    row[column++] = null;
                                    break;
                            }
                        }
                    }
                    break;
                default:
                    recordLength = reader.badb(lengthBuffer);
                    reader.bada(recordLength);
                    break;
            }
        }
    }
    /// <summary>
    /// Reads a ushort length and then that many body bytes into a new array. A length of zero reads
    /// nothing and leaves recordData and its old bytes unchanged.
    /// </summary>
    private void ReadRecordBody()
    {
        recordLength = reader.badb(lengthBuffer);
        if (recordLength != 0)
        {
            recordData = new byte[recordLength];
            reader.bada(recordData);
        }
    }
    /// <summary>
    /// Builds a DateTime from recordData. The year and month are ushorts at offset and offset+2,
    /// and the day is the byte at offset+4. For a non-zero day, the hour, minute and second are the
    /// bytes at offset+5 to offset+7.
    /// </summary>
    private System.DateTime ReadDateTime(byte[] data, int offset)
    {
        int year = System.BitConverter.ToUInt16(recordData, offset);
        int month = System.BitConverter.ToUInt16(recordData, 2 + offset);
        byte day = recordData[4 + offset];
        System.DateTime date;
        // A day of zero gives midnight on the first of the month, and the time bytes are not read.
        if (day != 0)
        {
            date = new System.DateTime(year, month, recordData[4 + offset], recordData[5 + offset], recordData[6 + offset], recordData[7 + offset]);
        }
        else
        {
            date = new System.DateTime(year, month, 1);
        }
        return date;
    }
}
