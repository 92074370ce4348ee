/*
 * Serializes one sheet's record stream in a fixed order: a section record, an index record, sheet
 * settings, a 14-byte placeholder, the flushed row blocks, then cell-level records such as
 * drawings, names, merged ranges, rows, hyperlinks, validations and views, and finally an
 * end-of-file record. WriteBody drives that order, while WriteOffsets and WriteCellData each emit
 * a long run of records taken from workbook, grid and page-setup state. Some records are written
 * as zeros first and patched later by seeking back. FillIndex fills the index and the placeholder
 * once the row blocks are flushed, and WriteDefaultColumnWidth stores its own offset in the index.
 * Each of these seeks restores the writer's position, so later records still append at the end.
 */
using System;
using System.Collections;

internal partial class PageWriter {
	private WorkbookContext workbook;
	private CellGrid grid;
	private EvaluationContext evaluation;
	private SheetContext3 sheet;
	/// <summary>
	/// Supplies the row pointer count that sizes the index record, and the row state that FillIndex
	/// copies into the index and the placeholder.
	/// </summary>
	private RowBlockWriter rowWriter;

	/// <summary>
	/// Caches the grid, evaluation context and sheet context once, so the write methods can use
	/// them without fetching them again.
	/// </summary>
	internal PageWriter(WorkbookContext context, RowBlockWriter rows) {
		this.workbook = context;
		this.grid = this.workbook.GetGrid();
		this.evaluation = context.GetEvaluationContext();
		this.sheet = this.evaluation.GetSheetContext();
		this.rowWriter = rows;
	}

	/// <summary>
	/// The order of steps matters: the index record must come before the settings and row blocks,
	/// because FillIndex and WriteDefaultColumnWidth later seek back to fixed offsets from
	/// indexPosition.
	/// </summary>
	internal void WriteBody(RecordWriter6 writer) {
		SectionRecord section = new SectionRecord(this.workbook.GetSheetType(), this.sheet.GetVersion());
		section.Serialize(writer);
		// Keep the start of the index record; every later patch into the index is computed from
		// this position.
		long indexPosition = writer.GetPosition();
		this.WriteIndexRecord(writer, this.rowWriter.rowPointers.GetCount());
		this.WriteOffsets(writer, indexPosition);
		// Reserves a record with a 14-byte body of zeros, which FillIndex overwrites once the row
		// block state is known.
		writer.WriteShort(512);
		writer.WriteShort(14);
		for (int i = 0; i < 14; i++) {
			writer.Write((byte)0);
		}
		// Stored as an int; FillIndex adds it to each relative row pointer and subtracts 14 from
		// it to find the placeholder body.
		int cellsStart = (int)writer.GetPosition();
		this.rowWriter.FlushTo(writer);
		this.FillIndex(this.rowWriter, writer, indexPosition, cellsStart);
		this.WriteCellData(writer);
		// The grid's change flag is cleared only after WriteOffsets and WriteColumnState have both
		// read it, so the two agree on which column-width record to write.
		if (this.evaluation.GetRecalcState().IsPending()) {
			this.grid.ClearChanges();
		}
		new EndOfFileRecord().Serialize(writer);
	}

