/*
 * Serializes one sheet's cells and their attached field runs, border sets and hyperlink data as a
 * stream of nested records through a shared RecordWriter5. CollectSlots drives the main pass: it
 * writes every cell, builds an ordered list of FieldItem entries (one per cell, then sorted field
 * runs, then border entries), writes the field-run records, then the border records, and finally a
 * ContainerSync. SendContainer is a separate pass that writes hyperlink records for the same
 * sheet. Every 4147 written to the writer is closed by a 4148 later in the same flow, so call
 * order inside each method must be kept for the nesting to balance.
 */
using System;
using System.Collections;

internal class InventoryUpdater {
    /// <summary>
    /// Every record built by this class is serialized into this single writer, so the stream order
    /// equals the order of the write calls below.
    /// </summary>
    private RecordWriter5 writer;

    private SheetContext3 context;

    private SheetContext2 sheet;

    private int sheetIndex;

    /// <summary>
    /// Cached once from context.tbw() at construction and used for cell headers and font color
    /// messages; most other records call context.tbw() again.
    /// </summary>
    private CellPosition version;

    internal InventoryUpdater(RecordWriter5 writer, SheetContext3 context, int sheetIndex, SheetContext2 sheet) {
        this.writer = writer;
        this.context = context;
        this.sheet = sheet;
        this.sheetIndex = sheetIndex;
        this.version = context.tbw();
    }

    /// <summary>
    /// Does nothing for a null font; otherwise writes a color message for the font and then any
    /// extra records that WriteColorConfig derives from it.
    /// </summary>
    private void WriteFontInfo(CellFontInfo fontInfo) {
        ColorConfigMessage message;
        if (fontInfo == null) {
            return;
        }
        message = new ColorConfigMessage(this.version, this.context.tbx());
        message.ApplySettingsProperty(fontInfo);
        message.__n5feceb66ffc86f38d952786c(this.writer);
        this.WriteColorConfig(message);
    }

    /// <summary>
    /// Returns the EntryBatch it wrote, or null when the message is null or its settings carry
    /// neither oqb() nor a custom color.
    /// </summary>
    private EntryBatch WriteColorConfig(ColorConfigMessage message) {
        ContextInfo info;
        RuleInfo rule;
        EntryBatch batch;
        SectionPacket packet;
        if (message == null) {
            return null;
        }
        batch = null;
        // When the settings report oqb(), the batch is built from oqk() rather than from the
        // settings themselves.
        if (message.Settings().oqb()) {
            info = message.Settings().oqk();
            batch = new EntryBatch();
            batch.aboq(info);
            batch.__n5feceb66ffc86f38d952786c(this.writer);
            rule = null;
            if (info.bbdr() == ColorSourceKind.Rule) {
                rule = info.bbdt().aggz();
            }

            // A SectionPacket is only written when the color source kind is Rule and that rule
            // resolves to a non-null value; it is wrapped in its own 4147/4148 pair.
            if (rule != null) {
                this.writer.abps(4147);
                packet = new SectionPacket(rule);
                packet.__n5feceb66ffc86f38d952786c(this.writer);
                this.writer.abps(4148);
            }
        }
        else if (message.HasCustomColor()) {
            batch = new EntryBatch();
            batch.aboq(message.Settings());
            batch.__n5feceb66ffc86f38d952786c(this.writer);
        }

        return batch;
    }

    /// <summary>
    /// Writes one IndexRecord2; when split runs are given, RangeSplitter may replace the index or
    /// add its own record after it.
    /// </summary>
    private void WriteIndexRecord(CellInfo3 info, int index, int length, ArrayList runs) {
        RangeSplitter splitter;
        int splitIndex;
        IndexRecord2 record;
        // With neither an info object nor an index, there is nothing to write; -1 is the "no
        // index" value.
        if (info == null && index == -1) {
            return;
        }

        // A non-null info always wins over the index argument.
        if (info != null) {
            index = info.xpc();
        }

        if (runs != null && runs.Count > 0) {
            splitter = new RangeSplitter();
            splitIndex = splitter.myj(length, index, runs);
            // A split result other than -1 replaces the index and the splitter itself is not
            // written.
            if (splitIndex != -1) {
                record = new IndexRecord2(splitIndex);
                record.__n5feceb66ffc86f38d952786c(this.writer);
                return;
            }

            // With no split result, the plain index is written followed by the splitter's own
            // record.
            record = new IndexRecord2(index);
            record.__n5feceb66ffc86f38d952786c(this.writer);
            splitter.__n5feceb66ffc86f38d952786c(this.writer);
            return;
        }

        record = new IndexRecord2(index);
        record.__n5feceb66ffc86f38d952786c(this.writer);
    }

