/*
 * Writes one worksheet's records to a RecordWriter in a fixed sequence. It starts with a Class1703
 * record, a zero-filled index and the sheet settings from WriteTypeTables, followed by fourteen
 * zero values and the layout's own data. Then come drawing, note, view, merge, conditional-format,
 * validation, list and other member records, and finally Class1741. The index is left blank at
 * first and filled in later by PatchIndex and WriteColumnIndex. Each of these saves the position
 * (method_12), moves back with method_13 to overwrite reserved slots, then returns so later writes
 * append. The constructor caches the owner's sheet and workbook objects for all the write methods.
 */
using System;
using System.Collections;

internal class ModuleWriter
{
	private Worksheet4 worksheet;

	private Worksheet3 sheet;

	private Workbook2 workbook;

	private Workbook3 workbookData;

	private Class2467 layout;

	internal ModuleWriter(Worksheet4 owner, Class2467 moduleLayout)
	{
		worksheet = owner;
		sheet = worksheet.method_10();
		workbook = owner.method_8();
		workbookData = workbook.Sheets();
		layout = moduleLayout;
	}

	internal void WriteModule(RecordWriter writer)
	{
		new Class1703(worksheet.method_17(), workbookData.method_31()).vmethod_0(writer);
		// indexStart is the start of the placeholder; values are later written into it at +8, +12,
		// +16 and from +20 onward.
		long indexStart = writer.method_12();
		WriteIndexPlaceholder(writer, layout.class916_0.method_1());
		WriteTypeTables(writer, indexStart);
		// PatchIndex later writes int_0 to int_3 back into this zero block, starting 14 before
		// dataStart.
		writer.method_10(512);
		writer.method_10(14);
		for (int i = 0; i < 14; i++)
		{
			writer.method_4(0);
		}
		// dataStart is taken after the zero block and before the layout data. PatchIndex adds it
		// to the layout's stored offsets to get stream positions.
		int dataStart = (int)writer.method_12();
		layout.method_0(writer);
		// PatchIndex runs after layout.method_0 and returns to the position it found, so the
		// member tables append after the layout data.
		PatchIndex(layout, writer, indexStart, dataStart);
		WriteMemberTables(writer);
		if (workbook.SaveOptions().method_6())
		{
			sheet.ResetCalculation();
		}
		new Class1741().vmethod_0(writer);
	}