	/// <summary>
	/// Writes the calculation, print, outline, page-setup, protection, column and filter records.
	/// Most fixed settings take the form of a short tag, a short size, then a value of that size.
	/// </summary>
	internal void WriteOffsets(RecordWriter6 writer, long indexPosition) {
		writer.WriteShort(13);
		writer.WriteShort(2);
		ObjectKind mode = this.workbook.GetEvaluationContext().GetCalculationSettings().GetCalculationMode();
		// Calculation mode is mapped to a value: SemiAutomatic gives 2, Manual gives 0, and any
		// other mode gives 1.
		switch (mode) {
		case ObjectKind.SemiAutomatic:
			writer.Write((ushort)2);
			break;
		case ObjectKind.Manual:
			writer.WriteShort(0);
			break;
		default:
			writer.WriteShort(1);
			break;
		}
		writer.WriteShort(12);
		writer.WriteShort(2);
		writer.Write((ushort)this.workbook.GetEvaluationContext().GetCalculationSettings().GetIterationCount());
		writer.WriteShort(15);
		writer.WriteShort(2);
		// The value is inverted here: 0 is written when R1C1 references are in use, and 1
		// otherwise.
		writer.WriteShort(this.workbook.GetEvaluationContext().GetCalculationSettings().UsesR1C1() ? 0 : 1);
		writer.WriteShort(17);
		writer.WriteShort(2);
		writer.WriteShort(this.workbook.GetEvaluationContext().GetCalculationSettings().IsIterationEnabled() ? 1 : 0);
		writer.WriteShort(16);
		writer.WriteShort(8);
		writer.Write(this.workbook.GetEvaluationContext().GetCalculationSettings().GetMaxChange());
		writer.WriteShort(95);
		writer.WriteShort(2);
		writer.WriteShort(this.workbook.GetEvaluationContext().GetCalculationSettings().RecalculatesBeforeSave() ? 1 : 0);

		CellGrid currentGrid = this.workbook.GetGrid();
		CellFormat11 pageSetup = currentGrid.GetPageSetup();
		writer.WriteShort(42);
		writer.WriteShort(2);
		writer.WriteShort(pageSetup.PrintsHeadings() ? 1 : 0);
		writer.WriteShort(43);
		writer.WriteShort(2);
		writer.WriteShort(pageSetup.PrintsGridlines() ? 1 : 0);
		writer.WriteShort(130);
		writer.WriteShort(2);
		writer.WriteShort(1);

		// A gutter record is written only when rows or columns have outline levels; otherwise none
		// is written at all.
		if (currentGrid.RowOutlineLevel() > 0 || currentGrid.ColumnOutlineLevel() > 0) {
			ColumnBlock gutters = new ColumnBlock();
			if (currentGrid.RowOutlineLevel() > 0) {
				// The gutter width grows by 12 for each level on a base of 17, and the byte
				// overload stores the level plus one. For example, level 2 gives a width of 41 and
				// a value of 3.
				gutters.SetRowGutter((ushort)(17 + currentGrid.RowOutlineLevel() * 12));
				gutters.SetRowGutter((byte)(currentGrid.RowOutlineLevel() + 1));
			}
			if (currentGrid.ColumnOutlineLevel() > 0) {
				gutters.SetColumnGutter((ushort)(17 + currentGrid.ColumnOutlineLevel() * 12));
				gutters.SetColumnGutter((byte)(currentGrid.ColumnOutlineLevel() + 1));
			}
			gutters.Serialize(writer);
		}

		this.WriteDefaultRowHeight(writer);
		writer.Write(131201);
		// The stored flag word is converted to bytes and adjusted bit by bit. Bit 0 of byte 1 is
		// set when scaling is off, bit 6 of byte 0 follows summaryRowsBelow, and bit 7 of byte 0
		// follows summaryColumnsRight. The masks 254, 191 and 127 clear those same bits.
		byte[] flags = BitConverter.GetBytes(this.workbook.wsBoolFlags);
		if (!pageSetup.UsesScaling()) {
			flags[1] |= 1;
		} else {
			flags[1] &= 254;
		}
		if (!this.workbook.GetOutlineSettings().summaryRowsBelow) {
			flags[0] &= 191;
		} else {
			flags[0] |= 64;
		}
		if (!this.workbook.GetOutlineSettings().summaryColumnsRight) {
			flags[0] &= 127;
		} else {
			flags[0] |= 128;
		}
		writer.Write(flags);
		this.WriteHorizontalBreaks(writer);
		this.WriteVerticalBreaks(writer);

		// The header and footer are built from the same table type; the constructor flag chooses
		// which one is written.
		SharedStringTable2 header = new SharedStringTable2(true);
		header.WriteSharedStrings(pageSetup.headerParts);
		header.Serialize(writer);
		SharedStringTable2 footer = new SharedStringTable2(false);
		footer.WriteSharedStrings(pageSetup.footerParts);
		footer.Serialize(writer);

		writer.WriteShort(131);
		writer.WriteShort(2);
		writer.WriteShort(pageSetup.CentersHorizontally() ? 1 : 0);
		writer.WriteShort(132);
		writer.WriteShort(2);
		writer.WriteShort(pageSetup.CentersVertically() ? 1 : 0);

		// A margin record is written only when its setting is zero or more. Negative settings
		// produce no record, and each record holds an 8-byte value.
		if (pageSetup.GetLeftMarginSetting() >= 0d) {
			writer.WriteShort(38);
			writer.WriteShort(8);
			writer.Write(pageSetup.GetLeftMargin());
		}
		if (pageSetup.GetRightMarginSetting() >= 0d) {
			writer.WriteShort(39);
			writer.WriteShort(8);
			writer.Write(pageSetup.GetRightMargin());
		}
		if (pageSetup.GetTopMarginSetting() >= 0d) {
			writer.WriteShort(40);
			writer.WriteShort(8);
			writer.Write(pageSetup.GetTopMargin());
		}
		if (pageSetup.GetBottomMarginSetting() >= 0d) {
			writer.WriteShort(41);
			writer.WriteShort(8);
			writer.Write(pageSetup.GetBottomMargin());
		}
		if (pageSetup.GetPrinterData() != null) {
			FormulaRecord2 printer = new FormulaRecord2();
			printer.SetData(pageSetup.GetPrinterData());
			printer.Serialize(writer);
		}
		MarkerRecord marker = new MarkerRecord();
		marker.SetValue(pageSetup.GetPrintOptions());
		marker.Serialize(writer);
		ReferenceRecord reference = new ReferenceRecord();
		reference.Load(pageSetup);
		reference.Serialize(writer);

		// The background image comes in one of two forms. An ArrayList is written as pre-encoded
		// chunks, and a byte array is wrapped in an ImageRecord. Any other type writes nothing.
		object background = this.workbook.GetBackgroundImage();
		if (background != null) {
			if (background is ArrayList) {
				foreach (byte[] chunk in (ArrayList)background) {
					writer.Write(chunk);
				}
			} else if (background is byte[]) {
				ImageRecord image = new ImageRecord();
				image.SetData((byte[])background);
				image.Serialize(writer);
			}
		}

		// Layout items are written only when a layout source exists, even if the item list is not
		// empty.
		if (this.workbook.GetLayoutSource() != null && this.workbook.GetLayoutItems().Count > 0) {
			for (int i = 0; i < this.workbook.GetLayoutItems().Count; i++) {
				CellRange7 item = this.workbook.GetLayoutItems().GetAt(i);
				RowRecord record = new RowRecord(item);
				record.WriteTo(writer);
			}
		}

		// Each protection record is emitted only for a permission that is not editable. Every such
		// record has the value 1.
		if (this.workbook.IsProtected()) {
			if (!this.workbook.GetProtection().IsContentEditable()) {
				writer.WriteShort(18);
				writer.WriteShort(2);
				writer.WriteShort(1);
			}
			if (!this.workbook.GetProtection().AreScenariosEditable()) {
				writer.WriteShort(221);
				writer.WriteShort(2);
				writer.WriteShort(1);
			}
			if (!this.workbook.GetProtection().AreObjectsEditable()) {
				writer.WriteShort(99);
				writer.WriteShort(2);
				writer.WriteShort(1);
			}
			// The hash is truncated to a short before it is written, and a zero hash writes no
			// record.
			if (this.workbook.GetProtection().GetPasswordHash() != 0) {
				writer.WriteShort(19);
				writer.WriteShort(2);
				writer.Write(BitConverter.GetBytes((short)this.workbook.GetProtection().GetPasswordHash()));
			}
		}

		// When the grid is unchanged, the default width goes here and its offset is recorded in
		// the index. When it has changed, WriteColumnState writes a width record instead.
		if (!currentGrid.IsChanged()) {
			this.WriteDefaultColumnWidth(writer, (uint)indexPosition);
		}
		this.WriteColumnInfos(writer);
		this.WriteAutoFilter(writer);
		if (this.workbook.GetSortRecord() != null) {
			this.workbook.GetSortRecord().Serialize(writer);
		}
	}