    /// <summary>
    /// Main pass over sheet.roo(); returns the item list so callers can map record positions back
    /// to cells, field runs and border sets.
    /// </summary>
    internal ArrayList CollectSlots() {
        int i;
        WorksheetCell cell;
        ArrayList items;
        ContainerSync sync;
        items = new ArrayList();
        for (i = 0; i < this.sheet.roo().Count; ++i) {
            this.WriteCell(this.sheet.roo().akrk(i), i);
            // Entry i (kind 0) always corresponds to cell i, so the first roo().Count entries are
            // one per cell in order.
            items.Add(new FieldItem(this.sheet.roo().akrk(i), 0));
        }

        // Field runs are merged in only after every cell has its kind-0 entry, because
        // InsertFieldItems starts its search at that count.
        for (i = 0; i < this.sheet.roo().Count; ++i) {
            cell = this.sheet.roo().akrk(i);
            if (cell.aujc() == null) {
                continue;
            }

            if (cell.aujc().Count <= 0) {
                continue;
            }

            this.InsertFieldItems(cell, i, items, this.sheet.roo().Count);
        }

        // Must run before CollectNodeChanges: WriteFieldItems casts every entry from the offset
        // onward to a FieldRun holder, which only holds while no kind-2 border entries have been
        // appended.
        this.WriteFieldItems(items, this.sheet.roo().Count);
        // Each cell contributes up to two border sets (PeekAltBorders and auka), each adding zero,
        // one or two kind-2 entries at the end of the list.
        for (i = 0; i < this.sheet.roo().Count; ++i) {
            cell = this.sheet.roo().akrk(i);
            this.CollectNodeChanges(cell.PeekAltBorders(), i, items);
            this.CollectNodeChanges(cell.auka(), i, items);
        }

        sync = new ContainerSync(this.sheet);
        // The value returned by writer.abps() is stored on the sync record before it is written,
        // and the sync is then handed to the sheet via rnu.
        sync.axzi = this.writer.abps();
        sync.__n5feceb66ffc86f38d952786c(this.writer);
        this.sheet.rnu(sync);
        return items;
    }

    /// <summary>
    /// Writes one node record per axis a border set applies to and appends a matching kind-2
    /// FieldItem for each, using items.Count as the record's item index before the add so the two
    /// stay aligned.
    /// </summary>
    internal void CollectNodeChanges(CellBorderSet borders, int index, ArrayList items) {
        LinkType savedType;
        // Null sets and sets whose argb() is Literal produce nothing.
        if (borders == null || borders.argb() == LinkType.Literal) {
            return;
        }

        // When arga() is None, arga is switched temporarily to Categories and/or Values so
        // WriteNodeRecord sees the current axis; a record is written only for the axes whose
        // formula (argc or argi) is present.
        if (borders.arga() == LinkType.None) {
            savedType = borders.argb();
            if (borders.argc() != null) {
                borders.arga(LinkType.Categories);
                this.WriteNodeRecord(borders, this.context.tbx(), index, borders.argc(), items.Count);
                this.AddFieldItem(borders, 2, true, items);
            }

            if (borders.argi() != null) {
                borders.arga(LinkType.Values);
                this.WriteNodeRecord(borders, this.context.tbx(), index, borders.argi(), items.Count);
                this.AddFieldItem(borders, 2, false, items);
            }

            // Restores arga to its original value (the code stores argb() as that value).
            borders.arga(savedType);
        }
        else if (borders.argb() != LinkType.None) {
            this.WriteNodeRecord(borders, this.context.tbx(), index, null, items.Count);
            this.AddFieldItem(borders, 2, borders.argb() == LinkType.Categories, items);
        }
        else {
            borders.arga(LinkType.Categories);
            this.WriteNodeRecord(borders, this.context.tbx(), index, null, items.Count);
            this.AddFieldItem(borders, 2, true, items);
            borders.arga(LinkType.Values);
            this.WriteNodeRecord(borders, this.context.tbx(), index, null, items.Count);
            this.AddFieldItem(borders, 2, false, items);
            borders.arga(LinkType.None);
        }
    }

