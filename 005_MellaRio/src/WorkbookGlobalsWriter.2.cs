/*
 * Writes the workbook-global record stream in one fixed order: header and protection or encryption
 * data, code page and VBA flags, window settings, fonts, number formats, extended formats with
 * their optional extension records, styles, palette, views, one bound-sheet record per sheet,
 * external references, names, shared strings, theme and trailing records, and finally an
 * end-of-file record. WriteRecords drives the sequence and calls the private helpers at fixed
 * points. Font bytes collected in the font loop are looked up again by PrepareFormatRecord, so
 * fonts must be handled before extended formats. The sheet count is read once in the constructor
 * and bounds both the tab list and the sheetOffsets entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class WorkbookGlobalsWriter
{
    /// <summary>
    /// Seed passed to RecordTableEnumerator.Decode when the built-in style name table is first
    /// built.
    /// </summary>
    private const int StyleKeySeed = 9;

    private EvaluationContext context;
    private SheetContext3 workbook;
    private Worksheet2 worksheet;
    /// <summary>
    /// Captured once at construction, so sheets added to the workbook afterwards are neither listed
    /// in the tab record nor given a bound-sheet record or offset.
    /// </summary>
    private readonly int sheetCount;

    /// <summary>
    /// Caches the workbook from the context; the worksheet is stored but not read by any method
    /// here.
    /// </summary>
    public WorkbookGlobalsWriter(EvaluationContext context, Worksheet2 worksheet)
    {
        this.context = context;
        this.workbook = context.GetWorkbook();
        this.sheetCount = this.workbook.Count;
        this.worksheet = worksheet;
    }

    /// <summary>
    /// Emits every global record in order; sheetOffsets must hold at least sheetCount entries, or
    /// the bound-sheet loop throws IndexOutOfRangeException.
    /// </summary>
    internal void WriteRecords(RecordWriter6 writer, int[] sheetOffsets)
    {
        SectionRecord section = new SectionRecord(workbook.GetFileFormat());
        section.Serialize(writer);

        // The write-protection flag is checked twice so that its marker comes before the
        // protection or password packet and the file-sharing record comes after it.
        if (context.GetSettings().IsWriteProtected())
        {
            writer.Write(134);
        }

        // Existing workbook protection wins; only when it is null is the settings password
        // considered, and a null or empty password writes nothing here.
        if (workbook.GetProtection() != null)
        {
            CredentialPacket protection = new CredentialPacket();
            protection.SetCredentials(workbook.GetProtection());
            protection.Serialize(writer);
        }
        else if (context.GetSettings().GetPassword() != null && context.GetSettings().GetPassword() != "")
        {
            // With an encryption kind set, the encryptor is built from password, kind and key
            // length, written as the packet payload, then handed to the workbook; with no
            // encryption only the password itself is written as a name.
            if (context.GetEncryptionType() != EncryptionKind.None)
            {
                RecordEncryptor encryptor = RecordEncryptor.Create(context.GetSettings().GetPassword(), context.GetEncryptionType(), context.GetKeyLength());
                CredentialPacket encryption = new CredentialPacket();
                encryption.SetPayload(encryptor);
                encryption.Serialize(writer);
                workbook.SetEncryptor(encryptor);
            }
            else
            {
                CredentialPacket password = new CredentialPacket();
                password.SetName(context.GetSettings().GetPassword());
                password.Serialize(writer);
            }
        }

        if (context.GetSettings().IsWriteProtected())
        {
            FileSharingRecord sharing = new FileSharingRecord(context);
            sharing.Serialize(writer);
        }

        // Preserved header records are raw byte arrays written verbatim in list order; an element
        // that is not a byte[] makes the cast throw InvalidCastException.
        if (workbook.GetPreservedRecords() != null
            && workbook.GetPreservedRecords().HeaderRecords() != null
            && workbook.GetPreservedRecords().HeaderRecords().Count != 0)
        {
            for (int i = 0; i < workbook.GetPreservedRecords().HeaderRecords().Count; i++)
            {
                byte[] record = (byte[])workbook.GetPreservedRecords().HeaderRecords()[i];
                writer.Write(record);
            }
        }

        // Six-byte template whose last two bytes are overwritten with the first two bytes
        // BitConverter returns for the configured code page.
        byte[] codePage = new byte[] { 66, 0, 2, 0, 176, 4 };
        Array.Copy(BitConverter.GetBytes(context.GetSettings().CodePage), 0, codePage, 4, 2);
        writer.Write(codePage);

        if (workbook.HasVbaProject())
        {
            writer.Write(211);
            // The macro flag is only consulted when a VBA project exists.
            if (workbook.HasMacroFlag())
            {
                writer.Write(445);
            }
        }

        if (workbook.GetCodeName() != null)
        {
            NamePacket codeName = new NamePacket();
            codeName.SetNameField(workbook.GetCodeName());
            codeName.Serialize(writer);
        }

        // Writes id 317, a length of two bytes per sheet, then one 16-bit tab number per sheet
        // starting at 1; for example three sheets give length 6 followed by 1, 2, 3. Workbooks
        // with 4113 or more sheets skip the record entirely.
        if (sheetCount < 4113)
        {
            writer.WriteUInt16(317);
            writer.WriteUInt16(2 * sheetCount);
            for (int tab = 1; tab <= sheetCount; tab++)
            {
                writer.WriteUInt16(tab);
            }
        }

        if (workbook.GetRange() != null)
        {
            RangeRecord range = new RangeRecord((CellRange4)workbook.GetRange());
            range.Serialize(writer);
        }

        // Three fixed-size triples of id, length 2 and a 16-bit value; the last carries the
        // password hash, or 0 when no hash is set.
        if (workbook.IsProtected())
        {
            writer.WriteUInt16(25);
            writer.WriteUInt16(2);
            writer.WriteUInt16(workbook.IsWindowProtected() ? 1 : 0);

            writer.WriteUInt16(18);
            writer.WriteUInt16(2);
            writer.WriteUInt16(workbook.IsStructureProtected() ? 1 : 0);

            writer.WriteUInt16(19);
            if (workbook.GetPasswordHash() != 0)
            {
                writer.WriteUInt16(2);
                writer.Write(workbook.GetPasswordHash());
            }
            else
            {
                writer.WriteUInt16(2);
                writer.WriteUInt16(0);
            }
        }

        if (workbook.GetPreservedRecords() != null)
        {
            workbook.GetPreservedRecords().WriteGlobalRecords(writer);
        }

        // Runs before the fonts, so window values such as the first tab are already adjusted when
        // the window record is written.
        WriteWindowSettings(writer);

        // One TextRecordWriter is reused for every font, and it is serialized on each pass even
        // when BuildRecord returns no extra data.
        TextRecordWriter fontWriter = new TextRecordWriter();
        Hashtable fontData = new Hashtable();
        for (int fontIndex = 0; fontIndex < workbook.GetFonts().Count; fontIndex++)
        {
            CellData3 font = (CellData3)workbook.GetFonts()[fontIndex];
            ByteList data = fontWriter.BuildRecord(font, Connection.Biff8);
            if (data != null && data.Count != 0)
            {
                // Keys skip the value 4: positions 0 to 3 keep their index and later positions
                // shift up by one, so the font at position 4 is stored under 5.
                // PrepareFormatRecord reads this table with each style's font index.
                fontData[fontIndex >= 4 ? fontIndex + 1 : fontIndex] = data;
            }

            fontWriter.Serialize(writer);
        }

        for (int i = 0; i < workbook.GetNumberFormats().Count; i++)
        {
            StringRecord format = (StringRecord)workbook.GetNumberFormats()[i];
            format.Serialize(writer);
        }

        // A single format record, size counter and extension table are shared across all extended
        // formats; PrepareFormatRecord resets the record and fills the other two.
        HeaderPacket2 formatRecord = new HeaderPacket2();
        Hashtable extensions = new Hashtable();
        XfSizeCounter sizeCounter = new XfSizeCounter();
        for (int i = 0; i < workbook.GetExtendedFormats().Count; i++)
        {
            CellStyle5 style = workbook.GetExtendedFormats().Get(i);
            PrepareFormatRecord(style, i, formatRecord, sizeCounter, fontData, extensions);
            formatRecord.Serialize(writer);
        }

        // The extension header and records are written only when at least one extended format
        // produced extension bytes; the header receives the format count and the summed record
        // length.
        if (extensions.Count != 0)
        {
            XfExtensionHeader extensionHeader = new XfExtensionHeader();
            extensionHeader.Initialize(workbook.GetExtendedFormats().Count, sizeCounter.GetTotal());
            extensionHeader.Serialize(writer);
            for (int i = 0; i < workbook.GetExtendedFormats().Count; i++)
            {
                // Extension entries are keyed by format index, and formats without extension bytes
                // have no entry and are skipped.
                ByteList extension = (ByteList)extensions[i];
                if (extension != null)
                {
                    ListSerializer extensionRecord = new ListSerializer();
                    extensionRecord.SetData(i, extension);
                    extensionRecord.Serialize(writer);
                }
            }
        }

        WriteStyleRecords(writer);

        for (int i = 0; i < workbook.GetExtendedFormats().Count; i++)
        {
            CellStyle5 style = workbook.GetExtendedFormats().Get(i);
            // Only formats carrying a non-empty style name get a style-name record.
            if (style.GetStyleName() == null || style.GetStyleName() == "")
            {
                continue;
            }

            StyleNameRecord styleRecord = new StyleNameRecord();
            string styleName = style.GetStyleName();
            // The built-in name table is static and built only on first use, then shared by every
            // later writer.
            if (styleName != null && LookupTables2.BuiltInStyleIndexes == null)
            {
                Dictionary<string, int> indexes = new Dictionary<string, int>(6);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", StyleKeySeed), 0);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", StyleKeySeed), 1);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", StyleKeySeed), 2);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", StyleKeySeed), 3);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", StyleKeySeed), 4);
                indexes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", StyleKeySeed), 5);
                LookupTables2.BuiltInStyleIndexes = indexes;
            }

            int builtInIndex;
            // A name found in the table maps positions 0 to 5 to built-in ids 0, 3, 4, 5, 6 and 7;
            // for example position 2 writes built-in id 4 for this format index. Any other name
            // becomes a user-defined style.
            if (styleName != null && LookupTables2.BuiltInStyleIndexes.TryGetValue(styleName, out builtInIndex))
            {
                switch (builtInIndex)
                {
                    case 0:
                        styleRecord.SetBuiltIn((ushort)i, (byte)0);
                        break;
                    case 1:
                        styleRecord.SetBuiltIn((ushort)i, (byte)3);
                        break;
                    case 2:
                        styleRecord.SetBuiltIn((ushort)i, (byte)4);
                        break;
                    case 3:
                        styleRecord.SetBuiltIn((ushort)i, (byte)5);
                        break;
                    case 4:
                        styleRecord.SetBuiltIn((ushort)i, (byte)6);
                        break;
                    case 5:
                        styleRecord.SetBuiltIn((ushort)i, (byte)7);
                        break;
                    default:
                        styleRecord.SetUserDefined((ushort)i, style.GetStyleName());
                        break;
                }
            }
            else
            {
                styleRecord.SetUserDefined((ushort)i, style.GetStyleName());
            }

            styleRecord.Serialize(writer);
        }

        WriteItemCollection(writer);

        PaletteRecord palette = new PaletteRecord();
        palette.SetColors(workbook.GetPalette());
        palette.Serialize(writer);

        // Each user view is written as id 425, its byte length as a short, then the raw bytes;
        // after a non-empty list a 352 triple carries the natural-language flag.
        if (workbook.GetUserViews() != null)
        {
            ArrayList userViews = workbook.GetUserViews();
            if (userViews.Count > 0)
            {
                for (int i = 0; i < userViews.Count; i++)
                {
                    byte[] view = (byte[])userViews[i];
                    writer.WriteUInt16(425);
                    writer.Write((short)view.Length);
                    writer.Write(view);
                }

                writer.WriteUInt16(352);
                writer.WriteUInt16(2);
                writer.WriteUInt16(workbook.UsesNaturalLanguage() ? 1 : 0);
            }
        }

        if (workbook.GetBlocks() != null && workbook.GetBlocks().Count != 0)
        {
            foreach (CellBlock2 block in workbook.GetBlocks())
            {
                block.Write(writer);
            }
        }

        // This triple depends only on the natural-language flag, not on whether user views were
        // written.
        if (workbook.UsesNaturalLanguage())
        {
            writer.WriteUInt16(352);
            writer.WriteUInt16(2);
            writer.WriteUInt16(1);
        }

        // Before each bound-sheet record is written, its slot receives the current writer position
        // plus 4.
        for (int i = 0; i < sheetCount; i++)
        {
            sheetOffsets[i] = (int)(writer.GetPosition() + 4L);
            WorkbookContext sheet = workbook.GetSheet(i);
            string sheetName = sheet.GetName();
            short options = sheet.GetOptions();
            // Sheet kind is added to the stored options: 1536 for VBA modules, 512 for charts, 256
            // for macro sheets, nothing otherwise; a chart whose options are 0 writes 512.
            if (sheet.GetKind() == SheetKind.VbaModule)
            {
                options += 1536;
            }
            else if (sheet.GetKind() == SheetKind.Chart)
            {
                options += 512;
            }
            else if (sheet.GetKind() == SheetKind.MacroSheet)
            {
                options += 256;
            }

            BoundSheetRecord boundSheet = new BoundSheetRecord(options, sheetName, Connection.Biff8);
            boundSheet.Serialize(writer);
        }

        CountryRecord country = new CountryRecord(context.GetSettings().GetDefaultCountry(), context.GetSettings().GetSystemCountry());
        country.Serialize(writer);

        if (workbook.GetExternalBooks() != null && workbook.GetExternalBooks().Count != 0)
        {
            // Each external book writes its supporting-book record, then one record per
            // defined-name entry, then its non-empty caches.
            for (int bookIndex = 0; bookIndex < workbook.GetExternalBooks().Count; bookIndex++)
            {
                PathValue book = workbook.GetExternalBooks().Item(bookIndex);
                SupBookRecord supBook = new SupBookRecord();
                supBook.Initialize(book, sheetCount);
                supBook.Write(writer);

                for (int nameIndex = 0; nameIndex < book.Entries().Count; nameIndex++)
                {
                    BinaryDataRecordWriter nameWriter = new BinaryDataRecordWriter();
                    nameWriter.WriteExtendedRecord((DefinedName)book.Entries()[nameIndex]);
                    nameWriter.Serialize(writer);
                }

                if (book.Nodes() != null)
                {
                    ArrayList caches = book.Nodes();
                    for (int cacheIndex = 0; cacheIndex < caches.Count; cacheIndex++)
                    {
                        EntryCollection2 cache = (EntryCollection2)caches[cacheIndex];
                        if (cache != null && cache.HasEntries())
                        {
                            // The cache's position in the book's list is passed as the sheet index
                            // in the cache header.
                            WriteExternalCache(writer, cache, cacheIndex);
                        }
                    }
                }
            }
        }

        WriteExternSheet(writer);
        WriteNames(writer);

        DrawingGroupRecord drawingGroup = new DrawingGroupRecord(Connection.Biff8);
        drawingGroup.Serialize(writer);

        // The shared-string record is skipped when there is no table or it holds no strings.
        if (workbook.GetSharedStrings() != null && workbook.GetSharedStrings().Strings().Count != 0)
        {
            StyleRecord2 sharedStrings = new StyleRecord2();
            sharedStrings.Initialize(workbook, workbook.GetSharedStrings());
            sharedStrings.Write(writer);
        }

        if (workbook.GetFeatureTable() != null)
        {
            FeatureRecord feature = new FeatureRecord(workbook, 0);
            feature.SetSource(workbook.GetFeatureTable());
            feature.Serialize(writer);
        }

        ThemeRecord theme = new ThemeRecord();
        theme.SetTheme(workbook.Theme);
        theme.Write(writer, workbook);

        if (workbook.GetPreservedRecords() != null)
        {
            workbook.GetPreservedRecords().WriteDrawingRecords(writer);
            workbook.GetPreservedRecords().WriteTrailingRecords(writer);
        }

        // The compatibility record is optional and driven by the context options rather than the
        // workbook.
        if (context.Options.HasCompatibility())
        {
            CompatibilityRecord compatibility = new CompatibilityRecord();
            compatibility.Initialize(context);
            compatibility.Write(writer);
        }

        // The calculation record takes its id from the workbook's own context settings, which may
        // differ from the writer's context.
        HeaderCommand calculation = new HeaderCommand(0, workbook.GetContext().GetSettings().GetCalcId());
        calculation.Serialize(writer);

        EndOfFileRecord endOfFile = new EndOfFileRecord();
        endOfFile.Serialize(writer);
    }

    /// <summary>
    /// Writes one record block per style handle, but only when the workbook's item collection is
    /// non-empty; with no items, styles are skipped even if handles exist.
    /// </summary>
    private void WriteStyleRecords(RecordWriter6 writer)
    {
        ItemCollection items = context.GetWorkbook().GetItems();
        if (items == null || items.Count == 0)
        {
            return;
        }

        HandleList styles = context.GetWorkbook().GetStyleHandles();
        if (styles.Count == 0)
        {
            return;
        }

        for (int i = 0; i < styles.Count; i++)
        {
            CellStyle5 style = styles.Get(i);
            RecordBlock4 block = new RecordBlock4();
            block.BuildRecords(style, false, context);
            block.Serialize(writer);
        }
    }

    /// <summary>
    /// Writes the item header once, then each item followed by its chunks; a null or empty
    /// collection writes nothing, not even the header.
    /// </summary>
    private void WriteItemCollection(RecordWriter6 writer)
    {
        ItemCollection items = context.GetWorkbook().GetItems();
        if (items == null)
        {
            return;
        }

        int count = items.Count;
        if (count == 0)
        {
            return;
        }

        ItemHeaderRecord header = new ItemHeaderRecord(items);
        header.Serialize(writer);
        for (int i = 0; i < count; i++)
        {
            CellValue3 item = items.Get(i);
            WriteItem(item, writer);
        }
    }

    /// <summary>
    /// Each chunk record follows its item directly, keeping chunks grouped under the item they
    /// belong to.
    /// </summary>
    private void WriteItem(CellValue3 item, RecordWriter6 writer)
    {
        ItemRecord record = new ItemRecord(item);
        record.Serialize(writer);
        int count = item.GetChunks().Count;
        for (int i = 0; i < count; i++)
        {
            DataChunk chunk = item.GetChunks().Get(i);
            ChunkRecord chunkRecord = new ChunkRecord(chunk);
            chunkRecord.Serialize(writer);
        }
    }

    /// <summary>
    /// Writes the window record and a run of fixed triples of 16-bit id, length 2 and value.
    /// </summary>
    private void WriteWindowSettings(RecordWriter6 writer)
    {
        CalendarContext settings = context.GetSettings();
        // Keeps the active sheet within ten tabs of the first visible one; with active 15 and
        // first visible 2 the gap is 13, so the first tab becomes 5.
        if (workbook.GetActiveSheetIndex() - workbook.GetFirstVisibleSheet() > 10)
        {
            workbook.SetFirstTab(workbook.GetActiveSheetIndex() - 10);
        }

        WindowOptionsRecord window = new WindowOptionsRecord(workbook);
        window.Serialize(writer);

        writer.WriteUInt16(64);
        writer.WriteUInt16(2);
        writer.WriteUInt16(0);

        writer.WriteUInt16(141);
        writer.WriteUInt16(2);
        // Unknown display modes fall back to 0, the same value as ShowAll.
        switch (settings.GetObjectDisplayMode())
        {
            case ObjectDisplayMode.ShowAll:
                writer.WriteUInt16(0);
                break;
            case ObjectDisplayMode.ShowPlaceholders:
                writer.WriteUInt16(1);
                break;
            case ObjectDisplayMode.HideAll:
                writer.WriteUInt16(2);
                break;
            default:
                writer.WriteUInt16(0);
                break;
        }

        writer.WriteUInt16(34);
        writer.WriteUInt16(2);
        // 1 selects the 1904 date system, 0 the 1900 system.
        writer.WriteUInt16(settings.Uses1904DateSystem() ? 1 : 0);

        writer.WriteUInt16(14);
        writer.WriteUInt16(2);
        // The value is inverted: 0 when precision-as-displayed is on, 1 when it is off.
        writer.WriteUInt16(settings.IsPrecisionAsDisplayed() ? 0 : 1);

        writer.WriteUInt16(439);
        writer.WriteUInt16(2);
        writer.WriteUInt16(0);

        writer.WriteUInt16(218);
        writer.WriteUInt16(2);
        writer.Write(workbook.GetFirstTab());
    }

    /// <summary>
    /// The eight-byte header carries 89 and 4 in its low bytes, the row count in bytes 4 to 5 and
    /// the cache index in bytes 6 to 7; counts are cast to ushort, so 70000 rows would be recorded
    /// as 4464.
    /// </summary>
    private void WriteExternalCache(RecordWriter6 writer, EntryCollection2 cache, int sheetIndex)
    {
        byte[] header = new byte[8];
        header[0] = 89;
        header[2] = 4;
        Array.Copy(BitConverter.GetBytes((ushort)cache.Rows.Count), 0, header, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, header, 6, 2);
        writer.Write(header);

        // The header counts every row, but only rows that hold values get a row record.
        for (int i = 0; i < cache.Rows.Count; i++)
        {
            ValueRow row = (ValueRow)cache.Rows[i];
            if (row.HasValues())
            {
                RowCacheRecord rowRecord = new RowCacheRecord();
                rowRecord.SetRow(row);
                rowRecord.Serialize(writer);
            }
        }
    }

    /// <summary>
    /// Writes each defined name in table order, followed by a comment record only when its
    /// description is non-empty.
    /// </summary>
    private void WriteNames(RecordWriter6 writer)
    {
        NameTable2 names = workbook.GetNames();
        for (int i = 0; i < names.Count; i++)
        {
            Formula3 name = names.Get(i);
            NameRecord nameRecord = new NameRecord(name);
            nameRecord.Serialize(writer);
            if (name.GetDescription() != null && name.GetDescription() != "")
            {
                NameCommentRecord comment = new NameCommentRecord();
                comment.SetName(name);
                comment.Serialize(writer);
            }
        }
    }

    /// <summary>
    /// The reference table fills the record's reference list before serialization, so the record
    /// reflects references known at this point.
    /// </summary>
    private void WriteExternSheet(RecordWriter6 writer)
    {
        ExternSheetRecord externSheet = new ExternSheetRecord(workbook.GetFileFormat());
        workbook.GetReferenceTable().Fill(externSheet.References);
        externSheet.Serialize(writer);
    }

    /// <summary>
    /// Fills the shared record for one extended format and returns nothing; its outputs are the
    /// serialized record state, the size total and the extension table.
    /// </summary>
    private void PrepareFormatRecord(CellStyle5 style, int index, HeaderPacket2 record, XfSizeCounter sizeCounter, Hashtable fontData, Hashtable extensions)
    {
        // Resetting is needed because the same record instance is reused for every format, and
        // values from the previous style would otherwise carry over.
        record.ResetDefaults();
        record.WriteLeadingWord((ushort)style.GetFont().GetIndex());
        ByteList extension = record.BuildFrame(style, index);
        sizeCounter.Accumulate(record.GetLength());
        // Uses the shifted font keys built in WriteRecords; fonts without extra data return null
        // and add nothing.
        ByteList fontBytes = (ByteList)fontData[style.GetFont().GetIndex()];
        if (fontBytes != null)
        {
            extension.AddRange(fontBytes);
        }

        // Only non-empty extensions are stored, which is what later decides whether the extension
        // header is written at all.
        if (extension.Count != 0)
        {
            extensions[index] = extension;
        }
    }
}