	/// <summary>
	/// Emits the records that follow the row blocks. Every optional section is skipped when its
	/// source is null or empty, so the order of the sections that remain stays fixed.
	/// </summary>
	internal void WriteCellData(RecordWriter6 writer) {
		if (this.workbook.GetDrawingNodes() != null && this.workbook.GetDrawingNodes().Count != 0) {
			TreeSerializer drawings = new TreeSerializer(this.sheet, this.workbook, this.workbook.GetDrawingNodes(), writer);
			drawings.WriteNodes();
		}

		if (this.workbook.GetGrid().GetPageSetup().GetExtensions() != null && this.workbook.GetGrid().GetPageSetup().GetExtensions().Count != 0) {
			StyleRecord2 extensions = new StyleRecord2();
			extensions.Load(this.grid.GetPageSetup().GetExtensions());
			extensions.WriteTo(writer);
		}

		RecordList names = this.workbook.GetNames();
		if (this.workbook.GetNames().Count > 0) {
			foreach (CellRange9 name in names) {
				// Only names marked as exported are written; any others are dropped from the
				// stream.
				if (name.IsExported()) {
					NamedRecord record = new NamedRecord();
					record.WriteNamedEntry((ushort)name.GetIndex(), (byte)name.GetKind(), name.GetSheet().GetId(), name.IsHidden(), name.GetName());
					record.Serialize(writer);
				}
			}
		}

		if (this.workbook.pivotTables != null && this.workbook.pivotTables.Count != 0) {
			foreach (FormatOptions pivotTable in this.workbook.pivotTables) {
				pivotTable.WriteCacheParts(writer);
			}
		}

		StringTable window = new StringTable(Connection.Biff8);
		window.Load(this.workbook);
		window.Serialize(writer);
		// A zoom record is written only when the zoom differs from 100.
		if (this.workbook.GetZoom() != 100) {
			PivotRecord zoom = new PivotRecord(this.workbook.GetZoom());
			zoom.Serialize(writer);
		}
		if (this.workbook.GetPaneState() == CellType2.Frozen) {
			FrameRecord pane = new FrameRecord();
			pane.Load(this.workbook);
			pane.Serialize(writer);
		}
		if (this.workbook.GetSelection() != null) {
			RecordPacket selection = new RecordPacket();
			// The selection is serialized differently depending on whether extended selection is
			// in use.
			if (!this.workbook.IsSelectionExtended()) {
				selection.WriteHeaderFromRecord(this.workbook.GetSelection());
			} else {
				selection.WriteHeader(this.workbook.GetSelection());
			}
			selection.Serialize(writer);
		}

		ExtraBytes properties = this.workbook.GetExtraProperties();
		if (properties != null && properties.Count > 0) {
			foreach (PropertyBag property in properties) {
				HyperlinkRecord2 record = new HyperlinkRecord2();
				record.Load(property);
				record.Serialize(writer);
			}
		}

		this.WriteColumnState(writer);
		if (this.workbook.GetRawRecords() != null) {
			ArrayList rawRecords = this.workbook.GetRawRecords();
			if (rawRecords.Count > 0) {
				foreach (byte[] data in rawRecords) {
					writer.Write(data);
				}
			}
		}

		this.WriteMergedCells(writer);
		this.WriteRowBlocks(writer);
		this.WriteHyperlinks(writer);

		if (this.workbook.GetValidationRules().Count != 0) {
			EntryListCommand validations = new EntryListCommand();
			// The rule list header is written only if TryWriteEntryList succeeds. Without it, no
			// rule is written, and a rule whose Load fails is skipped individually.
			if (validations.TryWriteEntryList(this.workbook.GetValidationRules())) {
				validations.Serialize(writer);
				for (int i = 0; i < this.workbook.GetValidationRules().Count; i++) {
					CellRange6 source = this.workbook.GetValidationRules().GetAt(i);
					ValidationRule rule = new ValidationRule(this.workbook);
					if (rule.Load(source)) {
						rule.Serialize(writer);
					}
				}
			}
		}

		if (this.workbook.GetExtraRecords() != null) {
			ArrayList extraRecords = this.workbook.GetExtraRecords();
			if (extraRecords.Count > 0) {
				foreach (byte[] data in extraRecords) {
					writer.Write(data);
				}
			}
		}

		if (this.workbook.GetCodeName() != null) {
			NamePacket codeName = new NamePacket();
			codeName.SetNameField(this.workbook.GetCodeName());
			codeName.Serialize(writer);
		}

		if (this.workbook.GetTrailingRecords() != null) {
			foreach (byte[] data in this.workbook.GetTrailingRecords()) {
				writer.Write(data);
			}
		}

		if (this.workbook.GetCustomViews() != null) {
			CellSpanList views = this.workbook.GetCustomViews();
			if (views.Count > 0) {
				// The views block opens with a single start record. Each view then gets a header
				// carrying its index, followed by three comment parts in the order start, body,
				// end.
				BorderRecord start = new BorderRecord();
				start.Serialize(writer);
				for (int i = 0; i < views.Count; i++) {
					CellIterator view = views.GetAt(i);
					FillRecord header = new FillRecord();
					header.Initialize(i, view);
					header.WriteTo(writer);
					CommentRecord2 part = new CommentRecord2();
					part.PrepareStart(view);
					part.Serialize(writer);
					part = new CommentRecord2();
					part.PrepareBody(view);
					part.Serialize(writer);
					part = new CommentRecord2();
					part.PrepareEnd(view);
					part.Serialize(writer);
				}
			}
		}

		if (this.workbook.GetTabColor() != null) {
			FormatRecord2 tabColor = new FormatRecord2();
			tabColor.Load(this.workbook.GetTabColor());
			tabColor.Serialize(writer);
		}

		if (this.workbook.links != null && this.workbook.links.Count > 0) {
			for (int i = 0; i < this.workbook.links.Count; i++) {
				LinkRecord link = new LinkRecord();
				link.Load(this.workbook.links.GetItem(i));
				link.Serialize(writer);
			}
		}

		if (this.workbook.GetFeatureItems() != null) {
			ColumnList items = this.workbook.GetFeatureItems();
			for (int i = 0; i < items.Count; i++) {
				AttributeItem item = items.GetAt(i);
				ColorRecord2 record = new ColorRecord2();
				record.Load(item);
				record.Serialize(writer);
			}
		}

		if (!this.workbook.settings.IsDefault()) {
			int kind = this.workbook.GetRecordKind();
			// A settings block is written only when the settings are not default. When the record
			// kind is 64, the attribute must also be Extended.
			if (kind != 64 || this.workbook.settings.GetAttributeId() == AttributeId.Extended) {
				DataBlock block = new DataBlock(kind, this.workbook.settings);
				block.Serialize(writer);
			}
		}
	}

