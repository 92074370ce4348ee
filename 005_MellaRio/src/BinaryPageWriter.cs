/*
 * Serializes one worksheet as a stream of binary records on a ByteSink, driven from WriteDocument.
 * The order is fixed: a start record, a row index block, the sheet settings (WriteOffset), the row
 * cells from the FrameInfo, index values, the page-level records (WritePages), then an end record.
 * The constructor caches the sheet's table, context and workbook, and every writer reads from
 * them. Sink positions are captured as records are written and fed into later records, so
 * reordering the calls changes the offsets that are written. Most records are optional and are
 * emitted only when the sheet holds matching data.
 */
using System;
using System.Collections;

/// <summary>
/// Writes a single sheet; one instance pairs a Worksheet2 with the FrameInfo whose row offsets and
/// row/column extents fill the index block.
/// </summary>
internal class BinaryPageWriter
{
    /// <summary>
    /// The next four fields are resolved once in the constructor from the sheet, so every writer
    /// method sees the same table, context and workbook.
    /// </summary>
    private Worksheet2 sheet;

    private RecordTable3 table;

    private WorkbookContext3 context;

    private Workbook2 workbook;

    /// <summary>
    /// Supplies the row blocks written by WriteDocument and the row and column range and relative
    /// row offsets used by WriteIndex.
    /// </summary>
    private FrameInfo frame;

    /// <summary>
    /// Fills the cached fields in dependency order: the table and context come from the sheet, then
    /// the workbook from the context.
    /// </summary>
    internal BinaryPageWriter(Worksheet2 sheet, FrameInfo frame)
    {
        this.sheet = sheet;
        table = this.sheet.Table();
        context = sheet.Context();
        workbook = context.Workbook();
        this.frame = frame;
    }

    /// <summary>
    /// Drives the whole sheet; positions read from the sink here are what tie the index block to
    /// the row data that follows it.
    /// </summary>
    internal void WriteDocument(ByteSink sink)
    {
        BofRecord bof = new BofRecord(sheet.BofType(), workbook.Version());
        bof.Write(sink);
        // Remembered so the index entries and WriteDefaultColumnWidth can refer back to where the
        // index block starts.
        long indexOffset = sink.Position();
        // Reserves one slot per row block, so its size must match the RowOffsets count that
        // WriteIndex iterates later.
        WriteIndexPlaceholder(sink, frame.RowOffsets.Count());
        WriteOffset(sink, indexOffset);
        // A record with id 512 and a declared 14-byte payload, filled with 14 zero bytes;
        // WriteIndex refers back to this payload as cellsStart - 14.
        sink.WriteUInt16(512);
        sink.WriteUInt16(14);
        for (int i = 0; i < 14; i++)
        {
            sink.Write((byte)0);
        }
        // Row offsets in the frame are relative; this absolute start is added to each one in
        // WriteIndex.
        int cellsStart = (int)sink.Position();
        frame.WriteRows(sink);
        WriteIndex(frame, sink, indexOffset, cellsStart);
        WritePages(sink);
        // The layout refresh runs only after all page records are out, so it cannot affect what
        // was written for this sheet.
        if (context.Settings().RefreshesColumns())
        {
            table.UpdateLayout();
        }
        // Closes the sheet; nothing should be written after this for the same sheet.
        EndOfSheetRecord end = new EndOfSheetRecord();
        end.Write(sink);
    }