	internal void WriteTypeTables(RecordWriter writer, long startPosition)
	{
		// Each single-value block is three writes: a code, a size, then the value. The size is 2
		// before method_10 and method_8 values and 8 before method_11 values.
		writer.method_10(13);
		writer.method_10(2);
		// Mode const_1 writes 2 through method_8, const_2 writes 0, and every other mode writes 1.
		switch (worksheet.method_8().Options().method_21())
		{
		default:
			writer.method_10(1);
			break;
		case CalculationMode.const_1:
			writer.method_8(2);
			break;
		case CalculationMode.const_2:
			writer.method_10(0);
			break;
		}
		writer.method_10(12);
		writer.method_10(2);
		writer.method_8((ushort)worksheet.method_8().Options().method_17());
		writer.method_10(15);
		writer.method_10(2);
		// Inverted: method_27 true writes 0, false writes 1.
		writer.method_10(worksheet.method_8().Options().method_27() ? 0 : 1);
		writer.method_10(17);
		writer.method_10(2);
		if (worksheet.method_8().Options().method_15())
		{
			writer.method_10(1);
		}
		else
		{
			writer.method_10(0);
		}
		writer.method_10(16);
		writer.method_10(8);
		writer.method_11(worksheet.method_8().Options().method_19());
		writer.method_10(95);
		writer.method_10(2);
		if (worksheet.method_8().Options().method_29())
		{
			writer.method_10(1);
		}
		else
		{
			writer.method_10(0);
		}
		Worksheet3 sheetData = worksheet.method_10();
		PageSetup2 pageSetup = sheetData.GetComments();
		writer.method_10(42);
		writer.method_10(2);
		if (pageSetup.GetPrintComments())
		{
			writer.method_10(1);
		}
		else
		{
			writer.method_10(0);
		}
		writer.method_10(43);
		writer.method_10(2);
		if (pageSetup.GetPrintNotes())
		{
			writer.method_10(1);
		}
		else
		{
			writer.method_10(0);
		}
		writer.method_10(130);
		writer.method_10(2);
		writer.method_10(1);
		// Written only when a row or column outline level is set. Each half is filled only when
		// the other axis has an item with a nonzero level; otherwise Class1757 keeps its defaults.
		// Example: OutlineLevelRow 2 with some column at level 1 gives 17 + 2 * 12 = 41 and 3.
		if (sheetData.OutlineLevelRow() > 0 || sheetData.OutlineLevelColumn() > 0)
		{
			bool hasRowLevel = false;
			bool hasColumnLevel = false;
			foreach (Row2 row in sheetData.Rows())
			{
				if (row.method_46() > 0)
				{
					hasRowLevel = true;
					break;
				}
			}
			foreach (ColumnInfo column in sheetData.ColumnCollection())
			{
				if (column.method_6() > 0)
				{
					hasColumnLevel = true;
					break;
				}
			}
			Class1757 gutsRecord = new Class1757();
			if (sheetData.OutlineLevelRow() > 0 && hasColumnLevel)
			{
				gutsRecord.method_10((ushort)(17 + sheetData.OutlineLevelRow() * 12));
				gutsRecord.method_11((byte)(sheetData.OutlineLevelRow() + 1));
			}
			if (sheetData.OutlineLevelColumn() > 0 && hasRowLevel)
			{
				gutsRecord.method_12((ushort)(17 + sheetData.OutlineLevelColumn() * 12));
				gutsRecord.method_13((byte)(sheetData.OutlineLevelColumn() + 1));
			}
			gutsRecord.vmethod_0(writer);
		}
		WriteDefaultRowHeight(writer);
		writer.method_7(131201);
		// The bytes follow BitConverter's machine order. Bit 0 of array[1] is cleared when
		// GetPrintAllPages is true and set otherwise, and bits 0x40 and 0x80 of array[0] follow
		// bool_0 and bool_1. Little-endian example: 0x04C1 with all pages, bool_0 false and bool_1
		// true gives C1 & BF | 80 = 81, so 0x0481.
		byte[] array = BitConverter.GetBytes(worksheet.short_0);
		if (pageSetup.GetPrintAllPages())
		{
			array[1] = (byte)(array[1] & 0xFEu);
		}
		else
		{
			array[1] = (byte)(array[1] | 1u);
		}
		if (worksheet.method_133().bool_0)
		{
			array[0] = (byte)(array[0] | 0x40u);
		}
		else
		{
			array[0] = (byte)(array[0] & 0xBFu);
		}
		if (worksheet.method_133().bool_1)
		{
			array[0] = (byte)(array[0] | 0x80u);
		}
		else
		{
			array[0] = (byte)(array[0] & 0x7Fu);
		}
		writer.method_3(array);
		WriteEntrySet(writer);
		WriteEntryCollection(writer);
		Class1759 headerRecord = new Class1759(true);
		headerRecord.method_10(pageSetup.HeaderSections);
		headerRecord.vmethod_0(writer);
		Class1759 footerRecord = new Class1759(false);
		footerRecord.method_10(pageSetup.FooterSections);
		footerRecord.vmethod_0(writer);
		writer.method_10(131);
		writer.method_10(2);
		if (pageSetup.GetPrintGridlines())
		{
			writer.method_10(1);
		}
		else
		{
			writer.method_10(0);
		}
		writer.method_10(132);
		writer.method_10(2);
		if (pageSetup.GetDraftQuality())
		{
			writer.method_10(1);
		}
		else
		{
			writer.method_10(0);
		}
		// A negative margin skips its block; the value written is the matching inches getter, not
		// the one tested.
		if (pageSetup.GetTopMargin() >= 0.0)
		{
			writer.method_10(38);
			writer.method_10(8);
			writer.method_11(pageSetup.GetTopMarginInches());
		}
		if (pageSetup.GetBottomMargin() >= 0.0)
		{
			writer.method_10(39);
			writer.method_10(8);
			writer.method_11(pageSetup.GetBottomMarginInches());
		}
		if (pageSetup.GetHeaderMargin() >= 0.0)
		{
			writer.method_10(40);
			writer.method_10(8);
			writer.method_11(pageSetup.GetHeaderMarginInches());
		}
		if (pageSetup.GetFooterMargin() >= 0.0)
		{
			writer.method_10(41);
			writer.method_10(8);
			writer.method_11(pageSetup.GetFooterMarginInches());
		}
		if (pageSetup.GetPrinterSettings() != null)
		{
			Class1787 printerRecord = new Class1787();
			printerRecord.method_10(pageSetup.GetPrinterSettings());
			printerRecord.vmethod_0(writer);
		}
		Class1824 setupRecord = new Class1824();
		setupRecord.method_8(pageSetup.SaveSettings());
		setupRecord.vmethod_0(writer);
		Class1758 marginRecord = new Class1758();
		marginRecord.method_10(pageSetup);
		marginRecord.vmethod_0(writer);
		// A list of byte arrays is written as-is, a single byte array is wrapped in Class1698, and
		// any other type writes nothing.
		object obj = worksheet.method_164();
		if (obj != null)
		{
			if (obj is ArrayList)
			{
				foreach (byte[] rawRecord in (ArrayList)obj)
				{
					writer.method_3(rawRecord);
				}
			}
			else if (obj is byte[])
			{
				Class1698 pictureRecord = new Class1698();
				pictureRecord.method_10((byte[])obj);
				pictureRecord.vmethod_0(writer);
			}
		}
		if (worksheet.method_171() != null && worksheet.method_170().Count > 0)
		{
			for (int i = 0; i < worksheet.method_170().Count; i++)
			{
				Class1701 featureRecord = new Class1701(worksheet.method_170().method_1(i));
				featureRecord.method_10(writer);
			}
		}
		// Each flag block here is written only when its getter is false. method_62 is written only
		// when nonzero, cast to 16 bits.
		if (worksheet.method_128())
		{
			if (true != worksheet.method_0().method_48())
			{
				writer.method_10(18);
				writer.method_10(2);
				writer.method_10(1);
			}
			if (true != worksheet.method_0().method_56())
			{
				writer.method_10(221);
				writer.method_10(2);
				writer.method_10(1);
			}
			if (true != worksheet.method_0().method_52())
			{
				writer.method_10(99);
				writer.method_10(2);
				writer.method_10(1);
			}
			if (worksheet.method_0().method_62() != 0)
			{
				writer.method_10(19);
				writer.method_10(2);
				writer.method_3(BitConverter.GetBytes((short)worksheet.method_0().method_62()));
			}
		}
		// Only this call fills the index slot at startPosition + 16. When IsCustomHeight is true
		// the slot stays zero and WriteColumnFlags writes Class1833 instead.
		if (!sheetData.IsCustomHeight())
		{
			WriteColumnIndex(writer, (uint)startPosition);
		}
		WriteColumnInfos(writer);
		WriteAutoFilter(writer);
		if (worksheet.method_115() != null)
		{
			worksheet.method_115().vmethod_0(writer);
		}
	}

