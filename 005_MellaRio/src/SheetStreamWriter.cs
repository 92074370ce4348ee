/*
 * Writes one sheet of a workbook as a stream of records through RecordWriter5. WriteDocumentBody
 * sets the order: a header, an index record with empty slots, the sheet settings from
 * WriteBlockOffset, the data written by saveData, a pass that goes back and fills the index slots,
 * the sheet contents from WriteSharedStrings, and an end record. Most records are small packet
 * objects that each write themselves to the shared writer, so the order of calls is the order of
 * records in the output. Filling in the index depends on positions read with abps() and on later
 * calls to the long overload of abps that move the writer to a position.
 */
using System;
using System.Collections;

internal class SheetStreamWriter
{
	/// <summary>
	/// The worksheet, workbook data and sheet context are read once in the constructor, and every
	/// writer method uses them.
	/// </summary>
	private Workbook2 workbook;

	private Worksheet2 worksheet;

	private Workbook3 workbookData;

	private SheetContext3 sheetContext;

	private SaveData saveData;

	internal SheetStreamWriter(Workbook2 workbook, SaveData saveData)
	{
		this.workbook = workbook;
		worksheet = this.workbook.lmx();
		workbookData = workbook.lmv();
		sheetContext = workbookData.afnh();
		this.saveData = saveData;
	}

	/// <summary>
	/// Writes the whole sheet stream in record order. The position saved after the header and the
	/// position saved after the 14 zero bytes are both needed later to fill in offsets that are
	/// only known once the later data has been written.
	/// </summary>
	internal void WriteDocumentBody(RecordWriter5 writer)
	{
		HeaderRecord2 header = new HeaderRecord2(workbook.lnc(), sheetContext.tbw());
		header.__n5feceb66ffc86f38d952786c(writer);
		// start is where the index record begins. WriteIndexTable and WriteDefaultColumnWidth fill
		// in fields measured from this position.
		long start = writer.abps();
		// Reserves one four-byte slot per entry of saveData.hoh. The count has to match the count
		// WriteIndexTable uses later, or the table will overwrite the wrong bytes.
		WriteIndexRecord(writer, saveData.hoh.axre());
		WriteBlockOffset(writer, start);
		// The record starts with a code and a byte length, then 14 zero bytes as its body.
		// WriteIndexTable later moves back to position - 14 and writes over these bytes.
		writer.abpr(512);
		writer.abpr(14);
		for (int i = 0; i < 14; i++)
		{
			writer.abps((byte)0);
		}
		// position marks the end of the reserved bytes and the start of the saveData output.
		// WriteIndexTable adds it to each relative entry.
		int position = (int)writer.abps();
		saveData.hoj(writer);
		WriteIndexTable(saveData, writer, start, position);
		WriteSharedStrings(writer);
		// agpp runs after all sheet content is written and before the end record, and only when
		// the workbook flag kul() is set.
		if (workbookData.afnw().kul())
		{
			worksheet.agpp();
		}
		EndRecordWriter end = new EndRecordWriter();
		end.__n5feceb66ffc86f38d952786c(writer);
	}