	private void WriteHorizontalBreaks(RecordWriter6 writer) {
		SpanCollection breaks = this.grid.GetHorizontalBreaks();
		if (breaks.Count > 0) {
			ConnectorRecord record = new ConnectorRecord(Connection.Biff8);
			record.Load(breaks);
			record.Serialize(writer);
		}
	}

	private void WriteVerticalBreaks(RecordWriter6 writer) {
		EntryList4 breaks = this.grid.GetVerticalBreaks();
		if (breaks.Count > 0) {
			TextRecord record = new TextRecord(Connection.Biff8);
			record.Load(breaks);
			record.Serialize(writer);
		}
	}

	/// <summary>
	/// Seeks to indexPosition+16, the fourth reserved int slot of the index body, and stores the
	/// absolute offset of the width record before returning to write it there.
	/// </summary>
	private void WriteDefaultColumnWidth(RecordWriter6 writer, uint indexPosition) {
		long position = writer.GetPosition();
		writer.Seek((long)(indexPosition + 16u));
		writer.Write((uint)position);
		writer.Seek(position);
		ChecksumRecord record = new ChecksumRecord((ushort)this.grid.Cells().GetDefaultWidth());
		record.Serialize(writer);
	}

	private void WriteColumnInfos(RecordWriter6 writer) {
		ArrayList columns = this.grid.Cells().GetColumnRecords();
		foreach (MetaRecord column in columns) {
			column.Serialize(writer);
		}
	}