	internal void WriteMemberTables(RecordWriter writer)
	{
		if (worksheet.method_120() != null && worksheet.method_120().Count != 0)
		{
			Class2464 drawingWriter = new Class2464(workbookData, worksheet, worksheet.method_120(), writer);
			drawingWriter.method_0();
		}
		if (worksheet.method_10().GetComments().PeekDrawingObjects() != null && worksheet.method_10().GetComments().PeekDrawingObjects().Count != 0)
		{
			Class1807 drawingRecord = new Class1807();
			drawingRecord.method_12(sheet.GetComments().PeekDrawingObjects());
			drawingRecord.method_13(writer);
		}
		WorksheetCellList cells = worksheet.method_9();
		if (worksheet.method_9().Count > 0)
		{
			foreach (WorksheetCell cell in cells)
			{
				// Only cells with get_IsRange true produce a note record; the casts keep the low
				// 16 bits of the row and the low 8 bits of the column.
				if (cell.get_IsRange())
				{
					TextMessagePacket noteRecord = new TextMessagePacket();
					noteRecord.BuildTextPacket((ushort)cell.get_Row(), (byte)cell.get_Column(), cell.get_Comment().method_58(), cell.get_Visible(), cell.get_Label());
					noteRecord.vmethod_0(writer);
				}
			}
		}
		if (worksheet.class1629_0 != null && worksheet.class1629_0.Count != 0)
		{
			foreach (NameRecord name in worksheet.class1629_0)
			{
				name.method_198(writer);
			}
		}
		TradeRecord tradeRecord = new TradeRecord(AccessMode2.const_1);
		tradeRecord.FillFromTrade(worksheet);
		tradeRecord.vmethod_0(writer);
		// No Class1815 is written when method_140 is 100.
		if (worksheet.method_140() != 100)
		{
			new Class1815(worksheet.method_140()).vmethod_0(writer);
		}
		if (worksheet.method_142() == SheetViewMode.const_2)
		{
			Class1788 viewRecord = new Class1788();
			viewRecord.method_10(worksheet);
			viewRecord.vmethod_0(writer);
		}
		if (worksheet.method_5() != null)
		{
			Class1784 paneRecord = new Class1784();
			if (worksheet.method_31())
			{
				paneRecord.method_10(worksheet.method_5());
			}
			else
			{
				paneRecord.method_11(worksheet.method_5());
			}
			paneRecord.vmethod_0(writer);
		}
		ColumnInfoCollection columnInfos = worksheet.method_117();
		if (columnInfos != null && columnInfos.Count > 0)
		{
			foreach (ColumnInfo2 columnInfo in columnInfos)
			{
				Class1816 columnRecord = new Class1816();
				columnRecord.method_10(columnInfo);
				columnRecord.vmethod_0(writer);
			}
		}
		WriteColumnFlags(writer);
		if (worksheet.method_68() != null)
		{
			ArrayList arrayList = worksheet.method_68();
			if (arrayList.Count > 0)
			{
				foreach (byte[] rawRecord in arrayList)
				{
					writer.method_3(rawRecord);
				}
			}
		}
		WriteMerges(writer);
		WriteConditionalRanges(writer);
		WriteConditionalFormats(writer);
		// Nothing is written unless Class1737.method_10 accepts the collection. After that, each
		// item whose method_12 returns false is skipped without stopping the loop.
		if (worksheet.method_129().Count != 0)
		{
			Class1737 validationHeader = new Class1737();
			if (validationHeader.method_10(worksheet.method_129()))
			{
				validationHeader.vmethod_0(writer);
				for (int i = 0; i < worksheet.method_129().Count; i++)
				{
					CellRecord2 validation = worksheet.method_129().method_4(i);
					Class1738 validationRecord = new Class1738(worksheet);
					if (validationRecord.method_12(validation))
					{
						validationRecord.vmethod_0(writer);
					}
				}
			}
		}
		if (worksheet.method_113() != null)
		{
			ArrayList arrayList2 = worksheet.method_113();
			if (arrayList2.Count > 0)
			{
				foreach (byte[] rawRecord in arrayList2)
				{
					writer.method_3(rawRecord);
				}
			}
		}
		if (worksheet.method_160() != null)
		{
			Class1717 codeNameRecord = new Class1717();
			codeNameRecord.method_10(worksheet.method_160());
			codeNameRecord.vmethod_0(writer);
		}
		if (worksheet.method_168() != null)
		{
			foreach (byte[] rawRecord in worksheet.method_168())
			{
				writer.method_3(rawRecord);
			}
		}
		if (worksheet.method_51() != null)
		{
			ElementList lists = worksheet.method_51();
			if (lists.Count > 0)
			{
				// One Class1810 precedes all lists. Each list then writes a Class1811 and three
				// Class1769 parts filled by method_11, method_13 and method_12, in that order.
				new Class1810().vmethod_0(writer);
				for (int i = 0; i < lists.Count; i++)
				{
					ListObject2 listObject = lists.method_3(i);
					Class1811 listRecord = new Class1811();
					listRecord.method_12(i, listObject);
					listRecord.method_16(writer);
					Class1769 firstPart = new Class1769();
					firstPart.method_11(listObject);
					firstPart.vmethod_0(writer);
					Class1769 secondPart = new Class1769();
					secondPart.method_13(listObject);
					secondPart.vmethod_0(writer);
					Class1769 thirdPart = new Class1769();
					thirdPart.method_12(listObject);
					thirdPart.vmethod_0(writer);
				}
			}
		}
		if (worksheet.method_2() != null)
		{
			Class1808 tabRecord = new Class1808();
			tabRecord.method_10(worksheet.method_2());
			tabRecord.vmethod_0(writer);
		}
		if (worksheet.class1545_0 != null && worksheet.class1545_0.Count > 0)
		{
			for (int i = 0; i < worksheet.class1545_0.Count; i++)
			{
				Class1747 entryRecord = new Class1747();
				entryRecord.method_10(worksheet.class1545_0.method_0(i));
				entryRecord.vmethod_0(writer);
			}
		}
		if (worksheet.method_130() != null)
		{
			Class1561 items = worksheet.method_130();
			for (int j = 0; j < items.Count; j++)
			{
				Class1560 item = items.method_0(j);
				Class1809 itemRecord = new Class1809();
				itemRecord.method_10(item);
				itemRecord.vmethod_0(writer);
			}
		}
		// ObjectRecord is skipped when method_2 is true, and also when objectId is 64 unless
		// method_4 is ThicknessLevel.Code4.
		if (!worksheet.class2360_0.method_2())
		{
			int objectId = worksheet.method_153();
			if (objectId != 64 || worksheet.class2360_0.method_4() == ThicknessLevel.Code4)
			{
				new ObjectRecord(objectId, worksheet.class2360_0).vmethod_0(writer);
			}
		}
	}