    /// <summary>
    /// Despite its name, writes the sheet settings block: calculation options, print flags, outline
    /// sizes, default row height, option bits, breaks, centering, margins, header and setup,
    /// background, items, protection, default width, areas, autofilter and the trailing record.
    /// Most small records are an id, a 2-byte length, then a 2-byte value. indexOffset is used only
    /// for the default column width record.
    /// </summary>
    internal void WriteOffset(ByteSink sink, long indexOffset)
    {
        sink.WriteUInt16(13);
        sink.WriteUInt16(2);
        // Maps the calculation mode to a 2-byte value: AutomaticExceptTables gives 2, Manual gives
        // 0, and any other mode gives 1.
        switch (sheet.Context().Calculation().Mode())
        {
            case FlagState.AutomaticExceptTables:
                sink.Write((ushort)2);
                break;
            case FlagState.Manual:
                sink.WriteUInt16(0);
                break;
            default:
                sink.WriteUInt16(1);
                break;
        }
        sink.WriteUInt16(12);
        sink.WriteUInt16(2);
        sink.Write((ushort)sheet.Context().Calculation().IterationCount());
        sink.WriteUInt16(15);
        sink.WriteUInt16(2);
        // Inverted flag: UsesR1C1 writes 0 and the other reference style writes 1.
        if (sheet.Context().Calculation().UsesR1C1())
        {
            sink.WriteUInt16(0);
        }
        else
        {
            sink.WriteUInt16(1);
        }
        sink.WriteUInt16(17);
        sink.WriteUInt16(2);
        if (sheet.Context().Calculation().IsIterative())
        {
            sink.WriteUInt16(1);
        }
        else
        {
            sink.WriteUInt16(0);
        }
        sink.WriteUInt16(16);
        sink.WriteUInt16(8);
        // The length field declares 8 bytes for the MaxChange value.
        sink.Write(sheet.Context().Calculation().MaxChange());
        sink.WriteUInt16(95);
        sink.WriteUInt16(2);
        if (sheet.Context().Calculation().RecalculateOnSave())
        {
            sink.WriteUInt16(1);
        }
        else
        {
            sink.WriteUInt16(0);
        }
        // Print flags, breaks, centering, margins, header and setup all come from this one page
        // setup object.
        RecordTable3 sheetTable = sheet.Table();
        CellFormat11 format = sheetTable.PageSetup();
        sink.WriteUInt16(42);
        sink.WriteUInt16(2);
        if (format.PrintHeadings())
        {
            sink.WriteUInt16(1);
        }
        else
        {
            sink.WriteUInt16(0);
        }
        sink.WriteUInt16(43);
        sink.WriteUInt16(2);
        if (format.PrintGridlines())
        {
            sink.WriteUInt16(1);
        }
        else
        {
            sink.WriteUInt16(0);
        }
        sink.WriteUInt16(130);
        sink.WriteUInt16(2);
        sink.WriteUInt16(1);
        // The outline record is written only when either the row outline level or the ThemeIndex
        // value is above zero; a side that is zero is left unset.
        if (sheetTable.OutlineLevel() > 0 || sheetTable.ThemeIndex() > 0)
        {
            ColumnRecord outline = new ColumnRecord();
            if (sheetTable.OutlineLevel() > 0)
            {
                // Size and level are both derived from the level: with an outline level of 2, this
                // sets 17 + 2 * 12 = 41 and then 3.
                outline.SetRowOutline((ushort)(17 + sheetTable.OutlineLevel() * 12));
                outline.SetRowOutline((byte)(sheetTable.OutlineLevel() + 1));
            }
            if (sheetTable.ThemeIndex() > 0)
            {
                outline.SetColumnOutline((ushort)(17 + sheetTable.ThemeIndex() * 12));
                outline.SetColumnOutline((byte)(sheetTable.ThemeIndex() + 1));
            }
            outline.Write(sink);
        }
        // Always writes a row height record; see WriteDefaultRowHeight for when a value goes into
        // it.
        WriteDefaultRowHeight(sink);
        sink.Write(131201);
        // Works on the byte form of sheet.Options so that single bits can be changed before
        // writing; the sheet's own value is left as it is.
        byte[] options = BitConverter.GetBytes(sheet.Options);
        // Bit 0 of byte 1 is set when scaling is off and cleared (mask 254) when it is on.
        if (!format.UseScaling())
        {
            options[1] |= 1;
        }
        else
        {
            options[1] &= 254;
        }
        // Bit 6 of byte 0 (value 64) follows SummaryRowBelow; mask 191 clears only that bit.
        if (!sheet.Outline().SummaryRowBelow)
        {
            options[0] &= 191;
        }
        else
        {
            options[0] |= 64;
        }
        // Bit 7 of byte 0 (value 128) follows SummaryColumnRight; mask 127 clears only that bit.
        if (!sheet.Outline().SummaryColumnRight)
        {
            options[0] &= 127;
        }
        else
        {
            options[0] |= 128;
        }
        sink.Write(options);
        WriteEntries(sink);
        WriteAltEntries(sink);
        // The same FlagRecord4 type serves both break lists; the constructor flag chooses
        // horizontal (true) or vertical (false).
        FlagRecord4 horizontalBreaks = new FlagRecord4(true);
        horizontalBreaks.SetBreaks(format.HorizontalBreaks);
        horizontalBreaks.Write(sink);
        FlagRecord4 verticalBreaks = new FlagRecord4(false);
        verticalBreaks.SetBreaks(format.VerticalBreaks);
        verticalBreaks.Write(sink);
        sink.WriteUInt16(131);
        sink.WriteUInt16(2);
        if (format.CenterHorizontally())
        {
            sink.WriteUInt16(1);
        }
        else
        {
            sink.WriteUInt16(0);
        }
        sink.WriteUInt16(132);
        sink.WriteUInt16(2);
        if (format.CenterVertically())
        {
            sink.WriteUInt16(1);
        }
        else
        {
            sink.WriteUInt16(0);
        }
        // A negative margin means the record is left out; a zero or positive margin writes its
        // inches value under an 8-byte length.
        if (format.LeftMargin() >= 0d)
        {
            sink.WriteUInt16(38);
            sink.WriteUInt16(8);
            sink.Write(format.LeftMarginInches());
        }
        if (format.RightMargin() >= 0d)
        {
            sink.WriteUInt16(39);
            sink.WriteUInt16(8);
            sink.Write(format.RightMarginInches());
        }
        if (format.TopMargin() >= 0d)
        {
            sink.WriteUInt16(40);
            sink.WriteUInt16(8);
            sink.Write(format.TopMarginInches());
        }
        if (format.BottomMargin() >= 0d)
        {
            sink.WriteUInt16(41);
            sink.WriteUInt16(8);
            sink.Write(format.BottomMarginInches());
        }
        if (format.Reference() != null)
        {
            ReferenceRecord reference = new ReferenceRecord();
            reference.SetReference(format.Reference());
            reference.Write(sink);
        }
        // The header and setup records are written whether or not they hold values, unlike the
        // optional records around them.
        NameRecord2 header = new NameRecord2();
        header.SetText(format.Header());
        header.Write(sink);
        RangeRecord3 setup = new RangeRecord3();
        setup.Load(format);
        setup.Write(sink);
        // An ArrayList is taken as prebuilt byte[] records and copied as is; a plain byte[] is
        // wrapped in an ImagePacket; any other type writes nothing.
        object data = sheet.BackgroundImage();
        if (data != null)
        {
            if (data is ArrayList)
            {
                foreach (byte[] record in (ArrayList)data)
                {
                    sink.Write(record);
                }
            }
            else if (data is byte[])
            {
                ImagePacket image = new ImagePacket();
                image.LoadImage((byte[])data);
                image.Write(sink);
            }
        }
        // Items are written only when an item source exists and the list is non-empty, one
        // ItemEntry per value, in list order.
        if (sheet.ItemSource() != null && sheet.Items().Count > 0)
        {
            for (int i = 0; i < sheet.Items().Count; i++)
            {
                NamedValue value = sheet.Items().GetAt(i);
                ItemEntry entry = new ItemEntry(value);
                entry.WriteTo(sink);
            }
        }
        // Each protection record holds the value 1 and is written only for a part that is not
        // unlocked; nothing is written for an unprotected sheet.
        if (sheet.IsProtected())
        {
            if (!sheet.Protection().ContentsUnlocked())
            {
                sink.WriteUInt16(18);
                sink.WriteUInt16(2);
                sink.WriteUInt16(1);
            }
            if (!sheet.Protection().ScenariosUnlocked())
            {
                sink.WriteUInt16(221);
                sink.WriteUInt16(2);
                sink.WriteUInt16(1);
            }
            if (!sheet.Protection().ObjectsUnlocked())
            {
                sink.WriteUInt16(99);
                sink.WriteUInt16(2);
                sink.WriteUInt16(1);
            }
            // A zero hash writes no record; a nonzero hash is cast to short and written as its 2
            // bytes.
            if (sheet.Protection().PasswordHash() != 0)
            {
                sink.WriteUInt16(19);
                sink.WriteUInt16(2);
                sink.Write(BitConverter.GetBytes((short)sheet.Protection().PasswordHash()));
            }
        }
        // Runs only while the table is not dirty; WriteChannelMask writes the scaled default width
        // in the dirty case, so the width goes out in one of the two forms.
        if (!sheetTable.IsDirty())
        {
            WriteDefaultColumnWidth(sink, (uint)indexOffset);
        }
        // Areas and the autofilter come after protection and the default width, and the trailing
        // record, when present, is last in the settings block.
        WriteAreas(sink);
        WriteAutoFilter(sink);
        if (sheet.TrailingRecord() != null)
        {
            sheet.TrailingRecord().Write(sink);
        }
    }