	/// <summary>
	/// Writes the sheet's settings records. Each simple setting is a code, then the byte count of
	/// its payload (2 for a flag or small number, 8 for the wider values), then the value. The
	/// 14-byte record in WriteDocumentBody follows the same layout.
	/// </summary>
	internal void WriteBlockOffset(RecordWriter5 writer, long offset)
	{
		writer.abpr(13);
		writer.abpr(2);
		// Of the pane modes, AutomaticExceptTables is written as 2 and Manual as 0. Any other mode
		// is written as 1.
		switch (workbook.lmv().afmz().zqj())
		{
		case PaneMode2.AutomaticExceptTables:
			writer.abps((ushort)2);
			break;
		case PaneMode2.Manual:
			writer.abpr(0);
			break;
		default:
			writer.abpr(1);
			break;
		}
		writer.abpr(12);
		writer.abpr(2);
		writer.abps((ushort)workbook.lmv().afmz().zqf());
		writer.abpr(15);
		writer.abpr(2);
		// The written flag is the inverse of zqm(): true gives 0.
		writer.abpr(workbook.lmv().afmz().zqm() ? 0 : 1);
		writer.abpr(17);
		writer.abpr(2);
		writer.abpr(workbook.lmv().afmz().zqd() ? 1 : 0);
		writer.abpr(16);
		writer.abpr(8);
		writer.abps(workbook.lmv().afmz().zqh());
		writer.abpr(95);
		writer.abpr(2);
		writer.abpr(workbook.lmv().afmz().zqn() ? 1 : 0);
		Worksheet2 sheet = workbook.lmx();
		Cell6 settings = sheet.agpb();
		writer.abpr(42);
		writer.abpr(2);
		writer.abpr(settings.whe() ? 1 : 0);
		writer.abpr(43);
		writer.abpr(2);
		writer.abpr(settings.whf() ? 1 : 0);
		writer.abpr(130);
		writer.abpr(2);
		writer.abpr(1);
		// The grouping record is written only when at least one of agpv() or agpm() is positive.
		// Its size field is 17 + 12 per level and its level byte is one more than the count. For
		// example, agpv() = 3 gives 53 and 4.
		if (sheet.agpv() > 0 || sheet.agpm() > 0)
		{
			ChunkBuffer guts = new ChunkBuffer();
			if (sheet.agpv() > 0)
			{
				guts.avfk((ushort)(17 + sheet.agpv() * 12));
				guts.avfk((byte)(sheet.agpv() + 1));
			}
			if (sheet.agpm() > 0)
			{
				guts.avfl((ushort)(17 + sheet.agpm() * 12));
				guts.avfl((byte)(sheet.agpm() + 1));
			}
			guts.__n5feceb66ffc86f38d952786c(writer);
		}
		WriteSheetView(writer);
		writer.abps(131201);
		// Starts from the stored bytes of workbook.llp and changes single bits. Bit 0 of byte 1 is
		// cleared when wgo() is true and set otherwise. Bits 6 and 7 of byte 0 follow qos and qot.
		// All other bits keep their stored values.
		byte[] array = BitConverter.GetBytes(workbook.llp);
		if (settings.wgo())
		{
			array[1] &= 254;
		}
		else
		{
			array[1] |= 1;
		}
		if (workbook.lpn().qos)
		{
			array[0] |= 64;
		}
		else
		{
			array[0] &= 191;
		}
		if (workbook.lpn().qot)
		{
			array[0] |= 128;
		}
		else
		{
			array[0] &= 127;
		}
		writer.abps(array);
		WritePageBreaks(writer);
		WriteColumnGroups(writer);
		BorderRecord3 headerBorder = new BorderRecord3(true);
		headerBorder.yhs(settings.wfb);
		headerBorder.__n5feceb66ffc86f38d952786c(writer);
		BorderRecord3 footerBorder = new BorderRecord3(false);
		footerBorder.yhs(settings.wfc);
		footerBorder.__n5feceb66ffc86f38d952786c(writer);
		writer.abpr(131);
		writer.abpr(2);
		writer.abpr(settings.wfz() ? 1 : 0);
		writer.abpr(132);
		writer.abpr(2);
		writer.abpr(settings.wga() ? 1 : 0);
		// Each of these four values is written only when the getter it is checked against is
		// non-negative, so a negative value leaves its record out. The getter that is checked is
		// not the same one that supplies the written value.
		if (settings.wgm() >= 0.0)
		{
			writer.abpr(38);
			writer.abpr(8);
			writer.abps(settings.wgd());
		}
		if (settings.wgn() >= 0.0)
		{
			writer.abpr(39);
			writer.abpr(8);
			writer.abps(settings.wfu());
		}
		if (settings.wgp() >= 0.0)
		{
			writer.abpr(40);
			writer.abpr(8);
			writer.abps(settings.wgq());
		}
		if (settings.wgr() >= 0.0)
		{
			writer.abpr(41);
			writer.abpr(8);
			writer.abps(settings.wfp());
		}
		if (settings.wgl() != null)
		{
			CriteriaRecord criteria = new CriteriaRecord();
			criteria.aewm(settings.wgl());
			criteria.__n5feceb66ffc86f38d952786c(writer);
		}
		ChartRecord chart = new ChartRecord();
		chart.fxp(settings.wgb());
		chart.__n5feceb66ffc86f38d952786c(writer);
		ChartSeriesRecord2 series = new ChartSeriesRecord2();
		series.apoq(settings);
		series.__n5feceb66ffc86f38d952786c(writer);
		// lqa() can hold a list of byte arrays, which are written unchanged in order, or a single
		// byte array, which is encoded through BitmapPacket first. A value of any other type
		// writes nothing.
		object picture = workbook.lqa();
		if (picture != null)
		{
			if (picture is ArrayList)
			{
				foreach (byte[] chunk in (ArrayList)picture)
				{
					writer.abps(chunk);
				}
			}
			else if (picture is byte[])
			{
				BitmapPacket bitmap = new BitmapPacket();
				bitmap.EncodeBitmap((byte[])picture);
				bitmap.__n5feceb66ffc86f38d952786c(writer);
			}
		}
		if (workbook.lnq() != null && workbook.lqd().Count > 0)
		{
			for (int i = 0; i < workbook.lqd().Count; i++)
			{
				SourceItem source = workbook.lqd().aazl(i);
				FieldRecord field = new FieldRecord(source);
				field.alfw(writer);
			}
		}
		// Inside this block, each negated flag writes a record with value 1. The qkc setting is
		// written only when it is nonzero, as the two bytes of its value cast to short.
		if (workbook.lpj())
		{
			if (!workbook.lmo().qkb())
			{
				writer.abpr(18);
				writer.abpr(2);
				writer.abpr(1);
			}
			if (!workbook.lmo().qkf())
			{
				writer.abpr(221);
				writer.abpr(2);
				writer.abpr(1);
			}
			if (!workbook.lmo().qke())
			{
				writer.abpr(99);
				writer.abpr(2);
				writer.abpr(1);
			}
			if (workbook.lmo().qkc() != 0)
			{
				writer.abpr(19);
				writer.abpr(2);
				writer.abps(BitConverter.GetBytes((short)workbook.lmo().qkc()));
			}
		}
		// The default column width is written here only when agph() is false. WriteColumnInfo
		// writes the ColumnWidthRecord only when it is true, so exactly one of the two appears.
		if (!sheet.agph())
		{
			WriteDefaultColumnWidth(writer, (uint)offset);
		}
		WriteShapes(writer);
		WriteAutoFilter(writer);
		if (workbook.lpd() != null)
		{
			workbook.lpd().__n5feceb66ffc86f38d952786c(writer);
		}
	}