	/// <summary>
	/// An empty set writes no record; WriteEntryCollection below follows the same pattern for
	/// method_5.
	/// </summary>
	private void WriteEntrySet(RecordWriter writer)
	{
		EntrySet entries = sheet.method_4();
		if (entries.Count > 0)
		{
			Class1761 record = new Class1761(AccessMode2.const_1);
			record.WriteSortedEntries(entries);
			record.vmethod_0(writer);
		}
	}

	private void WriteEntryCollection(RecordWriter writer)
	{
		EntryCollection2 entries = sheet.method_5();
		if (entries.Count > 0)
		{
			EntryBlock record = new EntryBlock(AccessMode2.const_1);
			record.WriteEntries(entries);
			record.vmethod_0(writer);
		}
	}

	/// <summary>
	/// Writes the current position into the slot 16 past indexOffset, then returns and writes
	/// Class1733 there, so the slot points at that record. Example: a record starting at 9000
	/// stores 9000.
	/// </summary>
	private void WriteColumnIndex(RecordWriter writer, uint indexOffset)
	{
		long position = writer.method_12();
		writer.method_13(indexOffset + 16);
		writer.method_6((uint)position);
		writer.method_13(position);
		new Class1733((ushort)sheet.ColumnCollection().method_1()).vmethod_0(writer);
	}