    /// <summary>
    /// Writes one border node as a Biff8 container; the outer 4147 is closed by the final 4148 and
    /// the inner 4147 by the 4148 after the style record.
    /// </summary>
    internal void WriteNodeRecord(CellBorderSet borders, ColorMapper colors, int index, CellFormula formula, int itemIndex) {
        ByteRecord record;
        int part;
        CellRecord2 cellRecord;
        EndMarker marker;
        FillRecord fill;
        ColorConfigMessage color;
        ListBegin list;
        CellStyleRecord style;
        SlotLimit limit;
        ItemAttributes attributes;
        ContainerHeader header = new ContainerHeader(CellPosition.Biff8);
        header.pbc(borders);
        header.__n5feceb66ffc86f38d952786c(this.writer);
        this.writer.abps(4147);
        // Parts 0 to 3 are always written in order; for part 1 with a formula the record is given
        // the writer directly through alfz and its own write call is skipped.
        for (part = 0; part < 4; part++) {
            record = new ByteRecord();
            if (part == 1 && formula != null) {
                record.alfz(1, formula, this.sheetIndex, this.writer, 0);
            }
            else {
                record.alfz(part);
                record.__n5feceb66ffc86f38d952786c(this.writer);
            }
        }

        cellRecord = new CellRecord2();
        cellRecord.SetIndex(itemIndex);
        cellRecord.__n5feceb66ffc86f38d952786c(this.writer);
        this.writer.abps(4147);
        marker = new EndMarker();
        marker.__n5feceb66ffc86f38d952786c(this.writer);
        fill = new FillRecord(CellPosition.Biff8, colors);
        // The fill style is taken from the border set only when arfk() is false; otherwise an
        // empty FillRecord is written.
        if (!borders.arfk()) {
            fill.WriteFillStyle(borders, false);
        }

        fill.__n5feceb66ffc86f38d952786c(this.writer);
        color = new ColorConfigMessage(CellPosition.Biff8, colors);
        color.__n5feceb66ffc86f38d952786c(this.writer);
        list = new ListBegin();
        list.__n5feceb66ffc86f38d952786c(this.writer);
        style = new CellStyleRecord(CellPosition.Biff8, colors);
        style.__n5feceb66ffc86f38d952786c(this.writer);
        this.writer.abps(4148);
        limit = new SlotLimit();
        // The cell index is stored one-based and cast to ushort, e.g. index 0 writes 1; an index
        // of 65535 wraps to 0.
        limit.abol((ushort)(index + 1));
        limit.__n5feceb66ffc86f38d952786c(this.writer);
        attributes = new ItemAttributes();
        attributes.anal(borders);
        attributes.__n5feceb66ffc86f38d952786c(this.writer);
        this.writer.abps(4148);
    }

    /// <summary>
    /// kind 0 marks a cell, 1 a field run and 2 a border set in the item list; flag is stored on
    /// ardp.
    /// </summary>
    private void AddFieldItem(object source, byte kind, bool flag, ArrayList items) {
        FieldItem item = new FieldItem(source, kind);
        item.ardp = flag;
        items.Add(item);
    }

    /// <summary>
    /// Opens a 4147 that SendItemSlot closes with its final 4148, so the two calls must stay
    /// paired.
    /// </summary>
    private void WriteCell(WorksheetCell cell, int index) {
        this.WriteCellHeader(cell);
        this.writer.abps(4147);
        ByteRecord record = new ByteRecord();
        // The ByteRecord is filled through alfz with the writer; no separate write call follows
        // here.
        record.alfz(this.sheet, cell, this.context, this.sheetIndex, this.writer);
        this.SendItemSlot(cell, index, cell.Index(), cell.ValueState());
    }

    private void WriteCellHeader(WorksheetCell cell) {
        ContainerHeader header = new ContainerHeader(this.version);
        header.pbc(cell, cell.ValueState());
        header.__n5feceb66ffc86f38d952786c(this.writer);
    }