	/// <summary>
	/// Writes the sheet's content records in a fixed order: rows and tables, text, contexts, view,
	/// print and pivot settings, status, references, column info, row blocks, cells, hyperlinks,
	/// and then the optional trailing records. Each group is skipped when its source is null or
	/// empty.
	/// </summary>
	internal void WriteSharedStrings(RecordWriter5 writer)
	{
		if (workbook.lpg() != null && workbook.lpg().Count != 0)
		{
			RowWriter rowWriter = new RowWriter(sheetContext, workbook, workbook.lpg(), writer);
			rowWriter.WriteTree();
		}
		if (workbook.lmx().agpb().whn() != null && workbook.lmx().agpb().whn().Count != 0)
		{
			DataTableWriter tableWriter = new DataTableWriter();
			tableWriter.yhl(worksheet.agpb().whn());
			tableWriter.yhn(writer);
		}
		RowList rows = workbook.lmw();
		if (workbook.lmw().Count > 0)
		{
			foreach (CellCursor cursor in rows)
			{
				// Only cursors for which tif() is true produce a TextPacket.
				if (cursor.tif())
				{
					TextPacket text = new TextPacket();
					text.SetText((ushort)cursor.tik(), (byte)cursor.tim(), cursor.tij().fte(), cursor.tis(), cursor.tid());
					text.__n5feceb66ffc86f38d952786c(writer);
				}
			}
		}
		if (workbook.lld != null && workbook.lld.Count != 0)
		{
			foreach (WorkbookContext context in workbook.lld)
			{
				context.gas(writer);
			}
		}
		ViewState2 view = new ViewState2(CellPosition.FormWidget);
		view.rya(workbook);
		view.__n5feceb66ffc86f38d952786c(writer);
		// The print setup record is left out when lpr() is exactly 100.
		if (workbook.lpr() != 100)
		{
			PrintSetup printSetup = new PrintSetup(workbook.lpr());
			printSetup.__n5feceb66ffc86f38d952786c(writer);
		}
		if (workbook.lps() == SheetVisibility.Xls5)
		{
			PivotRecord pivot = new PivotRecord();
			pivot.yhq(workbook);
			pivot.__n5feceb66ffc86f38d952786c(writer);
		}
		if (workbook.lms() != null)
		{
			StatusPacket status = new StatusPacket();
			// lnl() decides whether the status record is built directly from lms() or through the
			// copying variant.
			if (workbook.lnl())
			{
				status.WriteStatusRecord(workbook.lms());
			}
			else
			{
				status.WriteStatusRecordCopy(workbook.lms());
			}
			status.__n5feceb66ffc86f38d952786c(writer);
		}
		ItemList2 points = workbook.lpe();
		if (points != null && points.Count > 0)
		{
			foreach (ChartPoint point in points)
			{
				RangeReference reference = new RangeReference();
				reference.abom(point);
				reference.__n5feceb66ffc86f38d952786c(writer);
			}
		}
		WriteColumnInfo(writer);
		if (workbook.lol() != null)
		{
			ArrayList extra = workbook.lol();
			if (extra.Count > 0)
			{
				foreach (byte[] data in extra)
				{
					writer.abps(data);
				}
			}
		}
		WriteRowBlocks(writer);
		WriteCells(writer);
		WriteHyperlinks(writer);
		// Filter states are written only when WriteExtraData accepts the list. Each property then
		// adds a record only when alfo accepts it.
		if (workbook.lpk().Count != 0)
		{
			ExtraDataRecord extraData = new ExtraDataRecord();
			if (extraData.WriteExtraData(workbook.lpk()))
			{
				extraData.__n5feceb66ffc86f38d952786c(writer);
				for (int i = 0; i < workbook.lpk().Count; i++)
				{
					PropertySet property = workbook.lpk().bbci(i);
					FilterState filter = new FilterState(workbook);
					if (filter.alfo(property))
					{
						filter.__n5feceb66ffc86f38d952786c(writer);
					}
				}
			}
		}
		if (workbook.lpc() != null)
		{
			ArrayList blocks = workbook.lpc();
			if (blocks.Count > 0)
			{
				foreach (byte[] block in blocks)
				{
					writer.abps(block);
				}
			}
		}
		if (workbook.lpy() != null)
		{
			PageSetupWriter pageSetup = new PageSetupWriter();
			pageSetup.apos(workbook.lpy());
			pageSetup.__n5feceb66ffc86f38d952786c(writer);
		}
		if (workbook.lox() != null)
		{
			foreach (byte[] data in workbook.lox())
			{
				writer.abps(data);
			}
		}
		if (workbook.loa() != null)
		{
			CellRow filterRow = workbook.loa();
			if (filterRow.Count > 0)
			{
				AutoFilterRecord autoFilter = new AutoFilterRecord();
				autoFilter.__n5feceb66ffc86f38d952786c(writer);
				// For every entry in the filter row, one range record (tagged with the entry's
				// index) is written, followed by three pane records filled by pbj, pbl and pbk in
				// that order. A new PaneRecord2 is used for each of the three.
				for (int i = 0; i < filterRow.Count; i++)
				{
					CellEntry2 entry = filterRow.tkr(i);
					MergedRange range = new MergedRange();
					range.anao(i, entry);
					range.anan(writer);
					PaneRecord2 pane = new PaneRecord2();
					pane.pbj(entry);
					pane.__n5feceb66ffc86f38d952786c(writer);
					pane = new PaneRecord2();
					pane.pbl(entry);
					pane.__n5feceb66ffc86f38d952786c(writer);
					pane = new PaneRecord2();
					pane.pbk(entry);
					pane.__n5feceb66ffc86f38d952786c(writer);
				}
			}
		}
		if (workbook.lmp() != null)
		{
			FeatureFlagsMessage featureFlags = new FeatureFlagsMessage();
			featureFlags.BuildFeatureFlags(workbook.lmp());
			featureFlags.__n5feceb66ffc86f38d952786c(writer);
		}
		if (workbook.lly != null && workbook.lly.Count > 0)
		{
			for (int i = 0; i < workbook.lly.Count; i++)
			{
				ExtensionRecord extension = new ExtensionRecord();
				extension.abov(workbook.lly.tsc(i));
				extension.__n5feceb66ffc86f38d952786c(writer);
			}
		}
		if (workbook.lpl() != null)
		{
			NamedItemCollection items = workbook.lpl();
			for (int i = 0; i < items.Count; i++)
			{
				NamedItem item = items.akde(i);
				ColorScale scale = new ColorScale();
				scale.rye(item);
				scale.__n5feceb66ffc86f38d952786c(writer);
			}
		}
		// The device report is skipped entirely when gyy() is true. Otherwise it is written unless
		// the id is 64 and the mode is not Bottom. For example, id 64 with mode Bottom is written,
		// and id 64 with any other mode is not.
		if (!workbook.lmf.gyy())
		{
			int deviceId = workbook.lpv();
			if (deviceId != 64 || workbook.lmf.gyz() == DeviceMode.Bottom)
			{
				DeviceReportMessage report = new DeviceReportMessage(deviceId, workbook.lmf);
				report.__n5feceb66ffc86f38d952786c(writer);
			}
		}
	}