    /// <summary>
    /// Writes the page-level records after the row data, in a fixed order. Each group is skipped
    /// when its source is null or empty, and the range, section and hyperlink helpers run in the
    /// middle of the sequence.
    /// </summary>
    internal void WritePages(ByteSink sink)
    {
        if (sheet.DataRecords() != null && sheet.DataRecords().Count != 0)
        {
            RecordWriter2 writer = new RecordWriter2(workbook, sheet, sheet.DataRecords(), sink);
            writer.WriteItems();
        }
        if (sheet.Table().PageSetup().Comments() != null && sheet.Table().PageSetup().Comments().Count != 0)
        {
            CommentRecord comments = new CommentRecord();
            comments.SetItems(table.PageSetup().Comments());
            comments.WriteTo(sink);
        }
        // Only fonts marked as used produce a record; height is cast to ushort and weight to byte
        // before being set.
        MergedRangeCollection fonts = sheet.Fonts();
        if (sheet.Fonts().Count > 0)
        {
            foreach (CellValue4 value in fonts)
            {
                if (value.IsUsed())
                {
                    FontRecord5 font = new FontRecord5();
                    font.Set((ushort)value.Height(), (byte)value.Weight(), value.Color().ToIndex(), value.Name(), value.Style());
                    font.Write(sink);
                }
            }
        }
        if (sheet.CellRecords != null && sheet.CellRecords.Count != 0)
        {
            foreach (CellRecord14 cell in sheet.CellRecords)
            {
                cell.WriteBody(sink);
            }
        }
        // The view record is always written, unlike the other records in this method.
        ViewRecord view = new ViewRecord(BlockKind3.Biff8);
        view.Load(sheet);
        view.Write(sink);
        // Zoom is written only when it differs from 100.
        if (sheet.Zoom() != 100)
        {
            SimplePacket zoom = new SimplePacket(sheet.Zoom());
            zoom.Write(sink);
        }
        if (sheet.State() == BookState.Validated)
        {
            ValidationRecord2 validation = new ValidationRecord2();
            validation.Load(sheet);
            validation.Write(sink);
        }
        // The same bounds packet carries either the bounds or the viewport form, chosen by
        // UsesBounds.
        if (sheet.Bounds() != null)
        {
            BoundsPacket bounds = new BoundsPacket();
            if (sheet.UsesBounds())
            {
                bounds.WriteBounds(sheet.Bounds());
            }
            else
            {
                bounds.WriteViewport(sheet.Bounds());
            }
            bounds.Write(sink);
        }
        LayerSet anchors = sheet.Anchors();
        if (anchors != null && anchors.Count > 0)
        {
            foreach (DrawingAnchor anchor in anchors)
            {
                NoteRecord note = new NoteRecord();
                note.SetAnchor(anchor);
                note.Write(sink);
            }
        }
        // Written after notes and before raw records; see WriteChannelMask for the scaled width it
        // may add.
        WriteChannelMask(sink);
        if (sheet.RawRecords() != null)
        {
            ArrayList rawRecords = sheet.RawRecords();
            if (rawRecords.Count > 0)
            {
                foreach (byte[] record in rawRecords)
                {
                    sink.Write(record);
                }
            }
        }
        WriteRanges(sink);
        WriteSections(sink);
        WriteHyperlinks(sink);
        // The fill packet goes out only if TryWriteValues accepts the values; each value then gets
        // its own ObjectCodec and is written only when Encode succeeds.
        if (sheet.Values().Count != 0)
        {
            FillPacket fill = new FillPacket();
            if (fill.TryWriteValues(sheet.Values()))
            {
                fill.Write(sink);
                for (int i = 0; i < sheet.Values().Count; i++)
                {
                    BoolValue value = sheet.Values().GetAt(i);
                    ObjectCodec codec = new ObjectCodec(sheet);
                    if (codec.Encode(value))
                    {
                        codec.Write(sink);
                    }
                }
            }
        }
        if (sheet.CustomRecords() != null)
        {
            ArrayList customRecords = sheet.CustomRecords();
            if (customRecords.Count > 0)
            {
                foreach (byte[] record in customRecords)
                {
                    sink.Write(record);
                }
            }
        }
        if (sheet.Filter() != null)
        {
            FilterRecord filter = new FilterRecord();
            filter.SetFilter(sheet.Filter());
            filter.Write(sink);
        }
        if (sheet.AppendedRecords() != null)
        {
            foreach (byte[] record in sheet.AppendedRecords())
            {
                sink.Write(record);
            }
        }
        // One PanelRecord precedes all legends; each legend is followed by three PivotRecords
        // loaded as start, end and text, in that order.
        if (sheet.Legends() != null)
        {
            RecordList legends = sheet.Legends();
            if (legends.Count > 0)
            {
                PanelRecord panel = new PanelRecord();
                panel.Write(sink);
                // The loop index is passed to LegendRecord2.Set, so legend records are numbered by
                // their position in the list.
                for (int i = 0; i < legends.Count; i++)
                {
                    AttributeRecord2 attribute = legends.GetAt(i);
                    LegendRecord2 legend = new LegendRecord2();
                    legend.Set(i, attribute);
                    legend.WriteTo(sink);
                    PivotRecord pivot = new PivotRecord();
                    pivot.LoadStart(attribute);
                    pivot.Write(sink);
                    pivot = new PivotRecord();
                    pivot.LoadEnd(attribute);
                    pivot.Write(sink);
                    pivot = new PivotRecord();
                    pivot.LoadText(attribute);
                    pivot.Write(sink);
                }
            }
        }
        if (sheet.Columns() != null)
        {
            ColumnSet columns = new ColumnSet();
            columns.Load(sheet.Columns());
            columns.Write(sink);
        }
        if (sheet.Hyperlinks != null && sheet.Hyperlinks.Count > 0)
        {
            for (int i = 0; i < sheet.Hyperlinks.Count; i++)
            {
                HyperlinkRecord2 hyperlink = new HyperlinkRecord2();
                hyperlink.Load(sheet.Hyperlinks.GetAt(i));
                hyperlink.Write(sink);
            }
        }
        if (sheet.Charts() != null)
        {
            DefinedNameCollection charts = sheet.Charts();
            for (int i = 0; i < charts.Count; i++)
            {
                CellColor color = charts.GetAt(i);
                ChartRecord chart = new ChartRecord();
                chart.Load(color);
                chart.Write(sink);
            }
        }
        // A default tab color writes nothing; otherwise the record is written when the color index
        // isn't 64 or when the line style is Custom.
        if (!sheet.TabColor.IsDefault())
        {
            int colorIndex = sheet.TabColorIndex();
            if (colorIndex != 64 || sheet.TabColor.LineStyle() == BorderLineStyle.Custom)
            {
                AutoFilterRecord2 tabColor = new AutoFilterRecord2(colorIndex, sheet.TabColor);
                tabColor.Write(sink);
            }
        }
    }