	/// <summary>
	/// The record is always serialized. Flags and height are set only when the default height is
	/// zero or more, and the height is truncated to ushort.
	/// </summary>
	private void WriteDefaultRowHeight(RecordWriter6 writer) {
		PaneRecord2 record = new PaneRecord2();
		if (this.grid.GetDefaultRowHeight() >= 0d) {
			record.WriteFlagsAndId(this.grid.OptionFlags(), (ushort)this.grid.GetDefaultRowHeight());
		}
		record.Serialize(writer);
	}

	/// <summary>
	/// The size is 16 plus 4 per block. The body is four zero int slots followed by one zero slot
	/// per row pointer; for example, 3 blocks give a size of 28.
	/// </summary>
	private void WriteIndexRecord(RecordWriter6 writer, int blockCount) {
		writer.Write((short)523);
		writer.Write((short)(16 + 4 * blockCount));
		writer.Write(0);
		writer.Write(0);
		writer.Write(0);
		writer.Write(0);
		for (int i = 0; i < blockCount; i++) {
			writer.Write(0);
		}
	}

	/// <summary>
	/// Patches the reserved bytes after the row blocks are flushed, then seeks back to the end of
	/// the stream so writing can continue.
	/// </summary>
	private void FillIndex(RowBlockWriter rows, RecordWriter6 writer, long indexPosition, int cellsStart) {
		int endPosition = (int)writer.GetPosition();
		// Goes back to the start of the 14-byte placeholder body written in WriteBody.
		writer.Seek((long)(cellsStart - 14));
		writer.Write(rows.pendingRowOffset);
		writer.Write(rows.rowLimit);
		writer.Write((short)this.rowWriter.lastRowIndex);
		writer.Write((short)this.rowWriter.maxBlockIndex);
		// The index body starts at indexPosition+4, so +8 is its second int slot and +20 is the
		// first row pointer slot.
		writer.Seek(indexPosition + 8L);
		writer.Write(rows.pendingRowOffset);
		writer.Write(rows.rowLimit);
		writer.Seek(indexPosition + 20L);
		int count = rows.rowPointers.GetCount();
		for (int i = 0; i < count; i++) {
			// Row pointers are relative to the start of the cell data, so adding cellsStart turns
			// each one into a stream offset.
			writer.Write(rows.rowPointers.GetAt(i) + cellsStart);
		}
		writer.Seek((long)endPosition);
	}