    /// <summary>
    /// Writes hyperlink records for a sheet: first those attached to rich-text runs and cells, then
    /// those of field runs.
    /// </summary>
    internal void SendContainer(SheetContext2 target) {
        int i;
        int j;
        int itemIndex;
        WorksheetCell cell;
        Cell3 run;
        FieldRun field;
        for (i = 0; i < target.roo().Count; i++) {
            cell = target.roo().akrk(i);
            if (cell.PeekRichText() != null) {
                for (j = 0; j < cell.RichText().kfx(); j++) {
                    run = cell.RichText().kfv(j);
                    if (run.abdd() == null) {
                        continue;
                    }

                    // Run-level hyperlinks are sent only when aebu() or adzy() holds, with the
                    // run's abcd as position.
                    if (run.abdd().aebu() || run.abdd().adzy()) {
                        this.SendRecord(run.abdd(), i, run.abcd);
                    }
                }
            }

            // Cell-level hyperlinks use 65535 as position instead of a run position.
            if (cell.PeekHyperlinks() != null && cell.PeekHyperlinks().aebu()) {
                this.SendRecord(cell.PeekHyperlinks(), i, 65535);
            }
        }

        // Field numbering starts at the cell count, so field indices follow the one-per-cell
        // indices.
        itemIndex = target.roo().Count;
        for (i = 0; i < target.roo().Count; i++) {
            cell = target.roo().akrk(i);
            if (cell.aujc() == null || cell.aujb().Count == 0) {
                continue;
            }

            for (j = 0; j < cell.aujb().Count; j++) {
                field = cell.aujb().hbl(j);
                if (field.aufx() != null) {
                    this.SendRecord(field.aufw(), itemIndex, 65535);
                }

                // Incremented for every field, even ones without aufx(), so indices stay
                // positional.
                itemIndex++;
            }
        }
    }