	private void WritePageBreaks(RecordWriter5 writer)
	{
		ColumnInfoList columns = worksheet.agov();
		if (columns.Count <= 0)
		{
			return;
		}
		PageBreaks pageBreaks = new PageBreaks(CellPosition.FormWidget);
		pageBreaks.aboo(columns);
		pageBreaks.__n5feceb66ffc86f38d952786c(writer);
	}

	private void WriteColumnGroups(RecordWriter5 writer)
	{
		ColumnInfoCollection columns = worksheet.agow();
		if (columns.Count > 0)
		{
			ColumnGroup group = new ColumnGroup(CellPosition.FormWidget);
			group.avfi(columns);
			group.__n5feceb66ffc86f38d952786c(writer);
		}
	}

	/// <summary>
	/// Moves to offset + 16, which is the fourth four-byte field of the index record, and writes
	/// the current position there. It then moves back and writes the default column width record at
	/// that position, so the index field points at the record.
	/// </summary>
	private void WriteDefaultColumnWidth(RecordWriter5 writer, uint offset)
	{
		long position = writer.abps();
		writer.abps((long)(offset + 16u));
		writer.abps((uint)position);
		writer.abps(position);
		DefaultColWidthRecord record = new DefaultColWidthRecord((ushort)worksheet.agqj().arcd());
		record.__n5feceb66ffc86f38d952786c(writer);
	}