	/// <summary>
	/// Collects each column's flags into the hidden-columns record, truncating each to a byte.
	/// </summary>
	private void WriteColumnState(RecordWriter6 writer) {
		HiddenColumnsRecord hidden = new HiddenColumnsRecord();
		CellCollection5 columns = this.grid.Cells();
		for (int i = 0; i < columns.Count; i++) {
			BlockInfo column = columns.GetAt(i);
			hidden.ShowColumn((byte)column.GetFlags());
		}
		hidden.Serialize(writer);
		if (this.grid.IsChanged()) {
			FixedPointRecord width = new FixedPointRecord(this.grid.Cells().GetDefaultWidth(), this.sheet.GetWidthUnit());
			width.Serialize(writer);
		}
	}

	private void WriteMergedCells(RecordWriter6 writer) {
		if (this.grid.GetMergedRanges().Count <= 0) {
			return;
		}
		// More than 1024 ranges are written in parts of up to 1024. For example, 2500 ranges give
		// the index pairs 0–1024, 1024–2048 and 2048–2500, while exactly 1024 ranges go in one
		// packet.
		if (this.grid.GetMergedRanges().Count > 1024) {
			int start = 0;
			int end = 1024;
			while (start < this.grid.GetMergedRanges().Count) {
				EntryListPacket2 part = new EntryListPacket2(this.grid.GetMergedRanges(), start, end);
				part.Serialize(writer);
				start = end;
				if (end + 1024 >= this.grid.GetMergedRanges().Count) {
					end = this.grid.GetMergedRanges().Count;
				} else {
					end += 1024;
				}
			}
		} else {
			EntryListPacket2 all = new EntryListPacket2(this.grid.GetMergedRanges());
			all.Serialize(writer);
		}
	}