	private void WriteColumnInfos(RecordWriter writer)
	{
		foreach (Class1718 record in sheet.ColumnCollection().method_19())
		{
			record.vmethod_0(writer);
		}
	}

	/// <summary>
	/// The record is always written, but method_10 is called only for heights of 0 or more. The
	/// ushort cast drops the fraction, so 255.6 becomes 255.
	/// </summary>
	private void WriteDefaultRowHeight(RecordWriter writer)
	{
		Class1734 record = new Class1734();
		if (sheet.GetDefaultRowHeightTwips() >= 0.0)
		{
			record.method_10(sheet.OutlineFlags(), (ushort)sheet.GetDefaultRowHeightTwips());
		}
		record.vmethod_0(writer);
	}

	/// <summary>
	/// Reserves the index: two header values, then four zero values and count more. The stated size
	/// is 16 + 4 * count, for example 28 for count 3. The +20 slots later receive the layout
	/// offsets.
	/// </summary>
	private void WriteIndexPlaceholder(RecordWriter writer, int count)
	{
		writer.method_9(523);
		writer.method_9((short)(16 + 4 * count));
		writer.method_7(0);
		writer.method_7(0);
		writer.method_7(0);
		writer.method_7(0);
		for (int i = 0; i < count; i++)
		{
			writer.method_7(0);
		}
	}