    /// <summary>
    /// Writes the table's entries as one record of kind BlockKind3.Biff8, only when there is at
    /// least one entry.
    /// </summary>
    private void WriteEntries(ByteSink sink)
    {
        EntryCollection2 entries = table.Entries();
        if (entries.Count > 0)
        {
            EntryRecord record = new EntryRecord(BlockKind3.Biff8);
            record.Load(entries);
            record.Write(sink);
        }
    }

    /// <summary>
    /// Same pattern as WriteEntries for the alternate entries, through a PageTableWriter.
    /// </summary>
    private void WriteAltEntries(ByteSink sink)
    {
        AltEntryList entries = table.AltEntries();
        if (entries.Count > 0)
        {
            PageTableWriter writer = new PageTableWriter(BlockKind3.Biff8);
            writer.WritePageTable(entries);
            writer.Write(sink);
        }
    }

    /// <summary>
    /// Writes indexOffset + 16, then the current position as both a 4-byte and an 8-byte value,
    /// then the table's default width. The position is read before any of these writes, so it is
    /// the offset of this record's own first byte.
    /// </summary>
    private void WriteDefaultColumnWidth(ByteSink sink, uint indexOffset)
    {
        long position = sink.Position();
        // The addition is done in uint before widening to long: an indexOffset of 100 writes 116.
        sink.Write((long)(indexOffset + 16u));
        sink.Write((uint)position);
        sink.Write(position);
        WindowSizePacket packet = new WindowSizePacket((ushort)table.Styles().DefaultWidth());
        packet.Write(sink);
    }