	/// <summary>
	/// First splits long rows, then writes each row as either a cell block or an outline group.
	/// Cell records that cannot be dropped are kept for a final pass.
	/// </summary>
	private void WriteRowBlocks(RecordWriter6 writer) {
		if (this.workbook.rows == null) {
			return;
		}
		RowList rows = this.workbook.rows;
		int rowCount = rows.Count;
		if (rowCount < 1) {
			return;
		}

		// A row may hold at most 1026 ranges. Any extra ranges move into new rows appended to the
		// list, which then receive indices after the original rows.
		int maxRanges = 1026;
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++) {
			CellTable row = rows.GetRow(rowIndex);
			int rangeCount = row.RangeCount();
			if (rangeCount <= maxRanges) {
				continue;
			}
			int start = maxRanges;
			while (start < rangeCount) {
				int length = rangeCount - start;
				if (length > maxRanges) {
					length = maxRanges;
				}
				CellTable part = new CellTable(rows);
				part.CopyWithFormat(row, null);
				// The copy is trimmed at the tail before the head, so the tail indices are still
				// valid when they are removed. For example, 2500 ranges give parts holding ranges
				// 1026–2051 and 2052–2499.
				if (start + length < rangeCount) {
					part.ranges.RemoveRange(start + length, rangeCount - (start + length));
				}
				part.ranges.RemoveRange(0, start);
				rows.AppendRow(part);
				start += length;
			}
			// The original row keeps only its first 1026 ranges.
			row.ranges.RemoveRange(maxRanges, rangeCount - maxRanges);
		}