	/// <summary>
	/// Writes int_0 to int_3 into the zero block 14 before dataStart and int_0 and int_1 again at
	/// indexStart + 8. It then fills each slot from indexStart + 20 with its stored offset plus
	/// dataStart (offset 120 with dataStart 5000 gives 5120) and restores the position.
	/// </summary>
	private void PatchIndex(Class2467 moduleLayout, RecordWriter writer, long indexStart, int dataStart)
	{
		int position = (int)writer.method_12();
		writer.method_13(dataStart - 14);
		writer.method_7(moduleLayout.int_0);
		writer.method_7(moduleLayout.int_1);
		writer.method_9((short)layout.int_2);
		writer.method_9((short)layout.int_3);
		writer.method_13(indexStart + 8);
		writer.method_7(moduleLayout.int_0);
		writer.method_7(moduleLayout.int_1);
		writer.method_13(indexStart + 20);
		int count = moduleLayout.class916_0.method_1();
		for (int i = 0; i < count; i++)
		{
			writer.method_7(moduleLayout.class916_0.method_4(i) + dataStart);
		}
		writer.method_13(position);
	}

	/// <summary>
	/// All columns share one Class1755 record, one byte each, written even with no columns;
	/// Class1833 follows only when IsCustomHeight is true.
	/// </summary>
	private void WriteColumnFlags(RecordWriter writer)
	{
		Class1755 record = new Class1755();
		ColumnCollection columns = sheet.ColumnCollection();
		for (int i = 0; i < columns.Count; i++)
		{
			ColumnInfo column = columns.method_8(i);
			record.method_10((byte)column.method_0());
		}
		record.vmethod_0(writer);
		if (sheet.IsCustomHeight())
		{
			new Class1833(sheet.ColumnCollection().method_1(), workbookData.method_137()).vmethod_0(writer);
		}
	}

	private void WriteMerges(RecordWriter writer)
	{
		if (sheet.MergeCollection().Count <= 0)
		{
			return;
		}
		// Larger sets are split into windows of 1024: 2500 merges give 0–1024, 1024–2048 and
		// 2048–2500.
		if (sheet.MergeCollection().Count <= 1024)
		{
			new Class1771(sheet.MergeCollection()).vmethod_0(writer);
			return;
		}
		int i = 0;
		int end = 1024;
		while (i < sheet.MergeCollection().Count)
		{
			new Class1771(sheet.MergeCollection(), i, end).vmethod_0(writer);
			i = end;
			end = ((end + 1024 >= sheet.MergeCollection().Count) ? sheet.MergeCollection().Count : (end + 1024));
		}
	}