	private void WriteShapes(RecordWriter5 writer)
	{
		ArrayList shapes = worksheet.agqj().arch();
		// Shapes are written in the order of the arch() list.
		foreach (ShapeRecord3 shape in shapes)
		{
			shape.__n5feceb66ffc86f38d952786c(writer);
		}
	}

	private void WriteSheetView(RecordWriter5 writer)
	{
		SheetViewRecord view = new SheetViewRecord();
		// A negative agot() leaves the view record with its default contents.
		if (worksheet.agot() >= 0.0)
		{
			view.yhy(worksheet.agqc(), (ushort)worksheet.agot());
		}
		view.__n5feceb66ffc86f38d952786c(writer);
	}

	/// <summary>
	/// Writes the index record header: code, then a length of 16 plus 4 per slot, then four zero
	/// ints and one zero int per slot. The slots therefore start at start + 20, which is where
	/// WriteIndexTable writes them.
	/// </summary>
	private void WriteIndexRecord(RecordWriter5 writer, int count)
	{
		writer.abps((short)523);
		writer.abps((short)(16 + 4 * count));
		writer.abps(0);
		writer.abps(0);
		writer.abps(0);
		writer.abps(0);
		for (int i = 0; i < count; i++)
		{
			writer.abps(0);
		}
	}