		// The count is read again so the appended parts are written too.
		rowCount = rows.Count;
		ArrayList records = new ArrayList();
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++) {
			CellTable row = rows.GetRow(rowIndex);
			int activeCount = 0;
			int firstRecord = records.Count;
			int cellCount = row.CellCount();
			for (int cellIndex = 0; cellIndex < cellCount; cellIndex++) {
				// Each record receives the number of active cells seen so far in its row, as its
				// running position.
				RecordWriter7 record = new RecordWriter7(rowIndex, row.GetCell(cellIndex), activeCount);
				records.Add(record);
				if (record.IsActive()) {
					activeCount++;
				}
			}

			if (activeCount >= 1) {
				CellBlockRecord block = new CellBlockRecord();
				block.WriteCellBlock(row, activeCount, rowIndex);
				block.Serialize(writer);
				// A row's records are dropped only when every cell is active and none has data.
				// Otherwise they stay in the list for the final ItemGroup pass.
				bool removable = true;
				for (int i = 0; i < cellCount; i++) {
					RecordWriter7 record = (RecordWriter7)records[firstRecord + i];
					if (!record.IsActive()) {
						removable = false;
					} else {
						RecordWriter3 cellWriter = new RecordWriter3();
						cellWriter.WriteRecord(record);
						cellWriter.Serialize(writer);
						if (removable && record.HasData()) {
							removable = false;
						}
					}
				}
				if (removable) {
					for (int i = records.Count - 1; i >= firstRecord; i--) {
						records.RemoveAt(i);
					}
				}
			} else {
				// Rows with no active cells are written in full here, and their records are always
				// removed.
				OutlineRecord outline = new OutlineRecord();
				outline.Initialize(row, row.CellCount(), rowIndex);
				outline.Serialize(writer);
				for (int i = 0; i < cellCount; i++) {
					BiffRecordSerializer serializer = new BiffRecordSerializer();
					serializer.WriteRecord((RecordWriter7)records[firstRecord + i]);
					serializer.Serialize(writer);
				}
				for (int i = records.Count - 1; i >= firstRecord; i--) {
					records.RemoveAt(i);
				}
			}
		}

		// Inactive records are written under their base record's group, followed by the record
		// itself.
		foreach (RecordWriter7 record in records) {
			ItemGroup group = new ItemGroup();
			if (record.IsActive()) {
				group.SetRecord(record);
				group.Serialize(writer);
			} else {
				group.SetRecord(record.baseRecord);
				group.Serialize(writer);
				BiffRecordSerializer serializer = new BiffRecordSerializer();
				serializer.WriteRecord(record);
				serializer.Serialize(writer);
			}
		}
	}

	/// <summary>
	/// Hyperlink and tooltip records are packed into 10000-byte buffers. Each record has a 4-byte
	/// header: two type bytes, then the low two bytes of the length's BitConverter form. A buffer
	/// is flushed before the record that would fill it.
	/// </summary>
	private void WriteHyperlinks(RecordWriter6 writer) {
		if (this.grid.GetHyperlinks().Count <= 0) {
			return;
		}
		byte[] buffer = new byte[10000];
		int length = 0;
		for (int i = 0; i < this.grid.GetHyperlinks().Count; i++) {
			CellBlock link = this.grid.GetHyperlinks().GetAt(i);
			// A link with no address is skipped entirely, including its tooltip.
			if (link.GetAddress() == null || link.GetAddress() == "") {
				continue;
			}
			HyperlinkRecord record = new HyperlinkRecord(link.GetRange(), link.GetKind(), link.GetAddress(), link);
			if (length < buffer.Length) {
				if (length + 4 + record.GetData().Length >= buffer.Length) {
					writer.Write(buffer, length);
					buffer = new byte[10000];
					length = 0;
				}
				buffer[length] = 184;
				buffer[length + 1] = 1;
				Array.Copy(BitConverter.GetBytes(record.GetLength()), 0, buffer, length + 2, 2);
				Array.Copy(record.GetData(), 0, buffer, length + 4, (int)record.GetLength());
				length += 4 + record.GetLength();
			}
			if (link.GetToolTip() == null || link.GetToolTip() == "") {
				continue;
			}
			NamedPacket toolTip = new NamedPacket();
			toolTip.BuildNamedPacket(link.GetRange(), link.GetToolTip());
			if (length + 4 + toolTip.GetData().Length >= buffer.Length) {
				writer.Write(buffer, length);
				buffer = new byte[10000];
				length = 0;
			}
			// Only the second type byte is set. The first is left at zero, because each buffer is
			// freshly allocated and filled in order.
			buffer[length + 1] = 8;
			Array.Copy(BitConverter.GetBytes(toolTip.GetLength()), 0, buffer, length + 2, 2);
			Array.Copy(toolTip.GetData(), 0, buffer, length + 4, (int)toolTip.GetLength());
			length += 4 + toolTip.GetLength();
		}
		if (length != 0) {
			writer.Write(buffer, length);
		}
	}

	/// <summary>
	/// Does nothing unless at least one filter column exists.
	/// </summary>
	private void WriteAutoFilter(RecordWriter6 writer) {
		if (this.workbook.GetFilterColumnCount() < 1) {
			return;
		}
		if (this.workbook.GetAutoFilter().IsFilterModeOn()) {
			writer.Write(155);
		}
		writer.WriteShort(157);
		writer.WriteShort(2);
		writer.Write((ushort)this.workbook.GetFilterColumnCount());

		if (this.workbook.GetAutoFilter().GetColumns() != null && this.workbook.GetAutoFilter().GetColumns().Count > 0) {
			// Columns are refreshed before serialization only when a refresh is flagged; null
			// columns are skipped.
			if (this.workbook.GetAutoFilter().needsRefresh) {
				this.workbook.GetAutoFilter().Refresh();
			}
			CellCollection2 columns = this.workbook.GetAutoFilter().GetColumns();
			for (int i = 0; i < columns.Count; i++) {
				Cell4 column = columns.GetAt(i);
				if (column != null) {
					CellRecordSerializer serializer = new CellRecordSerializer();
					serializer.Load(column);
					serializer.Serialize(writer);
				}
			}
		}

		CellFormatting sort = this.workbook.GetAutoFilter().sort;
		if (sort == null || sort.GetEntries().Count <= 0) {
			return;
		}
		CellRange4 range = sort.GetRange();
		MetadataRecord header = new MetadataRecord();
		header.Initialize(sort, range);
		header.Serialize(writer);
		foreach (CellData4 entry in sort.GetEntries()) {
			PathRecord record = new PathRecord();
			CellRange4 target = default(CellRange4);
			// Each sort entry gets a single-line target. Top-to-bottom entries use the entry's
			// column across the range's rows, while left-to-right entries use the entry's row
			// across the range's columns. For example, rows 2–10 with an entry index of 3 give
			// rows 2–10 in column 3.
			if (!sort.IsLeftToRight()) {
				target.FirstRow = range.FirstRow;
				target.LastRow = range.LastRow;
				target.FirstColumn = entry.GetIndex();
				target.LastColumn = entry.GetIndex();
			} else {
				target.FirstRow = entry.GetIndex();
				target.LastRow = entry.GetIndex();
				target.FirstColumn = range.FirstColumn;
				target.LastColumn = range.LastColumn;
			}
			record.Initialize(entry, target);
			record.Serialize(writer);
		}
	}
}