    /// <summary>
    /// Writes the full record group for one cell; formatting records fall back to cell.auhz()
    /// defaults when the cell counts as changed but lacks its own value.
    /// </summary>
    internal void SendItemSlot(WorksheetCell cell, int index, int position, TokenKind2 token) {
        bool formatFlag;
        EndMarker marker;
        bool changed;
        ItemBase fill;
        FillRecord fillRecord;
        CellFontInfo font;
        ColorConfigMessage color;
        ListBegin list;
        ItemFlags flags;
        CellDisplayStyle style;
        CellStyleRecord styleRecord;
        ItemSetup setup;
        bool hasObject;
        ViewSettingsRecord firstView;
        ViewSettingsRecord secondView;
        ObjectDataRecord objectData;
        ClosePacketRecord closeRecord;
        ItemSet infos;
        CellInfo2 info;

        // The header flag is the format's orw value, or false when the cell has no format.
        formatFlag = cell.PeekFormat() != null && cell.Format().orw;
        this.WriteHeader(65535, index, position, formatFlag);
        this.writer.abps(4147);
        marker = new EndMarker();
        if (CellFilter.ammx(cell.ValueState())) {
            marker.yii(cell.NumberFormat());
        }

        marker.__n5feceb66ffc86f38d952786c(this.writer);
        // changed is true when the cell has a format not marked ose() or has hyperlinks; failing
        // that, an auhz() format not marked ose() makes it depend on whether a format style
        // exists.
        changed = cell.PeekFormat() != null && !cell.Format().ose();
        changed |= cell.PeekHyperlinks() != null;
        if (cell.auhz().aktf() != null && !cell.auhz().aktf().ose() && !changed) {
            changed = cell.PeekFormatStyle() != null;
        }

        fill = cell.PeekStyleInfo();
        if (fill == null && changed) {
            fill = cell.auhz().aktj();
        }

        // When changed is true the FillRecord is written even if no fill source was found, leaving
        // it empty.
        if (fill != null || changed) {
            fillRecord = new FillRecord(this.context.tbw(), this.context.tbx());
            if (fill != null) {
                fillRecord.WriteFillRecord(fill, index);
            }

            fillRecord.__n5feceb66ffc86f38d952786c(this.writer);
        }

        font = cell.PeekFontInfo();
        if (font == null && changed) {
            font = cell.auhz().aktk();
        }

        color = null;
        if (font != null || changed) {
            color = new ColorConfigMessage(this.context.tbw(), this.context.tbx());
            if (font != null) {
                color.ApplySettingsProperty(font);
            }

            color.__n5feceb66ffc86f38d952786c(this.writer);
        }

        // Extra color records come only from an actual font; a message written just because of
        // changed is not passed on.
        if (font != null) {
            this.WriteColorConfig(color);
        }

        if (cell.auhz().aktl() != null) {
            list = new ListBegin();
            list.apoe(cell.auhz().aktl());
            list.__n5feceb66ffc86f38d952786c(this.writer);
        }

        if (cell.aujd() || cell.auje() || cell.HasFormat()) {
            flags = new ItemFlags(cell.aujd(), cell.HasFormat(), cell.auje());
            flags.__n5feceb66ffc86f38d952786c(this.writer);
        }

        style = cell.PeekFormatStyle();
        if (style == null && changed) {
            style = cell.auhz().akti();
        }

        if (style != null || changed) {
            styleRecord = new CellStyleRecord(this.context.tbw(), this.context.tbx());
            if (style != null) {
                styleRecord.WriteCellStyle(style, index);
            }

            styleRecord.__n5feceb66ffc86f38d952786c(this.writer);
        }

        if (cell.PeekHyperlinks() != null && cell.PeekHyperlinks().aeac()) {
            setup = new ItemSetup();
            setup.alfx(cell.PeekHyperlinks(), this.context.tbw());
            setup.__n5feceb66ffc86f38d952786c(this.writer);
        }

        hasObject = false;
        // An orp object on the format wraps the cell in two view settings records plus object
        // data; the matching close record with 12 is written near the end.
        if (cell.PeekFormat() != null && cell.PeekFormat().orp != null) {
            hasObject = true;
            firstView = new ViewSettingsRecord();
            firstView.SetWindowOptions(12, 0, index, 0);
            firstView.__n5feceb66ffc86f38d952786c(this.writer);
            secondView = new ViewSettingsRecord();
            secondView.SetWindowOptions(14, index, 65535, 0);
            secondView.__n5feceb66ffc86f38d952786c(this.writer);
            objectData = new ObjectDataRecord();
            objectData.WriteRecord(0, cell.PeekFormat().orp);
            objectData.__n5feceb66ffc86f38d952786c(this.writer);
            closeRecord = new ClosePacketRecord();
            closeRecord.SetRectangle(14, 0, 0, 0);
            closeRecord.__n5feceb66ffc86f38d952786c(this.writer);
        }

        // Closes the 4147 written after the header; rich text and the trailing records follow
        // outside it.
        this.writer.abps(4148);
        if (cell.PeekRichText() != null && cell.PeekRichText().kfx() > 0) {
            this.WriteRichText(cell, index, token);
        }

        // The 4165 record always carries the cell's index value cast to short.
        this.writer.abpr(4165);
        this.writer.abpr(2);
        this.writer.abps((short)cell.CellIndexValue());
        // Cell info is written only when the sheet has rpa().abbk() and a non-empty info set from
        // rnt().abbi().
        if (this.sheet.rpa() != null && this.sheet.rpa().abbk() != null && this.sheet.rnt().abbi().Count != 0) {
            infos = this.sheet.rnt().abbi();
            // For these value states, or a single protected cell, all infos are written with their
            // own ttg() index, and only while handling index 0 so they appear once per sheet.
            if (CellFilter.ammq(cell.ValueState()) || CellFilter.amna(cell.ValueState()) || CellFilter.amms(cell.ValueState()) || (this.sheet.roo().Count == 1 && cell.IsProtected())) {
                if (index == 0) {
                    foreach (CellInfo2 item in infos) {
                        this.WriteCellInfo(item, item.ttg());
                    }
                }
            }
            else {
                // Otherwise only the info at this cell's index is written, and only if it is
                // tracked or has ttd().
                info = infos.rge(index);
                if (info != null && (info.tta() || info.ttd() != null)) {
                    this.WriteCellInfo(info, 65535);
                }
            }
        }

        if (hasObject) {
            closeRecord = new ClosePacketRecord();
            closeRecord.SetRectangle(12, 0, 0, 0);
            closeRecord.__n5feceb66ffc86f38d952786c(this.writer);
        }

        // Closes the 4147 that WriteCell opened before calling this method.
        this.writer.abps(4148);
    }

    /// <summary>
    /// Always writes a TrackedRecord; the nested name, flag, index and byte records follow only
    /// when tta() is false.
    /// </summary>
    private void WriteCellInfo(CellInfo2 info, int index) {
        TrackedRecord tracked = new TrackedRecord(info.tta(), index);
        tracked.__n5feceb66ffc86f38d952786c(this.writer);
        if (!info.tta()) {
            this.writer.abps(4147);
            NameRecord2 name = new NameRecord2(this.context.tbw());
            name.anai(info.ttc());
            name.anai(info.ttb());
            name.__n5feceb66ffc86f38d952786c(this.writer);
            this.writer.abps(4147);
            BoolRecord flag = new BoolRecord(false);
            flag.__n5feceb66ffc86f38d952786c(this.writer);
            // No runs are passed, so only a plain index record (or nothing when ttd() is null and
            // tte() is -1) is written.
            this.WriteIndexRecord(info.ttd(), info.tte(), 0, null);
            ByteRecord record = new ByteRecord();
            record.alga();
            record.__n5feceb66ffc86f38d952786c(this.writer);
            this.writer.abps(4148);
            this.writer.abps(4148);
        }
    }

