/*
 * Writes the workbook-level part of a spreadsheet byte stream into a ByteSink. The steps run in a
 * fixed order: the opening BofRecord, then protection and encryption data, drawing-group data and
 * code page, then fonts, formats and styles. Sheet entries, external book links, defined names,
 * conditions, hyperlinks and pivot data follow, and the stream closes with EndWriter. Many
 * settings are written inline as a 16-bit code, a 2-byte size and a 16-bit value. Some steps also
 * change the shared WorkbookContext4: the encryptor, the bound range and the chunk list are set or
 * added while writing. WriteSheetBody fills the caller's sheetOffsets array with the position of
 * each sheet entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetRecordWriter
{
    /// <summary>
    /// Maps six names to positions 0 to 5. It is shared by all instances and is built on first use
    /// inside WriteSheetBody.
    /// </summary>
    private static Dictionary<string, int> builtInStyleNames;

    private Workbook2 workbook;
    private WorkbookContext4 context;
    private FormatTable formatTable;
    /// <summary>
    /// Taken from the context once, at construction. Later changes to the context's count do not
    /// affect the sheet loops or the sheetOffsets entries this class writes.
    /// </summary>
    private readonly int sheetCount;

    // Methods
    public SheetRecordWriter(Workbook2 workbook, FormatTable formatTable)
    {
        this.workbook = workbook;
        this.context = workbook.GetContext();
        this.sheetCount = this.context.Count;
        this.formatTable = formatTable;
    }

    /// <summary>
    /// sheetOffsets must hold at least sheetCount entries. Entry i receives the stream position of
    /// sheet i's record.
    /// </summary>
    internal void WriteSheetBody(ByteSink sink, int[] sheetOffsets)
    {
        new BofRecord(this.context.GetVersionInfo()).Write(sink);
        if (this.workbook.GetCalcContext().IsWriteProtected())
        {
            sink.Write(0x86);
        }
        // Encryption info already on the context wins. A password only leads to new encryption
        // data when there is no such info.
        if (this.context.GetEncryptionInfo() != null)
        {
            PayloadWriter payloadWriter = new PayloadWriter();
            payloadWriter.SetData(this.context.GetEncryptionInfo());
            payloadWriter.Write(sink);
        }
        else if ((this.workbook.GetCalcContext().GetPassword() != null) && (this.workbook.GetCalcContext().GetPassword() != ""))
        {
            // If an encryption type is set, the encryptor created here is also stored on the
            // shared context. Without one, the plain password is written instead.
            if (this.workbook.GetEncryptionType() != EncryptionType.None)
            {
                EncryptionProvider encryptor = EncryptionProvider.Create(this.workbook.GetCalcContext().GetPassword(), this.workbook.GetEncryptionType(), this.workbook.GetKeyLength());
                PayloadWriter encryptionWriter = new PayloadWriter();
                encryptionWriter.SetData(encryptor);
                encryptionWriter.Write(sink);
                this.context.SetEncryptor(encryptor);
            }
            else
            {
                PayloadWriter passwordWriter = new PayloadWriter();
                passwordWriter.SetData(this.workbook.GetCalcContext().GetPassword());
                passwordWriter.Write(sink);
            }
        }
        if (this.workbook.GetCalcContext().IsWriteProtected())
        {
            new WriteAccessRecord(this.workbook).Write(sink);
        }
        // Each stored record is a raw byte array and is copied to the sink as it is.
        if ((this.context.GetDrawingGroup() != null) && (this.context.GetDrawingGroup().GetRecords() != null) && (this.context.GetDrawingGroup().GetRecords().Count > 0))
        {
            for (int i = 0; i < this.context.GetDrawingGroup().GetRecords().Count; i++)
            {
                byte[] buffer1 = (byte[]) this.context.GetDrawingGroup().GetRecords()[i];
                sink.Write(buffer1);
            }
        }
        byte[] buffer3 = new byte[] { 
            0x42, 0, 2, 0, 0xb0, 4
         };
        // Only the low two bytes of the code page replace the last two bytes of the 6-byte block.
        // On a little-endian machine, code page 1252 gives 0xE4, 0x04, and 1200 gives the same
        // 0xB0, 0x04 already in the buffer.
        Array.Copy(BitConverter.GetBytes(this.workbook.GetCalcContext().CodePage), 0, buffer3, 4, 2);
        sink.Write(buffer3);
        if (this.context.HasVbaProject())
        {
            sink.Write(0xd3);
            // The signature code is only written when a VBA project exists.
            if (this.context.HasVbaSignature())
            {
                sink.Write(0x1bd);
            }
        }
        if (this.context.GetAutoFilterInfo() != null)
        {
            AutoFilterWriter autoFilterWriter = new AutoFilterWriter();
            autoFilterWriter.SetData(this.context.GetAutoFilterInfo());
            autoFilterWriter.Write(sink);
        }
        // Writes a size of two bytes per sheet and then the numbers 1 to sheetCount. For 3 sheets
        // the values are 0x13d, 6, 1, 2, 3. At 4113 sheets or more the whole block is skipped.
        if (this.sheetCount < 4113)
        {
            sink.WriteUInt16(0x13d);
            sink.WriteUInt16(2 * this.sheetCount);
            for (int tab = 1; tab <= this.sheetCount; tab++)
            {
                sink.WriteUInt16(tab);
            }
        }
        if (this.context.GetChartInfo() != null)
        {
            new ChartWriter((CellRange) this.context.GetChartInfo()).Write(sink);
        }
        // Writes three settings: window protection and structure protection as 1 or 0, then the
        // password hash. A zero hash is written as a 16-bit 0.
        if (this.context.IsProtected())
        {
            sink.WriteUInt16(0x19);
            sink.WriteUInt16(2);
            sink.WriteUInt16(this.context.IsWindowProtected() ? 1 : 0);
            sink.WriteUInt16(0x12);
            sink.WriteUInt16(2);
            sink.WriteUInt16(this.context.IsStructureProtected() ? 1 : 0);
            sink.WriteUInt16(0x13);
            if (this.context.GetPasswordHash() != 0)
            {
                sink.WriteUInt16(2);
                sink.Write(this.context.GetPasswordHash());
            }
            else
            {
                sink.WriteUInt16(2);
                sink.WriteUInt16(0);
            }
        }
        if (this.context.GetDrawingGroup() != null)
        {
            this.context.GetDrawingGroup().WriteHeader(sink);
        }
        this.WriteWorkbookSettings(sink);
        FontRecordBuilder fontBuilder = new FontRecordBuilder();
        Hashtable fontEntries = new Hashtable();
        // Keys skip the value 4. Fonts 0 to 3 keep their index, font 4 is stored under key 5, font
        // 5 under 6, and so on. CollectEntries looks these keys up by font index. Every font is
        // written whether or not it produced entries.
        for (int fontIndex = 0; fontIndex < this.context.GetFonts().Count; fontIndex++)
        {
            EntryCollection entries = fontBuilder.Build((CellFormat9) this.context.GetFonts()[fontIndex], FormatVersion.Excel97);
            if ((entries != null) && (entries.Count != 0))
            {
                int key = (fontIndex >= 4) ? (fontIndex + 1) : fontIndex;
                fontEntries[key] = entries;
            }
            fontBuilder.Write(sink);
        }
        for (int i = 0; i < this.context.GetFormats().Count; i++)
        {
            ((CellFormat3) this.context.GetFormats()[i]).Write(sink);
        }
        SstBuilder styleBuilder = new SstBuilder();
        Hashtable styleEntries = new Hashtable();
        StringTable strings = new StringTable();
        // One builder is reused for all styles. CollectEntries resets it each time, and its output
        // is written after every style.
        for (int i = 0; i < this.context.GetStyles().Count; i++)
        {
            ChartSeries series = this.context.GetStyles().GetItem(i);
            this.CollectEntries(series, i, styleBuilder, strings, fontEntries, styleEntries);
            ((PacketBase) styleBuilder).Write(sink);
        }
        // The extra style block appears only if at least one style gathered entries. Each packet
        // is keyed by the style's position, and styles without entries are skipped.
        if (styleEntries.Count != 0)
        {
            StyleWriter styleWriter = new StyleWriter();
            styleWriter.SetData(this.context.GetStyles().Count, strings.GetTotal());
            styleWriter.Write(sink);
            for (int i = 0; i < this.context.GetStyles().Count; i++)
            {
                EntryCollection entries = (EntryCollection) styleEntries[i];
                if (entries != null)
                {
                    PagePacket packet = new PagePacket();
                    packet.Serialize(i, entries);
                    packet.Write(sink);
                }
            }
        }
        this.WriteNameRecords(sink);
        for (int styleIndex = 0; styleIndex < this.context.GetStyles().Count; styleIndex++)
        {
            ChartSeries style = this.context.GetStyles().GetItem(styleIndex);
            // Styles with a null or empty name produce no record.
            if ((style.GetName() != null) && (style.GetName() != ""))
            {
                XfRecord record = new XfRecord();
                string styleName = style.GetName();
                if (builtInStyleNames == null)
                {
                    Dictionary<string, int> names = new Dictionary<string, int>(6);
                    names.Add(RecordTableEnumerator.DecodeString("", 0), 0);
                    names.Add(RecordTableEnumerator.DecodeString("", 0), 1);
                    names.Add(RecordTableEnumerator.DecodeString("", 0), 2);
                    names.Add(RecordTableEnumerator.DecodeString("", 0), 3);
                    names.Add(RecordTableEnumerator.DecodeString("", 0), 4);
                    names.Add(RecordTableEnumerator.DecodeString("", 0), 5);
                    builtInStyleNames = names;
                }
                int builtInIndex;
                if (!builtInStyleNames.TryGetValue(styleName, out builtInIndex))
                {
                    builtInIndex = -1;
                }
                // The six known names map to built-in ids 0, 3, 4, 5, 6 and 7. Any other name is
                // written as a custom name with the style's index.
                switch (builtInIndex)
                {
                    case 0:
                        record.SetBuiltIn((ushort) styleIndex, (byte) 0);
                        break;

                    case 1:
                        record.SetBuiltIn((ushort) styleIndex, (byte) 3);
                        break;

                    case 2:
                        record.SetBuiltIn((ushort) styleIndex, (byte) 4);
                        break;

                    case 3:
                        record.SetBuiltIn((ushort) styleIndex, (byte) 5);
                        break;

                    case 4:
                        record.SetBuiltIn((ushort) styleIndex, (byte) 6);
                        break;

                    case 5:
                        record.SetBuiltIn((ushort) styleIndex, (byte) 7);
                        break;

                    default:
                        record.SetName((ushort) styleIndex, style.GetName());
                        break;
                }
                record.Write(sink);
            }
        }
        this.WriteTables(sink);
        PanelWriter panelWriter = new PanelWriter();
        panelWriter.SetData(this.context.GetWindowSettings());
        panelWriter.Write(sink);
        if (this.context.GetUserViews() != null)
        {
            ArrayList list1 = this.context.GetUserViews();
            if (list1.Count > 0)
            {
                // Each view is written as code 0x1a9, its byte length as a short, and its bytes.
                // The natural-language flag follows the views only when there is at least one.
                for (int i = 0; i < list1.Count; i++)
                {
                    byte[] buffer2 = (byte[]) list1[i];
                    sink.WriteUInt16(0x1a9);
                    sink.Write((short) buffer2.Length);
                    sink.Write(buffer2);
                }
                sink.WriteUInt16(0x160);
                sink.WriteUInt16(2);
                sink.WriteUInt16(this.context.UsesNaturalLanguage() ? 1 : 0);
            }
        }
        if ((this.context.GetArrayConstants() != null) && (this.context.GetArrayConstants().Count != 0))
        {
            // Walks the collection by hand and disposes the enumerator when it supports
            // IDisposable, as a foreach loop would.
            IEnumerator enumerator = this.context.GetArrayConstants().GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ((ArrayConstant) enumerator.Current).Write(sink);
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        // Written regardless of the user-view block above, so this code can appear in the stream a
        // second time.
        if (this.context.UsesNaturalLanguage())
        {
            sink.WriteUInt16(0x160);
            sink.WriteUInt16(2);
            sink.WriteUInt16(1);
        }
        for (int sheetIndex = 0; sheetIndex < this.sheetCount; sheetIndex++)
        {
            // Saved before the sheet's record is written, four bytes past the current sink
            // position.
            sheetOffsets[sheetIndex] = (int) (sink.GetPosition() + 4L);
            SheetContext3 sheet = this.context.GetSheet(sheetIndex);
            string sheetName = sheet.GetName();
            // Sheet kind is added to the visibility value. A visibility of 1 on a chart sheet
            // gives 513, and on a module gives 1537.
            short options = sheet.GetVisibility();
            if (sheet.GetKind() == SheetKind.Module)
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
            new CellBlockWriter(options, sheetName, FormatVersion.Excel97).Write(sink);
        }
        new SortWriter(this.workbook.GetCalcContext().GetCountry(), this.workbook.GetCalcContext().GetRegionCountry()).Write(sink);
        int nameKey = -1;
        if ((this.context.GetExternalBooks() != null) && (this.context.GetExternalBooks().Count != 0))
        {
            for (int i = 0; i < this.context.GetExternalBooks().Count; i++)
            {
                ExternalBook book = this.context.GetExternalBooks().GetItem(i);
                PageSetupWriter bookWriter = new PageSetupWriter();
                // Each external book gets its header, then one packet per child sheet reference,
                // then its cache blocks.
                bookWriter.SetData(book, this.sheetCount);
                bookWriter.Write(sink);
                for (int j = 0; j < book.Children().Count; j++)
                {
                    FlagsPacket packet = new FlagsPacket();
                    packet.Write((SheetReference) book.Children()[j]);
                    packet.Write(sink);
                }
                if (book.GetCells() != null)
                {
                    ArrayList caches = book.GetCells();
                    // k is the cache's position in the list. Null or empty caches are skipped, but
                    // the later caches keep their original positions.
                    for (int k = 0; k < caches.Count; k++)
                    {
                        BlockCache cache = (BlockCache) caches[k];
                        if ((cache != null) && cache.HasData())
                        {
                            this.WriteCacheBlock(sink, cache, k);
                        }
                    }
                }
            }
        }
        this.WriteChunks(sink, nameKey);
        this.WriteDefinedNames(sink, nameKey);
        new WindowInfoRecord(FormatVersion.Excel97).Write(sink);
        if ((this.context.GetConditions() != null) && (this.context.GetConditions().GetItems().Count != 0))
        {
            ConditionWriter conditionWriter = new ConditionWriter();
            conditionWriter.SetData(this.context, this.context.GetConditions());
            conditionWriter.WriteAll(sink);
        }
        if (this.context.GetProtection() != null)
        {
            ProtectionWriter protectionWriter = new ProtectionWriter(this.context, 0);
            protectionWriter.SetData(this.context.GetProtection());
            protectionWriter.Write(sink);
        }
        HyperlinkWriter hyperlinkWriter = new HyperlinkWriter();
        hyperlinkWriter.SetData(this.context.HyperlinkData);
        hyperlinkWriter.Write(sink, this.context);
        if (this.context.GetDrawingGroup() != null)
        {
            this.context.GetDrawingGroup().WriteBody(sink);
            this.context.GetDrawingGroup().WriteTail(sink);
        }
        if (this.workbook.PivotCaches.HasItems())
        {
            PivotWriter pivotWriter = new PivotWriter();
            pivotWriter.SetData(this.workbook);
            pivotWriter.Write(sink);
        }
        // The print writer gets the active index, and EndWriter closes the stream as its last
        // record.
        PrintWriter printWriter = new PrintWriter(0, this.context.GetWorkbook().GetCalcContext().GetActiveIndex());
        printWriter.Write(sink);
        EndWriter endWriter = new EndWriter();
        endWriter.Write(sink);
    }

    /// <summary>
    /// Writes nothing when the context has no tables, even if the name list has items. Otherwise
    /// each name in the list is written through ExtendedRecordWriter.
    /// </summary>
    private void WriteNameRecords(ByteSink sink)
    {
        FormatRecord tables = this.workbook.GetContext().GetTables();
        if ((tables == null) || (tables.Count == 0))
        {
            return;
        }
        NameList nameList = this.workbook.GetContext().GetNameList();
        int num1 = nameList.Count;
        if (num1 == 0)
        {
            return;
        }
        for (int i = 0; i < nameList.Count; i++)
        {
            ChartSeries series = nameList.GetItem(i);
            ExtendedRecordWriter recordWriter = new ExtendedRecordWriter();
            recordWriter.Serialize(series, false, this.workbook);
            recordWriter.Write(sink);
        }
    }

    /// <summary>
    /// A single TableWriter header covers all tables. WriteTable then writes each table's row data
    /// and one SheetInfoRecord per item.
    /// </summary>
    private void WriteTables(ByteSink sink)
    {
        FormatRecord tables = this.workbook.GetContext().GetTables();
        if ((tables != null) && (tables.Count > 0))
        {
            TableWriter tableWriter = new TableWriter(tables);
            tableWriter.Write(sink);
            for (int i = 0; i < tables.Count; i++)
            {
                ChartGroup group = tables.GetItem(i);
                this.WriteTable(group, sink);
            }
        }
    }

    private void WriteTable(ChartGroup group, ByteSink sink)
    {
        SheetRowWriter rowWriter = new SheetRowWriter(group);
        rowWriter.Write(sink);
        int num1 = group.GetItems().Count;
        for (int i = 0; i < num1; i++)
        {
            CellInfo info = group.GetItems().GetItem(i);
            new SheetInfoRecord(info).Write(sink);
        }
    }

    /// <summary>
    /// Keeps the bound range to at most 10 before ViewWriter reads it. For example, upper 25 and
    /// lower 3 become upper 25 and lower 15. The change is made on the shared context and stays
    /// after the write.
    /// </summary>
    private void WriteWorkbookSettings(ByteSink sink)
    {
        CalcContext calc = this.workbook.GetCalcContext();
        if ((this.context.GetUpperBound() - this.context.GetLowerBound()) > 10)
        {
            this.context.SetLowerBound(this.context.GetUpperBound() - 10);
        }
        ViewWriter viewWriter = new ViewWriter(this.context);
        viewWriter.Write(sink);
        sink.WriteUInt16(0x40);
        sink.WriteUInt16(2);
        sink.WriteUInt16(0);
        sink.WriteUInt16(0x8d);
        sink.WriteUInt16(2);
        // ShowAll writes 0, ShowPlaceholders writes 1 and HideAll writes 2. Any other value is
        // written as 0.
        switch (calc.GetObjectDisplay())
        {
            case AlignmentKind3.ShowAll:
                sink.WriteUInt16(0);
                break;

            case AlignmentKind3.ShowPlaceholders:
                sink.WriteUInt16(1);
                break;

            case AlignmentKind3.HideAll:
                sink.WriteUInt16(2);
                break;

            default:
                sink.WriteUInt16(0);
                break;
        }
        sink.WriteUInt16(0x22);
        sink.WriteUInt16(2);
        sink.WriteUInt16(calc.UsesDate1904() ? 1 : 0);
        sink.WriteUInt16(14);
        sink.WriteUInt16(2);
        // The flag is inverted: precision-as-displayed writes 0, otherwise 1.
        sink.WriteUInt16(calc.IsPrecisionAsDisplayed() ? 0 : 1);
        sink.WriteUInt16(0x1b7);
        sink.WriteUInt16(2);
        sink.WriteUInt16(0);
        sink.WriteUInt16(0xda);
        sink.WriteUInt16(2);
        sink.Write(this.context.GetBookOptions());
    }

    /// <summary>
    /// Writes an 8-byte header with 0x59 in byte 0, 4 in byte 2, then the item count and the block
    /// index as 16-bit values. For 3 items at index 2 the header is 59 00 04 00 03 00 02 00. Counts
    /// above 65535 wrap in the cast. Only large cells are written after the header, though the
    /// count includes all items.
    /// </summary>
    private void WriteCacheBlock(ByteSink sink, BlockCache cache, int index)
    {
        byte[] buffer1 = new byte[8];
        buffer1[0] = 0x59;
        buffer1[2] = 4;
        Array.Copy(BitConverter.GetBytes((ushort) cache.Items.Count), 0, buffer1, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort) index), 0, buffer1, 6, 2);
        sink.Write(buffer1);
        for (int i = 0; i < cache.Items.Count; i++)
        {
            PageCell cell = (PageCell) cache.Items[i];
            if (cell.IsLarge)
            {
                CfWriter cellWriter = new CfWriter();
                cellWriter.SetData(cell);
                cellWriter.Write(sink);
            }
        }
    }

    /// <summary>
    /// Each defined name is written, followed by a comment record when its description is
    /// non-empty.
    /// </summary>
    private void WriteDefinedNames(ByteSink sink, int nameKey)
    {
        NameTable2 names = this.context.GetNames();
        for (int i = 0; i < names.Count; i++)
        {
            Cell name = names.GetName(i);
            DefinedNameWriter nameWriter = new DefinedNameWriter(name);
            nameWriter.Write(sink);
            if ((name.GetDescription() != null) && (name.GetDescription() != ""))
            {
                NameCommentRecord comment = new NameCommentRecord();
                comment.SetData(name);
                comment.Write(sink);
            }
        }
    }

    /// <summary>
    /// The writer's chunk is added to the context's chunk list before the chunk is written to the
    /// sink.
    /// </summary>
    private void WriteChunks(ByteSink sink, int nameKey)
    {
        ChunkWriter chunkWriter = new ChunkWriter(this.context.GetVersionInfo());
        this.context.GetChunkList().Add(chunkWriter.Chunk);
        chunkWriter.Write(sink);
    }

    /// <summary>
    /// Resets the shared builder so nothing from the previous style carries over. It collects this
    /// style's entries and adds the builder's strings to the running table. It then appends the
    /// entries stored under the style font's index in fontEntries. The result is stored under the
    /// style's index only when it is non-empty, which is what WriteSheetBody checks later.
    /// </summary>
    private void CollectEntries(ChartSeries series, int index, SstBuilder builder, StringTable strings, Hashtable fontEntries, Hashtable styleEntries)
    {
        builder.Reset();
        builder.SetKey((ushort) series.GetFont().GetIndex());
        EntryCollection entries = builder.Collect(series, index);
        strings.AddRange(builder.GetStrings());
        EntryCollection fontList = (EntryCollection) fontEntries[series.GetFont().GetIndex()];
        if (fontList != null)
        {
            entries.AppendAll(fontList);
        }
        if (entries.Count != 0)
        {
            styleEntries[index] = entries;
        }
    }
}