	private void WriteConditionalRanges(RecordWriter writer)
	{
		if (worksheet.class1989_0 == null)
		{
			return;
		}
		SegmentList segments = worksheet.class1989_0;
		int count = segments.Count;
		if (count < 1)
		{
			return;
		}
		// Any band with more than 1026 ranges is cut into copies of at most 1026 ranges, appended
		// to the worksheet's own list, while the original keeps its first 1026, so the split
		// outlasts this write. Example: 2500 ranges leave 1026 and add bands of 1026 and 448.
		// Appended bands lie past the captured count and are not rechecked.
		int maxRanges = 1026;
		for (int i = 0; i < count; i++)
		{
			Band band = segments.method_4(i);
			int rangeCount = band.method_20();
			if (rangeCount <= maxRanges)
			{
				continue;
			}
			int start = maxRanges;
			while (start < rangeCount)
			{
				int length = rangeCount - start;
				if (length > maxRanges)
				{
					length = maxRanges;
				}
				Band part = new Band(segments);
				part.method_11(band, null);
				if (start + length < rangeCount)
				{
					part.arrayList_1.RemoveRange(start + length, rangeCount - (start + length));
				}
				part.arrayList_1.RemoveRange(0, start);
				segments.AddBand(part);
				start += length;
			}
			band.arrayList_1.RemoveRange(maxRanges, rangeCount - maxRanges);
		}
		count = segments.Count;
		// Each band's items become Class1995 entries numbered by how many linked entries (method_0
		// true) came before them. Entries still here after the band loop are written at the end.
		ArrayList arrayList = new ArrayList();
		for (int j = 0; j < count; j++)
		{
			Band band = segments.method_4(j);
			int linkedCount = 0;
			int firstIndex = arrayList.Count;
			int itemCount = band.method_19();
			for (int k = 0; k < itemCount; k++)
			{
				Class1995 entry = new Class1995(j, band.method_21(k), linkedCount);
				arrayList.Add(entry);
				if (entry.method_0())
				{
					linkedCount++;
				}
			}
			// A band with no linked entries is written in full here. Its entries are then removed
			// from the end back to firstIndex, so indexes do not shift.
			if (linkedCount < 1)
			{
				Class1720 headerRecord = new Class1720();
				headerRecord.method_10(band, band.method_19(), j);
				headerRecord.vmethod_0(writer);
				for (int l = 0; l < itemCount; l++)
				{
					ObjectHelpers objectRecord = new ObjectHelpers();
					objectRecord.method_10((Class1995)arrayList[firstIndex + l]);
					objectRecord.vmethod_0(writer);
				}
				for (int j2 = arrayList.Count - 1; j2 >= firstIndex; j2--)
				{
					arrayList.RemoveAt(j2);
				}
				continue;
			}
			ConditionalFormatRangesRecord rangesRecord = new ConditionalFormatRangesRecord();
			rangesRecord.WriteRanges(band, linkedCount, j);
			rangesRecord.vmethod_0(writer);
			// The band's entries leave the deferred list only if every entry is linked and none
			// has method_1 true; otherwise all of them stay.
			bool flag = true;
			for (int l = 0; l < itemCount; l++)
			{
				Class1995 entry = (Class1995)arrayList[firstIndex + l];
				if (entry.method_0())
				{
					Class1711 linkRecord = new Class1711();
					linkRecord.method_10(entry);
					linkRecord.vmethod_0(writer);
					if (flag && entry.method_1())
					{
						flag = false;
					}
				}
				else
				{
					flag = false;
				}
			}
			if (flag)
			{
				for (int j3 = arrayList.Count - 1; j3 >= firstIndex; j3--)
				{
					arrayList.RemoveAt(j3);
				}
			}
		}
		// Deferred linked entries get a Class1710 from method_10; unlinked ones get a Class1710
		// from int_1 followed by an ObjectHelpers record.
		foreach (Class1995 item in arrayList)
		{
			Class1710 ruleRecord = new Class1710();
			if (item.method_0())
			{
				ruleRecord.method_10(item);
				ruleRecord.vmethod_0(writer);
				continue;
			}
			ruleRecord.method_11(item.int_1);
			ruleRecord.vmethod_0(writer);
			ObjectHelpers objectRecord = new ObjectHelpers();
			objectRecord.method_10(item);
			objectRecord.vmethod_0(writer);
		}
	}