    /// <summary>
    /// Writes one record group per rich-text run, skipping runs where abct() is true; both the
    /// series and position header fields take the cell index.
    /// </summary>
    private void WriteRichText(WorksheetCell cell, int index, TokenKind2 token) {
        Cell3 run;
        ListBegin list;
        CellRange3 runs;
        int i;
        EndMarker marker;
        FillRecord fill;
        CellStyleRecord style;
        ItemSetup setup;
        runs = cell.PeekRichText();
        for (i = 0; i < cell.PeekRichText().kfx(); ++i) {
            run = runs.kfv(i);
            if (run.abct()) {
                continue;
            }

            this.WriteHeader(run.abcd, index, index, run.abco().orw);
            this.writer.abps(4147);
            marker = new EndMarker();
            marker.yii(cell.ValueStateKind());
            marker.__n5feceb66ffc86f38d952786c(this.writer);
            fill = new FillRecord(this.context.tbw(), this.context.tbx());
            fill.WriteFillStyle(run.abcu(), false);
            fill.__n5feceb66ffc86f38d952786c(this.writer);
            // Unlike SendItemSlot, the color message is omitted entirely when the run has no font.
            this.WriteFontInfo(run.abcw());
            list = new ListBegin();
            if (run.abda() != null) {
                list.apoe(run.abda());
            }

            list.__n5feceb66ffc86f38d952786c(this.writer);
            style = new CellStyleRecord(this.context.tbw(), this.context.tbx());
            style.WriteCellStyle(run.abcy(), index);
            style.__n5feceb66ffc86f38d952786c(this.writer);
            if (run.abdd() != null && run.abdd().aeac()) {
                setup = new ItemSetup();
                setup.alfx(run.abdd(), this.context.tbw());
                setup.__n5feceb66ffc86f38d952786c(this.writer);
            }

            this.writer.abps(4148);
        }
    }

    /// <summary>
    /// Inserts one kind-1 entry per field run into items at or after start, ordered by auge()
    /// ascending; equal keys go after existing ones, e.g. keys [2,5] with new 3 insert before 5,
    /// with new 5 append at the end.
    /// </summary>
    private void InsertFieldItems(WorksheetCell cell, int index, ArrayList items, int start) {
        FieldItem entry;
        FieldRun current;
        FieldRun existing;
        int position;
        RecordCollection4 fields = cell.aujc();
        for (int i = 0; i < fields.Count; i++) {
            current = fields.hbl(i);
            entry = new FieldItem(current, 1);
            entry.ardr = index;
            entry.ards = i;
            position = start;
            while (position < items.Count) {
                // Entries from start onward are all kind-1 field items at this point, so the cast
                // holds.
                existing = (FieldRun)((FieldItem)items[position]).ardn;
                if (current.auge() < existing.auge()) {
                    break;
                }

                position++;
            }

            if (position >= items.Count) {
                items.Add(entry);
            }
            else {
                items.Insert(position, entry);
            }
        }
    }