    private void WriteAreas(ByteSink sink)
    {
        ArrayList areas = table.Styles().Areas();
        foreach (AreaRecord2 item in areas)
        {
            item.Write(sink);
        }
    }

    /// <summary>
    /// The header record is always written; a tagged value is added only when the default row
    /// height is zero or more, and a fractional height is truncated by the ushort cast.
    /// </summary>
    private void WriteDefaultRowHeight(ByteSink sink)
    {
        FixedHeaderWriter writer = new FixedHeaderWriter();
        if (table.DefaultRowHeight() >= 0d)
        {
            writer.WriteTaggedValue(table.Flags(), (ushort)table.DefaultRowHeight());
        }
        writer.Write(sink);
    }

    /// <summary>
    /// Reserves the index block: an id, a length, four zero 4-byte words and one zero slot per row
    /// block, so later offsets relative to indexOffset fall at fixed places.
    /// </summary>
    private void WriteIndexPlaceholder(ByteSink sink, int rowBlockCount)
    {
        sink.Write((short)523);
        // Length covers the four words plus the slots: with 3 row blocks it is 16 + 12 = 28.
        sink.Write((short)(16 + 4 * rowBlockCount));
        sink.Write(0);
        sink.Write(0);
        sink.Write(0);
        sink.Write(0);
        for (int i = 0; i < rowBlockCount; i++)
        {
            sink.Write(0);
        }
    }