	private void WriteConditionalFormats(RecordWriter writer)
	{
		if (sheet.GetConditionalFormats().Count > 0)
		{
			// Entries are packed into a 10000-byte buffer, which is flushed through method_1 when
			// the next entry would not fit. Each entry is two header bytes, a length from method_0
			// and the payload, so a 30-byte payload advances offset by 34.
			byte[] array = new byte[10000];
			int offset = 0;
			for (int i = 0; i < sheet.GetConditionalFormats().Count; i++)
			{
				ConditionalFormat format = sheet.GetConditionalFormats().method_7(i);
				// A null or empty method_4 writes nothing, including the method_12 entry.
				if (format.method_4() != null && format.method_4() != "")
				{
					Class1760 linkRecord = new Class1760(format.method_10(), format.method_6(), format.method_4(), format);
					if (offset < array.Length)
					{
						if (offset + 4 + linkRecord.method_3().Length < array.Length)
						{
							array[offset] = 184;
							array[offset + 1] = 1;
							Array.Copy(BitConverter.GetBytes(linkRecord.method_0()), 0, array, offset + 2, 2);
							Array.Copy(linkRecord.method_3(), 0, array, offset + 4, linkRecord.method_0());
							offset += 4 + linkRecord.method_0();
						}
						else
						{
							writer.method_1(array, offset);
							array = new byte[10000];
							offset = 0;
							array[0] = 184;
							array[1] = 1;
							Array.Copy(BitConverter.GetBytes(linkRecord.method_0()), 0, array, 2, 2);
							Array.Copy(linkRecord.method_3(), 0, array, 4, linkRecord.method_0());
							offset = 0 + (4 + linkRecord.method_0());
						}
					}
					if (format.method_12() != null && format.method_12() != "")
					{
						Class1796 tipRecord = new Class1796();
						tipRecord.method_10(format.method_10(), format.method_12());
						if (offset + 4 + tipRecord.method_3().Length < array.Length)
						{
							// Only the second header byte is set; the first keeps what the buffer
							// holds there, which is zero in a fresh buffer.
							array[offset + 1] = 8;
							Array.Copy(BitConverter.GetBytes(tipRecord.method_0()), 0, array, offset + 2, 2);
							Array.Copy(tipRecord.method_3(), 0, array, offset + 4, tipRecord.method_0());
							offset += 4 + tipRecord.method_0();
						}
						else
						{
							writer.method_1(array, offset);
							array = new byte[10000];
							offset = 0;
							array[1] = 8;
							Array.Copy(BitConverter.GetBytes(tipRecord.method_0()), 0, array, 2, 2);
							Array.Copy(tipRecord.method_3(), 0, array, 4, tipRecord.method_0());
							offset = 0 + (4 + tipRecord.method_0());
						}
					}
				}
			}
			if (offset != 0)
			{
				writer.method_1(array, offset);
			}
		}
	}

	private void WriteAutoFilter(RecordWriter writer)
	{
		// Nothing is written below 1. Otherwise method_33 adds a raw 155 value before the 157
		// block carrying method_94.
		if (worksheet.method_94() < 1)
		{
			return;
		}
		if (worksheet.method_93().method_33())
		{
			writer.method_7(155);
		}
		writer.method_10(157);
		writer.method_10(2);
		writer.method_8((ushort)worksheet.method_94());
		if (worksheet.method_93().method_32() != null && worksheet.method_93().method_32().Count > 0)
		{
			// method_29 runs before the filters are read when bool_0 is set; null filter items are
			// skipped.
			if (worksheet.method_93().bool_0)
			{
				worksheet.method_93().method_29();
			}
			ChildList filters = worksheet.method_93().method_32();
			for (int i = 0; i < filters.Count; i++)
			{
				AutoFilterItem filter = filters.method_2(i);
				if (filter != null)
				{
					Class1694 filterRecord = new Class1694();
					filterRecord.method_10(filter);
					filterRecord.vmethod_0(writer);
				}
			}
		}
		SortOperation sort = worksheet.method_93().class1983_0;
		if (sort != null && sort.Levels().Count > 0)
		{
			CellArea2 area = sort.GetRange();
			Class1831 sortRecord = new Class1831();
			sortRecord.method_10(sort, area);
			sortRecord.vmethod_0(writer);
			// For each level, the area is narrowed to the single row (when ByColumns) or column
			// given by the level's method_5.
			foreach (BlockEntry item in sort.Levels())
			{
				Class1830 levelRecord = new Class1830();
				CellArea2 param;
				if (sort.ByColumns())
				{
					area.StartRow = item.method_5();
					area.EndRow = item.method_5();
					param = area;
				}
				else
				{
					area.StartColumn = item.method_5();
					area.EndColumn = item.method_5();
					param = area;
				}
				levelRecord.method_10(item, param);
				levelRecord.vmethod_0(writer);
			}
		}
	}
}