    /// <summary>
    /// Writes every entry from offset onward, which must all be field runs; offset is the cell
    /// count so kind-0 cell entries are skipped.
    /// </summary>
    private void WriteFieldItems(ArrayList items, int offset) {
        int i;
        int part;
        FieldItem item;
        FieldRun field;
        WorksheetCell cell;
        ContainerHeader header;
        ByteRecord record;
        StringRecord3 text;
        CellRecord2 cellRecord;
        EndMarker marker;
        FillRecord fill;
        ColorConfigMessage color;
        ListBegin list;
        CellStyleRecord style;
        SlotLimit limit;
        ItemSubRecord subRecord;
        ItemSet infos;
        CellInfo2 info;
        for (i = offset; i < items.Count; i++) {
            item = (FieldItem)items[i];
            field = (FieldRun)item.ardn;
            cell = field.aufo();
            cell.ValueState();
            header = new ContainerHeader(CellPosition.Biff8);
            header.pbc(field);
            header.__n5feceb66ffc86f38d952786c(this.writer);
            this.writer.abps(4147);
            for (part = 0; part < 4; part++) {
                record = new ByteRecord();
                record.alfz(part);
                record.__n5feceb66ffc86f38d952786c(this.writer);
                // After part 0, a string record with auft() is written unless aufr() is true.
                if (part == 0 && !field.aufr()) {
                    text = new StringRecord3(CellPosition.Biff8, field.auft());
                    text.__n5feceb66ffc86f38d952786c(this.writer);
                }
            }

            cellRecord = new CellRecord2();
            // Uses the list position i and the run's index within its cell (ards).
            cellRecord.SetReference(i, item.ards);
            cellRecord.__n5feceb66ffc86f38d952786c(this.writer);
            this.writer.abps(4147);
            marker = new EndMarker();
            marker.__n5feceb66ffc86f38d952786c(this.writer);
            fill = new FillRecord(this.context.tbw(), this.context.tbx());
            if (!field.arfk()) {
                fill.WriteFillStyle(field, false);
            }

            fill.__n5feceb66ffc86f38d952786c(this.writer);
            color = new ColorConfigMessage(this.context.tbw(), this.context.tbx());
            color.__n5feceb66ffc86f38d952786c(this.writer);
            list = new ListBegin();
            list.__n5feceb66ffc86f38d952786c(this.writer);
            style = new CellStyleRecord(this.context.tbw(), this.context.tbx());
            style.__n5feceb66ffc86f38d952786c(this.writer);
            this.writer.abps(4148);
            limit = new SlotLimit();
            // ardr is the owning cell's index, stored one-based as in WriteNodeRecord.
            limit.abol((ushort)(item.ardr + 1));
            limit.__n5feceb66ffc86f38d952786c(this.writer);
            subRecord = new ItemSubRecord();
            subRecord.aewi(field);
            subRecord.__n5feceb66ffc86f38d952786c(this.writer);
            if (this.sheet.rpa() != null && this.sheet.rpa().abbk() != null && this.sheet.rnt().abbi().Count != 0) {
                infos = this.sheet.rnt().abbi();
                // The condition is the negation of the one in SendItemSlot: under those states
                // infos are written there for index 0, so per-field infos are skipped here.
                if (!CellFilter.ammq(cell.ValueState()) && !CellFilter.amna(cell.ValueState()) && !CellFilter.amms(cell.ValueState()) && !(this.sheet.roo().Count == 1 && cell.IsProtected())) {
                    // Info is looked up by the run's auge() shifted by offset.
                    info = infos.rge(field.auge() + offset);
                    if (info != null && (info.tta() || info.ttd() != null)) {
                        this.WriteCellInfo(info, 65535);
                    }
                }
            }

            this.writer.abps(4148);
        }
    }

    /// <summary>
    /// Writes a 4102 record with length 8, three ushort fields and a one/zero flag; values above
    /// 65535 wrap when cast.
    /// </summary>
    private void WriteHeader(int pointIndex, int seriesIndex, int position, bool flag) {
        this.writer.abpr(4102);
        this.writer.abpr(8);
        this.writer.abps((ushort)pointIndex);
        this.writer.abps((ushort)seriesIndex);
        this.writer.abps((ushort)position);
        if (flag) {
            this.writer.abpr(1);
        }
        else {
            this.writer.abpr(0);
        }
    }