    /// <summary>
    /// Writes the index values at the current sink position, after the rows. Each one comes from a
    /// position captured earlier in WriteDocument.
    /// </summary>
    private void WriteIndex(FrameInfo pageFrame, ByteSink sink, long indexOffset, int cellsStart)
    {
        int position = (int)sink.Position();
        // cellsStart - 14 is where the 14-byte zero payload began: if that payload started at 500,
        // cellsStart is 514 and 500 is written.
        sink.Write((long)(cellsStart - 14));
        sink.Write(pageFrame.FirstRow);
        sink.Write(pageFrame.LastRow);
        sink.Write((short)frame.FirstColumn);
        sink.Write((short)frame.LastColumn);
        // indexOffset + 8 and indexOffset + 20 point inside the placeholder: the header takes 4
        // bytes and four 4-byte words follow, so +20 is the first row-block slot.
        sink.Write(indexOffset + 8L);
        sink.Write(pageFrame.FirstRow);
        sink.Write(pageFrame.LastRow);
        sink.Write(indexOffset + 20L);
        int count = pageFrame.RowOffsets.Count();
        for (int i = 0; i < count; i++)
        {
            // Turns each relative row offset into an absolute one: an offset of 30 with cellsStart
            // 1000 writes 1030.
            sink.Write(pageFrame.RowOffsets.GetAt(i) + cellsStart);
        }
        // Ends with the position at which this method started writing.
        sink.Write((long)position);
    }

    /// <summary>
    /// Starts from a fresh mask and clears the channel bit of every column style in the plan, then
    /// writes it. When the table is dirty it also writes the default width scaled by the workbook
    /// scale.
    /// </summary>
    private void WriteChannelMask(ByteSink sink)
    {
        ChannelMaskPacket mask = new ChannelMaskPacket();
        ColumnPlan plan = table.Styles();
        for (int i = 0; i < plan.Count; i++)
        {
            CellRecord5 record = plan.GetAt(i);
            mask.ClearChannelBit((byte)record.Channel());
        }
        mask.Write(sink);
        if (table.IsDirty())
        {
            ScaledRecord scaled = new ScaledRecord(table.Styles().DefaultWidth(), workbook.Scale());
            scaled.Write(sink);
        }
    }

    /// <summary>
    /// Splits the table's sheet ranges into packets of at most 1024 items; an empty list writes
    /// nothing.
    /// </summary>
    private void WriteRanges(ByteSink sink)
    {
        if (table.Sheet().Count <= 0)
        {
            return;
        }
        // Up to 1024 items fit in one packet, built from the whole list without start and end.
        if (table.Sheet().Count <= 1024)
        {
            RangePacket packet = new RangePacket(table.Sheet());
            packet.Write(sink);
            return;
        }
        // Tracing 2500 items: packets cover 0–1024, 1024–2048, then 2048–2500, because 2048 + 1024
        // reaches the count and end is clamped to it.
        int start = 0;
        int end = 1024;
        while (start < table.Sheet().Count)
        {
            RangePacket packet = new RangePacket(table.Sheet(), start, end);
            packet.Write(sink);
            start = end;
            if (end + 1024 >= table.Sheet().Count)
            {
                end = table.Sheet().Count;
            }
            else
            {
                end += 1024;
            }
        }
    }

