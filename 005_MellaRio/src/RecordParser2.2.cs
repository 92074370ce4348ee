/*
 * Reads several workbook-level records from a record stream into the parser's state: an embedded
 * theme package, pivot cache records, the extern-sheet table, supporting-book entries with their
 * external names and cached cell values, a sheet extension and a palette. Each reader pulls a
 * record with ahfa and decodes little-endian fields from the ahen buffer with BitConverter. It
 * then looks at the following record types with bblo, takes in the types it accepts, and steps
 * back two bytes with bblm(-2) when it meets another type, so the caller reads that type next.
 * Records of type 60 are handled as continuations whose bytes extend the previous record, and
 * ReadSupBook calls ReadCachedValues for each following record of type 89.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordParser2
{
    #region Methods

    /// <summary>
    /// Joins the payload of the current record and of every directly following type-2175 record
    /// into one memory stream, opens those bytes as an archive and loads one named entry as XML.
    /// The first record loses a 16-byte header and each later one a 12-byte header. Any exception
    /// while the archive is read ends the method silently, with nothing loaded.
    /// </summary>
    private void ReadTheme(RecordStream stream)
    {
        ahfa(stream);
        MemoryStream package = new MemoryStream();
        package.Write(ahen, 16, ahel - 16);
        while (true)
        {
            ahek = stream.bblo(ahem);
            if (ahek != 2175)
            {
                break;
            }
            ahfa(stream);
            package.Write(ahen, 12, ahel - 12);
        }
        // Undoes the two-byte type read that ended the loop, so the caller sees that record.
        stream.bblm(-2);
        // The package is empty only when the first record is exactly 16 bytes and every later one
        // exactly 12.
        if (package.Length == 0L)
        {
            return;
        }
        try
        {
            package.Position = 0L;
            RecordCollection4 archive = RecordCollection4.gnk((Stream)package);
            string entryName = RecordTableEnumerator.b("", 17);
            // A result of -1 means the entry is absent; loading is skipped, but gpd is still
            // called on the archive.
            if (archive.goa(entryName, true) != -1)
            {
                ArchiveEntry entry = archive.gok(entryName);
                Stream entryStream = archive.goa(entry);
                XmlDocument document = XmlHelper2.bayy(entryStream);
                // The entry stream is closed as soon as it has been parsed into the XmlDocument,
                // before the reader loads it.
                entryStream.Close();
                SpreadsheetPartReader reader = new SpreadsheetPartReader(ahed.tdi(), entryName);
                reader.Load(document);
            }
            archive.gpd();
        }
        catch
        {
            return;
        }
    }

    /// <summary>
    /// Groups records into BindingContext caches until a record of type 352 or 133 appears. ahek
    /// must already hold the current type on entry, because the loop tests it before reading. Every
    /// record goes to ahew, and its buffer is added to the current cache's amev list. The first
    /// record must be type 213; otherwise cache is still null when a later step uses it.
    /// </summary>
    private void ReadPivotCaches(RecordStream stream)
    {
        BindingContext cache = null;
        while (ahek != 352 && ahek != 133)
        {
            ahew(stream, (int)ahek);
            ushort recordType = ahek;
            if (recordType == 213)
            {
                // A type-213 record starts a new cache, which is registered with the owner and
                // counted in admc.
                cache = new BindingContext(ahed.tfs());
                ahed.tfs().adme(cache);
                ahed.tfs().admc++;
                cache.amev = new ArrayList();
                // admb keeps the largest amen seen; caches with 3, 7 and 5 leave it at 7.
                cache.amen = BitConverter.ToUInt16(ahen, 4);
                if (cache.amen > ahed.tfs().admb)
                {
                    ahed.tfs().admb = cache.amen;
                }
            }
            else if (recordType == 227)
            {
                int sourceType = BitConverter.ToUInt16(ahen, 4);
                cache.amdz = CodeConverter.ToFlagSet(sourceType);
            }
            // The type-213 record is itself added to the list of the cache it just created.
            cache.amev.Add((object)ahen);
            ahek = stream.bblo(ahem);
        }
        stream.bblm(-2);
    }

    /// <summary>
    /// Rebuilds the tds table from sheet-reference triples. Before that, it makes sure the entry
    /// collection holds a relative entry. If none exists, it appends an internal FilePath and
    /// passes its index, the Count before the append, to tdx.
    /// </summary>
    private void ReadExternSheet(RecordStream stream)
    {
        EntryCollection3 entries = ahed.tel();
        bool found = false;
        for (int i = 0; i < entries.Count; i++)
        {
            FilePath entry = entries.GetEntry(i);
            if (entry.IsRelative)
            {
                found = true;
                break;
            }
        }
        if (!found)
        {
            FilePath internalEntry = new FilePath(ValueKind6.Internal);
            ahed.tdx(entries.Count);
            entries.AppendEntry(internalEntry);
        }
        ahfa(stream);
        ushort count = BitConverter.ToUInt16(ahen, 0);
        // The table is cleared first, so each call replaces the earlier triples instead of adding
        // to them.
        ahed.tds().Clear();
        // Each triple takes 6 bytes after a 2-byte count. A count of 1370 needs 8222 bytes and
        // fits in one record, while 1371 needs 8228 and takes the spill path below. The loop also
        // stops early if the buffer holds fewer triples than the count.
        if (count * 6 + 2 <= 8224)
        {
            for (int i = 0; i < count && 6 * i + 8 <= ahen.Length; i++)
            {
                ushort book = BitConverter.ToUInt16(ahen, 6 * i + 2);
                ushort firstSheet = BitConverter.ToUInt16(ahen, 6 * i + 4);
                ushort lastSheet = BitConverter.ToUInt16(ahen, 6 * i + 6);
                ahed.tds().mfa(book, firstSheet, lastSheet);
            }
            return;
        }
        // In the spill path, the declared count is not used. Every whole triple after the count
        // prefix is read, then every triple in each following type-60 record.
        int inRecord = (ahen.Length - 2) / 6;
        for (int i = 0; i < inRecord; i++)
        {
            ushort book = BitConverter.ToUInt16(ahen, 6 * i + 2);
            ushort firstSheet = BitConverter.ToUInt16(ahen, 6 * i + 4);
            ushort lastSheet = BitConverter.ToUInt16(ahen, 6 * i + 6);
            ahed.tds().mfa(book, firstSheet, lastSheet);
        }
        while (true)
        {
            ahek = stream.bblo(ahem);
            if (ahek != 60)
            {
                stream.bblm(-2);
                return;
            }
            ahfa(stream);
            // Continuation records have no count prefix, so their triples start at offset 0.
            inRecord = ahen.Length / 6;
            for (int i = 0; i < inRecord; i++)
            {
                ushort book = BitConverter.ToUInt16(ahen, 6 * i);
                ushort firstSheet = BitConverter.ToUInt16(ahen, 6 * i + 2);
                ushort lastSheet = BitConverter.ToUInt16(ahen, 6 * i + 4);
                ahed.tds().mfa(book, firstSheet, lastSheet);
            }
        }
    }

    /// <summary>
    /// Builds one FilePath from the current record and collects each following type-35 record as an
    /// ExternalName on it. It then appends the book to tel() and reads any type-89 cached-value
    /// groups for it. The collection behind tel() is created on first use.
    /// </summary>
    private void ReadSupBook(RecordStream stream)
    {
        ahfa(stream);
        if (ahed.tel() == null)
        {
            ahed.tcn(new EntryCollection3());
        }
        FilePath book = new FilePath();
        // A 4-byte record is a marker told apart by its byte values. A longer record holds a sheet
        // count, then strings.
        if (ahen.Length != 4)
        {
            int sheetCount = BitConverter.ToUInt16(ahen, 0);
            // A sheet count of 0 marks the book Ole; any other count marks it External.
            book.Mode = sheetCount == 0 ? ValueKind6.Ole : ValueKind6.External;
            int offset = 2;
            int charCount = BitConverter.ToUInt16(ahen, offset);
            // Each string has a 2-byte char count and a flag byte. With flag 1, chars are two
            // bytes each. Otherwise each byte becomes the low byte of a UTF-16 unit. For 3 chars,
            // offset advances 9 with flag 1 and 6 without.
            if (ahen[offset + 2] == 1)
            {
                book.Path = Encoding.Unicode.GetString(ahen, offset + 3, charCount * 2);
                offset += 3 + charCount * 2;
            }
            else
            {
                byte[] chars = new byte[2 * charCount];
                for (int i = 0; i < charCount; i++)
                {
                    chars[2 * i] = ahen[offset + 3 + i];
                }
                book.Path = Encoding.Unicode.GetString(chars, 0, chars.Length);
                offset += 3 + charCount;
            }
            if (sheetCount != 0)
            {
                string[] sheetNames = new string[sheetCount];
                for (int index = 0; index < sheetCount; index++)
                {
                    charCount = BitConverter.ToUInt16(ahen, offset);
                    if (ahen[offset + 2] == 1)
                    {
                        sheetNames[index] = Encoding.Unicode.GetString(ahen, offset + 3, charCount * 2);
                        offset += 3 + charCount * 2;
                    }
                    else
                    {
                        byte[] chars = new byte[2 * charCount];
                        for (int i = 0; i < charCount; i++)
                        {
                            chars[2 * i] = ahen[offset + 3 + i];
                        }
                        sheetNames[index] = Encoding.Unicode.GetString(chars, 0, chars.Length);
                        offset += 3 + charCount;
                    }
                    // When the names run to ahel and more remain, the next record must be type 60
                    // and parsing restarts at its offset 0. If it is not, the loop stops and the
                    // remaining names stay null.
                    if (offset >= ahel && index != sheetCount - 1)
                    {
                        ahek = stream.bblo(ahem);
                        if (ahek != 60)
                        {
                            stream.bblm(-2);
                            break;
                        }
                        ahfa(stream);
                        offset = 0;
                    }
                }
                book.Segments = sheetNames;
            }
        }
        else if (ahen[2] == 1 && ahen[3] == 4)
        {
            book.Mode = ValueKind6.Internal;
            // tdx gets the index this book will occupy, because the book is appended only after
            // its names are read.
            ahed.tdx(ahed.tel().Count);
        }
        else if (ahen[0] == 1 && ahen[2] == 1 && ahen[3] == 58)
        {
            // A 4-byte record that matches neither pattern keeps the default Mode.
            book.Mode = ValueKind6.AddIn;
        }
        while (true)
        {
            ahek = stream.bblo(ahem);
            if (ahek != 35)
            {
                break;
            }
            ahfa(stream);
            ExternalName name = new ExternalName(book);
            // Bytes 0 to 1 and 2 to 5 are passed as a ushort and an int. The name's length is at
            // byte 6, its flag at byte 7, and its text starts at byte 8.
            name.axut(BitConverter.ToUInt16(ahen, 0));
            name.axuv(BitConverter.ToInt32(ahen, 2));
            int position = 8;
            if (name.axvb())
            {
                name.axuq = ahen[position];
                // Every case from 0 to 13 makes the same call, so the byte only changes axuq.
                // Other values set no name, and position advances one byte either way.
                switch (ahen[position])
                {
                    case 0:
                        name.axut(RecordTableEnumerator.b("", 14));
                        break;
                    case 1:
                        name.axut(RecordTableEnumerator.b("", 14));
                        break;
                    case 2:
                        name.axut(RecordTableEnumerator.b("", 14));
                        break;
                    case 3:
                        name.axut(RecordTableEnumerator.b("", 14));
                        break;
                    case 4:
                        name.axut(RecordTableEnumerator.b("", 14));
                        break;
                    case 5:
                        name.axut(RecordTableEnumerator.b("", 14));
                        break;
                    case 6:
                        name.axut(RecordTableEnumerator.b("", 14));
                        break;
                    case 7:
                        name.axut(RecordTableEnumerator.b("", 14));
                        break;
                    case 8:
                        name.axut(RecordTableEnumerator.b("", 14));
                        break;
                    case 9:
                        name.axut(RecordTableEnumerator.b("", 14));
                        break;
                    case 10:
                        name.axut(RecordTableEnumerator.b("", 14));
                        break;
                    case 11:
                        name.axut(RecordTableEnumerator.b("", 14));
                        break;
                    case 12:
                        name.axut(RecordTableEnumerator.b("", 14));
                        break;
                    case 13:
                        name.axut(RecordTableEnumerator.b("", 14));
                        break;
                }
                position++;
            }
            else if (ahen[7] != 0)
            {
                name.axut(Encoding.Unicode.GetString(ahen, 8, ahen[6] * 2));
                position += ahen[6] * 2;
            }
            else
            {
                int nameLength = ahen[6];
                byte[] chars = new byte[2 * nameLength];
                for (int i = 0; i < nameLength; i++)
                {
                    chars[2 * i] = ahen[8 + i];
                }
                name.axut(Encoding.Unicode.GetString(chars, 0, chars.Length));
                position += ahen[6];
            }
            // Any bytes left after the name are copied out and passed to the byte-array overload
            // of axut.
            if (ahen.Length - position > 0)
            {
                byte[] definition = new byte[ahen.Length - position];
                Array.Copy((Array)ahen, position, (Array)definition, 0, definition.Length);
                name.axut(definition);
            }
            // Only the first name can cause this. An Ole book whose first name record is exactly 9
            // bytes becomes Dde.
            if (book.Mode == ValueKind6.Ole && book.Entries.Count == 0 && ahen.Length == 9)
            {
                book.Mode = ValueKind6.Dde;
            }
            book.Entries.Add((object)name);
        }
        stream.bblm(-2);
        ahed.tel().AppendEntry(book);
        while (true)
        {
            ahek = stream.bblo(ahem);
            if (ahek != 89)
            {
                break;
            }
            ReadCachedValues(stream, book);
        }
        stream.bblm(-2);
    }

    /// <summary>
    /// Reads a row count and a sheet index, then one record of type 90 or 60 per row. A count of 0
    /// returns before any sheet node is created. In a row record, byte 0 is the last column, byte 1
    /// the first column and bytes 2 to 3 the row. The values follow, each starting with a type
    /// byte.
    /// </summary>
    private void ReadCachedValues(RecordStream stream, FilePath book)
    {
        ahfa(stream);
        int rowCount = BitConverter.ToUInt16(ahen, 0);
        int sheetIndex = BitConverter.ToUInt16(ahen, 2);
        if (rowCount == 0)
        {
            return;
        }
        OrderedEntryList sheet = book.GetOrCreateNode(sheetIndex);
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            ahek = stream.bblo(ahem);
            if (ahek != 90 && ahek != 60)
            {
                stream.bblm(-2);
                return;
            }
            ahfa(stream);
            int firstColumn = ahen[1];
            int lastColumn = ahen[0];
            int row = BitConverter.ToUInt16(ahen, 2);
            CellRange4 cells = sheet.GetOrAddNode(row);
            int position = 4;
            int previousColumn = -1;
            int column = firstColumn;
            while (column <= lastColumn)
            {
                // When the buffer runs out in the middle of a row, the next record must be type
                // 60. Otherwise the row stops, and the next row reads a fresh record.
                if (position >= ahen.Length)
                {
                    ahek = stream.bblo(ahem);
                    if (ahek != 60)
                    {
                        stream.bblm(-2);
                        break;
                    }
                    ahfa(stream);
                    position = 0;
                }
                // A 9-byte non-string value that would cross the buffer end is moved into a new
                // ahen. Its leftover bytes are joined to the next record. With length 100 and
                // position 95, the new buffer is 5 bytes plus the next record's length, and
                // reading resumes at 0.
                if (ahen[position] != 2 && position + 9 > ahen.Length)
                {
                    byte[] previous = ahen;
                    ahek = stream.bblo(ahem);
                    if (ahek != 60)
                    {
                        stream.bblm(-2);
                        break;
                    }
                    ahfa(stream);
                    byte[] next = ahen;
                    ahen = new byte[next.Length + previous.Length - position];
                    Array.Copy((Array)previous, position, (Array)ahen, 0, previous.Length - position);
                    Array.Copy((Array)next, 0, (Array)ahen, previous.Length - position, next.Length);
                    position = 0;
                }
                byte valueType = ahen[position];
                switch (valueType)
                {
                    // Type 0 creates no cell, but it still counts as the previous column for the
                    // next tsw call.
                    case 0:
                        position += 9;
                        break;
                    case 1:
                        cells.tsw(previousColumn, column, EntryKind.Number, ahen, position + 1);
                        position += 9;
                        break;
                    case 2:
                        {
                            cells.tsw(previousColumn, column, EntryKind.String, ahen, position + 1);
                            // A string takes the type byte, a 2-byte count, a flag byte, then
                            // count or twice count bytes, depending on the flag.
                            int charCount = BitConverter.ToUInt16(ahen, position + 1);
                            if (ahen[position + 3] != 0)
                            {
                                position += 4 + charCount * 2;
                            }
                            else
                            {
                                position += 4 + charCount;
                            }
                            break;
                        }
                    case 4:
                        cells.tsw(previousColumn, column, EntryKind.Boolean, ahen, position + 1);
                        position += 9;
                        break;
                    case 16:
                        cells.tsw(previousColumn, column, EntryKind.Error, ahen, position + 1);
                        position += 9;
                        break;
                    // An unknown value type abandons every remaining row, not only the current
                    // one.
                    default:
                        return;
                }
                previousColumn = column;
                column++;
            }
        }
    }

    /// <summary>
    /// The int at offset 16 goes to lop only when it is at most 65, and the attribute at offset 24
    /// is read only when the record is exactly 40 bytes.
    /// </summary>
    private void ReadSheetExt(RecordStream stream)
    {
        ahfa(stream);
        int colorIndex = BitConverter.ToInt32(ahen, 16);
        if (colorIndex <= 65)
        {
            ahef.lop(BitConverter.ToInt32(ahen, 16));
        }
        if (ahel == 40)
        {
            ahef.lnp = ReadAttribute(ahen, 24);
        }
    }

    /// <summary>
    /// Stores colors under palette indices that start at 8. The count is the smaller of the
    /// declared count and the 4-byte entries that fit after it. A declared 56 with a 226-byte
    /// record fills indices 8 through 63.
    /// </summary>
    private void ReadPalette(RecordStream stream)
    {
        ahfa(stream);
        int count = Math.Min(BitConverter.ToUInt16(ahen, 0), (ahen.Length - 2) / 4);
        for (int i = 0; i < count; i++)
        {
            int color = BitConverter.ToInt32(ahen, 4 * i + 2);
            ahed.tdh().rct(color, i + 8);
        }
    }

    #endregion Methods
}