	/// <summary>
	/// Saves the current end position, moves back to fill in the reserved fields, then moves to end
	/// again so later records follow the saveData output.
	/// </summary>
	private void WriteIndexTable(SaveData data, RecordWriter5 writer, long start, int position)
	{
		int end = (int)writer.abps();
		writer.abps((long)(position - 14));
		writer.abps(data.hod);
		writer.abps(data.hoe);
		writer.abps((short)saveData.hof);
		writer.abps((short)saveData.hog);
		// start + 8 is the third zero int of the index record header.
		writer.abps(start + 8L);
		writer.abps(data.hod);
		writer.abps(data.hoe);
		writer.abps(start + 20L);
		int count = data.hoh.axre();
		for (int i = 0; i < count; i++)
		{
			// Entries from hoh are relative to the saveData output. Adding position makes them
			// stream positions. For example, entry 40 with position 1000 is written as 1040.
			writer.abps(data.hoh.axrg(i) + position);
		}
		writer.abps((long)end);
	}

	private void WriteColumnInfo(RecordWriter5 writer)
	{
		// The chain gets one byte per column, cast from xuk(), so values above 255 lose their high
		// bits. It is written even when there are no columns.
		CalcChain chain = new CalcChain();
		CellList3 columns = worksheet.agqj();
		for (int i = 0; i < columns.Count; i++)
		{
			ColumnInfo3 column = columns.arcg(i);
			chain.hol((byte)column.xuk());
		}
		chain.__n5feceb66ffc86f38d952786c(writer);
		if (worksheet.agph())
		{
			ColumnWidthRecord widthRecord = new ColumnWidthRecord(worksheet.agqj().arcd(), sheetContext.tbz());
			widthRecord.__n5feceb66ffc86f38d952786c(writer);
		}
	}

	/// <summary>
	/// Rows are written in blocks of at most 1024. With 2500 rows, the blocks cover 0–1024,
	/// 1024–2048 and 2048–2500. A count of exactly 1024 or fewer takes the single-block path.
	/// </summary>
	private void WriteRowBlocks(RecordWriter5 writer)
	{
		if (worksheet.agpi().Count <= 0)
		{
			return;
		}
		if (worksheet.agpi().Count > 1024)
		{
			int start = 0;
			int end = 1024;
			while (start < worksheet.agpi().Count)
			{
				RowBlock2 block = new RowBlock2(worksheet.agpi(), start, end);
				block.__n5feceb66ffc86f38d952786c(writer);
				start = end;
				if (end + 1024 >= worksheet.agpi().Count)
				{
					end = worksheet.agpi().Count;
				}
				else
				{
					end += 1024;
				}
			}
			return;
		}
		RowBlock2 single = new RowBlock2(worksheet.agpi());
		single.__n5feceb66ffc86f38d952786c(writer);
	}