    /// <summary>
    /// First splits oversized sections, then writes each section either as a chunked group or as a
    /// merged block, and finally writes link records for the chunked blocks that were kept.
    /// </summary>
    private void WriteSections(ByteSink sink)
    {
        if (sheet.Sections == null)
        {
            return;
        }
        SectionList sections = sheet.Sections;
        int count = sections.Count;
        if (count < 1)
        {
            return;
        }
        // No section may keep more than 1026 ranges; the surplus moves into new sections.
        int limit = 1026;
        // The count is read before this loop, so sections added while splitting are not revisited
        // here.
        for (int index = 0; index < count; index++)
        {
            RecordTable section = sections.GetAt(index);
            int rangeCount = section.RangeCount();
            if (rangeCount <= limit)
            {
                continue;
            }
            int start = limit;
            while (start < rangeCount)
            {
                int length = rangeCount - start;
                if (length > limit)
                {
                    length = limit;
                }
                // Each part copies the whole section and then trims it to one slice: with 3000
                // ranges, the parts keep 1026–2052 and 2052–3000.
                RecordTable part = new RecordTable(sections);
                part.CopyFromWithOptions(section, (RenderState)null);
                if (start + length < rangeCount)
                {
                    part.Ranges.RemoveRange(start + length, rangeCount - (start + length));
                }
                // The tail is removed first, so the indexes used for the head removal are still
                // the original ones.
                part.Ranges.RemoveRange(0, start);
                sections.AddSection(part);
                start += length;
            }
            // The original section keeps only its first 1026 ranges, and only after all parts have
            // been copied from it.
            section.Ranges.RemoveRange(limit, rangeCount - limit);
        }
        // Re-read so the sections added by splitting are written too.
        count = sections.Count;
        ArrayList records = new ArrayList();
        for (int index = 0; index < count; index++)
        {
            RecordTable section = sections.GetAt(index);
            // chunks counts the blocks that have remaining chunks and is passed to each new block,
            // so each block gets the number of such blocks before it.
            int chunks = 0;
            int firstRecord = records.Count;
            int recordCount = section.RecordCount();
            for (int i = 0; i < recordCount; i++)
            {
                ConditionalRuleBlock record = new ConditionalRuleBlock(index, section.GetRecord(i), chunks);
                records.Add(record);
                if (record.HasRemainingChunks())
                {
                    chunks++;
                }
            }
            // A section with any chunked block gets a RowGroup header and element records for only
            // its chunked blocks.
            if (chunks >= 1)
            {
                RowGroup group = new RowGroup();
                group.Load(section, chunks, index);
                group.Write(sink);
                // The blocks are dropped from the link pass only if every block is chunked and
                // none is complete; one unchunked or complete block keeps them all.
                bool discard = true;
                for (int i = 0; i < recordCount; i++)
                {
                    ConditionalRuleBlock record = (ConditionalRuleBlock)records[firstRecord + i];
                    if (!record.HasRemainingChunks())
                    {
                        discard = false;
                        continue;
                    }
                    ElementWriter writer = new ElementWriter();
                    writer.WriteElements(record);
                    writer.Write(sink);
                    if (discard && record.IsComplete())
                    {
                        discard = false;
                    }
                }
                // Removing from the end back to firstRecord leaves the earlier sections' blocks at
                // their indexes.
                if (discard)
                {
                    for (int i = records.Count - 1; i >= firstRecord; i--)
                    {
                        records.RemoveAt(i);
                    }
                }
            }
            else
            {
                // Sections without chunks are written fully here, then their blocks are removed,
                // so they get no link records.
                MergeRecord merge = new MergeRecord();
                merge.Load(section, section.RecordCount(), index);
                merge.Write(sink);
                for (int i = 0; i < recordCount; i++)
                {
                    BinaryRecordWriter writer = new BinaryRecordWriter();
                    writer.Load((ConditionalRuleBlock)records[firstRecord + i]);
                    writer.Write(sink);
                }
                for (int i = records.Count - 1; i >= firstRecord; i--)
                {
                    records.RemoveAt(i);
                }
            }
        }
        // Only blocks from chunked sections that were kept reach this pass: unchunked blocks link
        // to their Next and are written in full, chunked ones write only a link to themselves.
        foreach (ConditionalRuleBlock record in records)
        {
            LinkRecord2 link = new LinkRecord2();
            if (!record.HasRemainingChunks())
            {
                link.Load(record.Next);
                link.Write(sink);
                BinaryRecordWriter writer = new BinaryRecordWriter();
                writer.Load(record);
                writer.Write(sink);
            }
            else
            {
                link.Load(record);
                link.Write(sink);
            }
        }
    }