    /// <summary>
    /// Writes one hyperlink set: name, flag, index, body and text records, optional player state, a
    /// marker, and an optional block with custom formatting and raw data, inside a 4147/4148 pair.
    /// </summary>
    internal void SendRecord(CellHyperlinkSet hyperlinks, int index, int position) {
        NameRecord2 name;
        BoolRecord flag;
        ByteRecord record;
        StringRecord3 text;
        MarkerRecord marker;
        ViewSettingsRecord view;
        CharFormatRecord format;
        bool isCustom;
        bool hasData;
        int key;
        int length;
        byte[] buffer;
        ClosePacketRecord closeRecord;

        name = new NameRecord2(this.context.tbw());
        name.anaj(hyperlinks);
        name.__n5feceb66ffc86f38d952786c(this.writer);
        this.writer.abps(4147);
        flag = new BoolRecord(false);
        flag.aewl(hyperlinks);
        flag.__n5feceb66ffc86f38d952786c(this.writer);
        // Split runs are used only when both aeai() is non-empty and aeal() is a non-empty string,
        // whose length is passed.
        if (hyperlinks.aeai() != null && hyperlinks.aeai().Count > 0 && hyperlinks.aeal() != null && hyperlinks.aeal().Length > 0) {
            this.WriteIndexRecord(hyperlinks.aeap(), hyperlinks.rjt(), hyperlinks.aeal().Length, hyperlinks.aeai());
        }
        else {
            this.WriteIndexRecord(hyperlinks.aeap(), hyperlinks.rjt(), 0, null);
        }

        record = new ByteRecord();
        record.alfz(hyperlinks, this.context, this.context.tbw(), hyperlinks.adzh);
        record.__n5feceb66ffc86f38d952786c(this.writer);
        // The text record is written only when aebr() is false and aeal() is neither null nor
        // empty.
        if (!hyperlinks.aebr()) {
            if (hyperlinks.aeal() != null) {
                if (hyperlinks.aeal() != "") {
                    text = new StringRecord3(this.context.tbw(), hyperlinks.aeal());
                    text.__n5feceb66ffc86f38d952786c(this.writer);
                }
            }
        }

        // The set is passed as a BorderStyle3.
        if (!hyperlinks.rkq() && hyperlinks.aeao()) {
            this.SendPlayerState(hyperlinks);
        }

        marker = new MarkerRecord();
        // Marker values are the caller's index and position, e.g. 65535 for cell-level links.
        marker.ayls(4, index, position);
        marker.__n5feceb66ffc86f38d952786c(this.writer);
        isCustom = hyperlinks.aebt();
        hasData = !(hyperlinks.adyz == null);
        // The view record and the closing record with 2 are written when either formatting or raw
        // data follows.
        if (isCustom || hasData) {
            view = new ViewSettingsRecord();
            view.SetWindowOptions(2, 5, position, index);
            view.__n5feceb66ffc86f38d952786c(this.writer);
        }

        if (isCustom) {
            format = new CharFormatRecord();
            format.ApplyFormatting(hyperlinks);
            format.__n5feceb66ffc86f38d952786c(this.writer);
        }

        if (hasData) {
            key = 0;
            if (!hyperlinks.rjx()) {
                // The key is the XOR of two values then XOR 1, e.g. 6 and 3 give 5, then 4; when
                // rjx() is true it stays 0.
                key = hyperlinks.__n4a44dc15364204a80fe80e90() ^ hyperlinks.rju();
                key ^= 1;
            }

            // Overwrites bytes 12 to 15 of adyz in place; Array.Copy throws if adyz is shorter
            // than 16 bytes.
            Array.Copy(BitConverter.GetBytes(key), 0, hyperlinks.adyz, 12, 4);
            length = hyperlinks.adyz.Length;
            // The buffer holds two fixed bytes, two length bytes, then the data, e.g. 20 data
            // bytes give a 24-byte buffer.
            buffer = new byte[length + 4];
            buffer[0] = 157;
            buffer[1] = 8;
            // Only the first two bytes of the length's BitConverter bytes are kept; on
            // little-endian hosts these are the low 16 bits, so lengths above 65535 lose their
            // high bits.
            Array.Copy(BitConverter.GetBytes(length), 0, buffer, 2, 2);
            Array.Copy(hyperlinks.adyz, 0, buffer, 4, length);
            this.writer.abps(buffer);
        }

        if (isCustom || hasData) {
            closeRecord = new ClosePacketRecord();
            closeRecord.SetRectangle(2, 0, 0, 0);
            closeRecord.__n5feceb66ffc86f38d952786c(this.writer);
        }

        this.writer.abps(4148);
    }

    /// <summary>
    /// Writes a mode select message, 2 or 3 depending on rkc(), followed by a fill record and font
    /// info inside a 4147/4148 pair.
    /// </summary>
    internal void SendPlayerState(BorderStyle3 state) {
        ModeSelectMessage message = null;
        if (! state.rkc()) {
            message = new ModeSelectMessage(2);
        }
        else {
            message = new ModeSelectMessage(3);
        }

        message.ApplyModeFlags(state);
        message.__n5feceb66ffc86f38d952786c(this.writer);
        this.writer.abps(4147);
        FillRecord fill = new FillRecord(this.context.tbw(), this.context.tbx());
        fill.WriteFillStyle(state.rjo(), false);
        fill.__n5feceb66ffc86f38d952786c(this.writer);
        // Nothing is written for a null rjq() font, so the group may end right after the fill
        // record.
        this.WriteFontInfo(state.rjq());
        this.writer.abps(4148);
    }
}