	private void WriteCells(RecordWriter5 writer)
	{
		if (workbook.lmk == null)
		{
			return;
		}
		RowCollection2 rows = workbook.lmk;
		int rowCount = rows.Count;
		if (rowCount < 1)
		{
			return;
		}
		// First pass: any row with more than 1026 cells keeps its first 1026 cells, and the rest
		// are moved into new rows appended to the collection. rowCount was read before appending,
		// so the new rows are not split again in this pass.
		int maxCells = 1026;
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			CellRangeContext row = rows.apgf(rowIndex);
			int cellCount = row.bbcz();
			if (cellCount <= maxCells)
			{
				continue;
			}
			int start = maxCells;
			while (start < cellCount)
			{
				int length = cellCount - start;
				if (length > maxCells)
				{
					length = maxCells;
				}
				// Each part is filled from the row and then trimmed to the window [start, start +
				// length). With 2500 cells, the parts hold cells 1026–2051 and 2052–2499.
				CellRangeContext part = new CellRangeContext(rows);
				part.bbct(row, (CellFormat9)null);
				if (start + length < cellCount)
				{
					part.bbco.RemoveRange(start + length, cellCount - (start + length));
				}
				part.bbco.RemoveRange(0, start);
				rows.AppendRow(part);
				start += length;
			}
			row.bbco.RemoveRange(maxCells, cellCount - maxCells);
		}
		// The count is read again so that the appended parts are written too.
		rowCount = rows.Count;
		ArrayList formulas = new ArrayList();
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			CellRangeContext row = rows.apgf(rowIndex);
			int formulaCount = 0;
			// firstPart is the index in formulas where this row's parts begin. The parts are added
			// per row so they can be read back or removed as a group.
			int firstPart = formulas.Count;
			int cellCount = row.bbcy();
			for (int i = 0; i < cellCount; i++)
			{
				// formulaCount passed in is the number of apfz parts that come before this cell in
				// the row.
				FormulaPart part = new FormulaPart(rowIndex, row.bbcs(i), formulaCount);
				formulas.Add(part);
				if (part.apfz())
				{
					formulaCount++;
				}
			}
			if (formulaCount >= 1)
			{
				CellBlockRecord block = new CellBlockRecord();
				block.WriteCellBlocks(row, formulaCount, rowIndex);
				block.__n5feceb66ffc86f38d952786c(writer);
				// The row's parts are removed from the list only if every part is apfz and none is
				// apga. Otherwise they stay for the final loop.
				bool removable = true;
				for (int i = 0; i < cellCount; i++)
				{
					FormulaPart part = (FormulaPart)formulas[firstPart + i];
					if (!part.apfz())
					{
						removable = false;
						continue;
					}
					FormulaRecord record = new FormulaRecord();
					record.Serialize(part);
					record.__n5feceb66ffc86f38d952786c(writer);
					if (removable && part.apga())
					{
						removable = false;
					}
				}
				if (removable)
				{
					for (int i = formulas.Count - 1; i >= firstPart; i--)
					{
						formulas.RemoveAt(i);
					}
				}
			}
			else
			{
				// Rows with no apfz part are written through DrawingRecord3, and their parts are
				// dropped at once.
				DrawingRecord3 drawing = new DrawingRecord3();
				drawing.anaq(row, row.bbcy(), rowIndex);
				drawing.__n5feceb66ffc86f38d952786c(writer);
				for (int i = 0; i < cellCount; i++)
				{
					BinaryRecordWriter recordWriter = new BinaryRecordWriter();
					recordWriter.WriteRecord((FormulaPart)formulas[firstPart + i]);
					recordWriter.__n5feceb66ffc86f38d952786c(writer);
				}
				for (int i = formulas.Count - 1; i >= firstPart; i--)
				{
					formulas.RemoveAt(i);
				}
			}
		}
		// The parts left over come from rows with a non-apfz or apga part. apfz parts add a link
		// list built from the part. The others add one built from apfx, followed by their own
		// record.
		foreach (FormulaPart part in formulas)
		{
			HyperlinkList links = new HyperlinkList();
			if (part.apfz())
			{
				links.alfs(part);
				links.__n5feceb66ffc86f38d952786c(writer);
			}
			else
			{
				links.alfs(part.apfx);
				links.__n5feceb66ffc86f38d952786c(writer);
				BinaryRecordWriter recordWriter = new BinaryRecordWriter();
				recordWriter.WriteRecord(part);
				recordWriter.__n5feceb66ffc86f38d952786c(writer);
			}
		}
	}

	private void WriteHyperlinks(RecordWriter5 writer)
	{
		if (worksheet.agpc().Count <= 0)
		{
			return;
		}
		// Records are packed into 10000-byte buffers, each as a two-byte tag, a two-byte length
		// from fxk(), and then that many bytes. A buffer is written out and replaced when the next
		// record would reach its end.
		byte[] buffer = new byte[10000];
		int offset = 0;
		for (int i = 0; i < worksheet.agpc().Count; i++)
		{
			FormulaCell cell = worksheet.agpc().attd(i);
			// Cells with null or empty Content are skipped, along with any tag they have.
			if (cell.Content() == null || cell.Content() == "")
			{
				continue;
			}
			HyperlinkRecord2 link = new HyperlinkRecord2(cell.Location(), cell.Caption(), cell.Content(), cell);
			if (offset < buffer.Length)
			{
				if (offset + 4 + link.fxn().Length >= buffer.Length)
				{
					writer.abps(buffer, offset);
					buffer = new byte[10000];
					offset = 0;
				}
				buffer[offset] = 184;
				buffer[offset + 1] = 1;
				Array.Copy(BitConverter.GetBytes(link.fxk()), 0, buffer, offset + 2, 2);
				Array.Copy(link.fxn(), 0, buffer, offset + 4, link.fxk());
				offset += 4 + link.fxk();
			}
			if (cell.Tag() == null || cell.Tag() == "")
			{
				continue;
			}
			NamedRecordPacket tip = new NamedRecordPacket();
			tip.SetName(cell.Location(), cell.Tag());
			if (offset + 4 + tip.fxn().Length >= buffer.Length)
			{
				writer.abps(buffer, offset);
				buffer = new byte[10000];
				offset = 0;
			}
			// Only the second tag byte is set here. The first byte stays zero because the buffer
			// is new and nothing past offset has been written yet.
			buffer[offset + 1] = 8;
			Array.Copy(BitConverter.GetBytes(tip.fxk()), 0, buffer, offset + 2, 2);
			Array.Copy(tip.fxn(), 0, buffer, offset + 4, tip.fxk());
			offset += 4 + tip.fxk();
		}
		// Whatever remains in the last partly filled buffer is written out.
		if (offset != 0)
		{
			writer.abps(buffer, offset);
		}
	}

	private void WriteAutoFilter(RecordWriter5 writer)
	{
		// Nothing is written unless loq() is at least 1. Otherwise the optional 155 record and the
		// count record come first.
		if (workbook.loq() < 1)
		{
			return;
		}
		if (workbook.lmt().agrh())
		{
			writer.abps(155);
		}
		writer.abpr(157);
		writer.abpr(2);
		writer.abps((ushort)workbook.loq());
		if (workbook.lmt().agrl() != null && workbook.lmt().agrl().Count > 0)
		{
			// When agqx is set, agrj() runs before agrl() is read, so the formats written reflect
			// that call.
			if (workbook.lmt().agqx)
			{
				workbook.lmt().agrj();
			}
			TableIndex table = workbook.lmt().agrl();
			for (int i = 0; i < table.Count; i++)
			{
				CellFormat13 format = table.arhn(i);
				if (format != null)
				{
					RecordWriter4 recordWriter = new RecordWriter4();
					recordWriter.__n5feceb66ffc86f38d952786c(format);
					recordWriter.__n5feceb66ffc86f38d952786c(writer);
				}
			}
		}
		CellLayout3 layout = workbook.lmt().agqu;
		// A null layout or a layout with no slots ends the method after the format records.
		if (layout == null || layout.SlotList().Count <= 0)
		{
			return;
		}
		CellRange4 bounds = layout.Bounds();
		ExtensionBlock block = new ExtensionBlock();
		block.ryc(layout, bounds);
		block.__n5feceb66ffc86f38d952786c(writer);
		foreach (Slot slot in layout.SlotList())
		{
			StyleRecord5 style = new StyleRecord5();
			CellRange4 range = default(CellRange4);
			// A locked layout gives each slot a single column, FirstColumn and aedg, taken from
			// its PrimaryIndex, across the bounds' rows. Otherwise each slot gets a single row,
			// FirstRow and aedi, across the bounds' columns.
			if (layout.IsLocked())
			{
				range.FirstColumn = slot.PrimaryIndex();
				range.aedg = slot.PrimaryIndex();
				range.FirstRow = bounds.FirstRow;
				range.aedi = bounds.aedi;
			}
			else
			{
				range.FirstColumn = bounds.FirstColumn;
				range.aedg = bounds.aedg;
				range.FirstRow = slot.PrimaryIndex();
				range.aedi = slot.PrimaryIndex();
			}
			style.apod(slot, range);
			style.__n5feceb66ffc86f38d952786c(writer);
		}
	}
}