    /// <summary>
    /// Packs hyperlink and tooltip records into 10000-byte buffers, each framed as a 2-byte id and
    /// a 2-byte length followed by the data, and flushes a buffer when the next record would fill
    /// it.
    /// </summary>
    private void WriteHyperlinks(ByteSink sink)
    {
        if (table.Links().Count <= 0)
        {
            return;
        }
        byte[] buffer = new byte[10000];
        int length = 0;
        for (int i = 0; i < table.Links().Count; i++)
        {
            CellAddress2 link = table.Links().GetAt(i);
            // Links with a null or empty address are skipped, tooltip included.
            if (link.Address() == null || link.Address() == "")
            {
                continue;
            }
            DefinedNameRecord record = new DefinedNameRecord(link.Range(), link.Kind(), link.Address(), link);
            if (length < buffer.Length)
            {
                // Flushes when the framed record would reach the buffer size: a 100-byte record at
                // length 9950 gives 10054, so the 9950 bytes are written and a new buffer is
                // started.
                if (length + 4 + record.Data().Length >= buffer.Length)
                {
                    sink.Write(buffer, length);
                    buffer = new byte[10000];
                    length = 0;
                }
                // The id bytes 184 and 1 go first, then the length copied from BitConverter bytes,
                // then the data.
                buffer[length] = 184;
                buffer[length + 1] = 1;
                Array.Copy(BitConverter.GetBytes(record.Length()), 0, buffer, length + 2, 2);
                Array.Copy(record.Data(), 0, buffer, length + 4, (int)record.Length());
                length += 4 + record.Length();
            }
            // A tooltip is written only after its link's record and only when its text is
            // non-empty.
            if (link.ToolTip() == null || link.ToolTip() == "")
            {
                continue;
            }
            TextMetric toolTip = new TextMetric();
            toolTip.Load(link.Range(), link.ToolTip());
            if (length + 4 + toolTip.Data().Length >= buffer.Length)
            {
                sink.Write(buffer, length);
                buffer = new byte[10000];
                length = 0;
            }
            // Only the high id byte is set; the low byte stays at the zero the new buffer starts
            // with.
            buffer[length + 1] = 8;
            Array.Copy(BitConverter.GetBytes(toolTip.Length()), 0, buffer, length + 2, 2);
            Array.Copy(toolTip.Data(), 0, buffer, length + 4, (int)toolTip.Length());
            length += 4 + toolTip.Length();
        }
        // Writes whatever is left in the last buffer; nothing is written when no link had an
        // address.
        if (length != 0)
        {
            sink.Write(buffer, length);
        }
    }

    /// <summary>
    /// Writes nothing when the sheet has no filters; otherwise a count record, the filter cells and
    /// the layout records.
    /// </summary>
    private void WriteAutoFilter(ByteSink sink)
    {
        if (sheet.FilterCount() < 1)
        {
            return;
        }
        if (sheet.AutoFilter().IsFiltered())
        {
            sink.Write(155);
        }
        sink.WriteUInt16(157);
        sink.WriteUInt16(2);
        // The filter count goes out as a 2-byte value after its id and length.
        sink.Write((ushort)sheet.FilterCount());
        if (sheet.AutoFilter().Cells() != null && sheet.AutoFilter().Cells().Count > 0)
        {
            // Cells are sorted in place on the sheet's autofilter before they are written, and
            // only when it asks for a sort.
            if (sheet.AutoFilter().NeedsSort)
            {
                sheet.AutoFilter().Sort();
            }
            CellList cells = sheet.AutoFilter().Cells();
            for (int i = 0; i < cells.Count; i++)
            {
                CellEntry4 cell = cells.GetAt(i);
                // Null cells in the list are skipped.
                if (cell != null)
                {
                    CellRecord2 record = new CellRecord2();
                    record.Write(cell);
                    record.Write(sink);
                }
            }
        }
        LineLayout layout = sheet.AutoFilter().Layout;
        // Without a layout, or with an empty one, the method ends after the cell records.
        if (layout == null || layout.Items().Count <= 0)
        {
            return;
        }
        CellBounds range = layout.Range();
        GradientRecord gradient = new GradientRecord();
        gradient.Load(layout, range);
        gradient.Write(sink);
        foreach (ParsedOperand operand in layout.Items())
        {
            PathRecord path = new PathRecord();
            CellBounds bounds = default(CellBounds);
            // A wrapped layout makes each path one column at the operand's position across the
            // range rows: with rows 2–10 and position 4, Left = Right = 4, Top = 2, Bottom = 10.
            // Otherwise the path is one row across the range columns.
            if (layout.IsWrapped())
            {
                bounds.Left = operand.Position();
                bounds.Right = operand.Position();
                bounds.Top = range.Top;
                bounds.Bottom = range.Bottom;
            }
            else
            {
                bounds.Left = range.Left;
                bounds.Right = range.Right;
                bounds.Top = operand.Position();
                bounds.Bottom = operand.Position();
            }
            path.Load(operand, bounds);
            path.Write(sink);
        }
    }
}
