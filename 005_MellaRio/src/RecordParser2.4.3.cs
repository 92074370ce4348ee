/*
 * Reads binary workbook records from a RecordStream2 and applies their payloads to the workbook:
 * palette colours, fonts, number formats, named styles, table styles, defined names and their
 * comments, window settings, and sheet reference entries. Each reader first calls ReadPayload,
 * which leaves the current record's bytes in the shared pdf field, and then decodes fields at
 * fixed byte offsets. Several readers loop while the next record id matches their own, then call
 * Seek(-2) to step back over the two-byte id that did not match. Font, format and style-name
 * payloads are only collected into formatRuns, cellRecords and continueRecords; ProcessRecords
 * later turns them into workbook objects in one pass.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordParser2
{
	/// <summary>
	/// The payload is a ushort count followed by 4-byte colours starting at byte 2. Colour i goes
	/// to palette slot i + 8, so colour 0 is read at offset 2 into slot 8, and colour 2 at offset
	/// 10 into slot 10.
	/// </summary>
	private void ParseColumnIndex(RecordStream2 stream)
	{
		ReadPayload(stream);
		ushort count = BitConverter.ToUInt16(pdf, 0);
		for (int i = 0; i < count; i++)
		{
			int color = BitConverter.ToInt32(pdf, 4 * i + 2);
			workbook.GetPalette().SetColor(color, i + 8);
		}
	}

	/// <summary>
	/// Flushes the buffered lists once, and then reads the current record. Fonts are added first,
	/// then formats, then style names, because ParseCellHeader looks up formats by index in the
	/// format list. Setting the lists to null afterwards keeps later calls from adding them again.
	/// </summary>
	private void ProcessRecords(RecordStream2 stream)
	{
		if (formatRuns != null || cellRecords != null)
		{
			if (formatRuns != null)
			{
				for (int i = 0; i < formatRuns.Count; i++)
				{
					AddRecordGroup((byte[])formatRuns[i]);
				}
			}
			else
			{
				// When no font payloads were buffered, the format list is given its defaults
				// instead.
				workbook.GetFormatList().InitializeDefaults();
			}
			formatRuns = null;
			for (int index = 0; index < cellRecords.Count; index++)
			{
				byte[] data = (byte[])cellRecords[index];
				ChartSeries series = new ChartSeries(workbook);
				series.Parse(data);
				workbook.GetFormatList().Add(series);
				// Handlers are optional per format index. When the handler at index 15 builds
				// successfully, that format's font replaces font 0.
				if (cellHandlers == null || cellHandlers[index] == null)
				{
					continue;
				}
				bool built = ((EntryCollection)cellHandlers[index]).TryBuild(series);
				if (built && index == 15)
				{
					workbook.GetFonts()[0] = series.GetFont();
				}
			}
			if (continueRecords != null)
			{
				for (int i = 0; i < continueRecords.Count; i++)
				{
					ParseCellHeader((byte[])continueRecords[i]);
				}
			}
			workbook.CompleteStyles();
			cellRecords = null;
		}
		ReadPayload(stream);
		ReadStyleRecords(stream);
	}

	/// <summary>
	/// Bit 0x8000 of the first ushort marks a built-in style, and the low 12 bits give the format
	/// index. For example, 0x8010 is built-in with index 16. A style whose name stays empty is not
	/// added.
	/// </summary>
	private void ParseCellHeader(byte[] data)
	{
		int n = 11;
		int formatIndex = BitConverter.ToUInt16(data, 0);
		int builtIn = formatIndex & 0x8000;
		formatIndex &= 0xFFF;
		string name = "";
		if (builtIn != 0)
		{
			// For built-in styles, byte 2 selects the name, and cases 1 and 2 append byte 3 as a
			// decimal number. Any value outside 0 to 9 leaves the name empty.
			switch (data[2])
			{
			case 0:
				name = RecordTableEnumerator.b("", n);
				break;
			case 1:
				name = RecordTableEnumerator.b("", n) + data[3].ToString();
				break;
			case 2:
				name = RecordTableEnumerator.b("", n) + data[3].ToString();
				break;
			case 3:
				name = RecordTableEnumerator.b("", n);
				break;
			case 4:
				name = RecordTableEnumerator.b("", n);
				break;
			case 5:
				name = RecordTableEnumerator.b("", n);
				break;
			case 6:
				name = RecordTableEnumerator.b("", n);
				break;
			case 7:
				name = RecordTableEnumerator.b("", n);
				break;
			case 8:
				name = RecordTableEnumerator.b("", n);
				break;
			case 9:
				name = RecordTableEnumerator.b("", n);
				break;
			}
		}
		else
		{
			if (data[2] == 0)
			{
				return;
			}
			// A nonzero byte 4 means the name is UTF-16 from byte 5 onward. Otherwise each single
			// byte is widened into an even slot with a zero high byte, giving 2 * (length - 5)
			// bytes.
			if (data[4] != 0)
			{
				name = Encoding.Unicode.GetString(data, 5, data.Length - 5);
			}
			else
			{
				byte[] wide = new byte[2 * data.Length - 10];
				for (int i = 0; i < data.Length - 5; i++)
				{
					wide[2 * i] = data[i + 5];
				}
				name = Encoding.Unicode.GetString(wide);
			}
		}
		if (name == null || name == "")
		{
			return;
		}
		ChartSeries series = workbook.GetFormatList().Get(formatIndex);
		workbook.GetStyles().Add(series);
		series.SetName(name);
	}

	/// <summary>
	/// Buffers this payload and every directly following record with id 659 for ProcessRecords,
	/// then steps back over the first id that does not match.
	/// </summary>
	private void ReadStringTable(RecordStream2 stream)
	{
		ReadPayload(stream);
		if (continueRecords == null)
		{
			continueRecords = new System.Collections.ArrayList();
		}
		continueRecords.Add(pdf);
		while (true)
		{
			recordId = stream.ReadRecordId(headerBuffer);
			if (recordId != 659)
			{
				break;
			}
			ReadPayload(stream);
			continueRecords.Add(pdf);
		}
		stream.Seek(-2);
	}

	/// <summary>
	/// The default table and pivot style names are stored as character counts at bytes 16 and 18.
	/// The text starts at byte 20, with the pivot name placed after the table name.
	/// </summary>
	private void ReadSheetName(RecordStream2 stream)
	{
		ReadPayload(stream);
		FormatRecord styles = workbook.GetTableStyles();
		int tableLength = BitConverter.ToUInt16(pdf, 16);
		int pivotLength = BitConverter.ToUInt16(pdf, 18);
		int offset = 20;
		styles.SetDefaultTableStyle(Encoding.Unicode.GetString(pdf, offset, tableLength * 2));
		if (styles.GetDefaultTableStyle() != null)
		{
			offset += tableLength * 2;
		}
		styles.SetDefaultPivotStyle(Encoding.Unicode.GetString(pdf, offset, pivotLength * 2));
		recordId = stream.ReadRecordId(headerBuffer);
		ushort nextId = recordId;
		// If the next record has id 2191, its table style is read straight away. Any other id is
		// pushed back for the caller.
		if (nextId != 2191)
		{
			stream.Seek(-2);
			return;
		}
		ReadFormatRecord(stream);
	}

	/// <summary>
	/// The style name length is at byte 18 and the text at byte 20. Bits 2 and 4 of byte 12 set the
	/// pivot and table flags. Each following record with id 2192 is added as one element of this
	/// style.
	/// </summary>
	private void ReadFormatRecord(RecordStream2 stream)
	{
		ReadPayload(stream);
		ChartGroup group = null;
		int nameLength = BitConverter.ToUInt16(pdf, 18);
		int offset = 20;
		string name = Encoding.Unicode.GetString(pdf, offset, nameLength * 2);
		int index = workbook.GetTableStyles().AddStyle(name);
		group = workbook.GetTableStyles().GetStyle(index);
		group.SetIsPivot((pdf[12] & 2) != 0);
		group.SetIsTable((pdf[12] & 4) != 0);
		StyleBinding binding = new StyleBinding(group);
		group.SetBinding(binding);
		while (true)
		{
			recordId = stream.ReadRecordId(headerBuffer);
			ushort nextId = recordId;
			if (nextId != 2192)
			{
				break;
			}
			ReadFormulaRecord(group, stream);
		}
		stream.Seek(-2);
	}

	/// <summary>
	/// Reads the element type, size and format index as ints at bytes 12, 16 and 20. Any exception
	/// while building or adding the element is swallowed, so parsing goes on.
	/// </summary>
	private void ReadFormulaRecord(ChartGroup group, RecordStream2 stream)
	{
		ReadPayload(stream);
		int elementType = BitConverter.ToInt32(pdf, 12);
		int size = BitConverter.ToInt32(pdf, 16);
		int formatIndex = BitConverter.ToInt32(pdf, 20);
		try
		{
			CellInfo element = new CellInfo(group.GetElements(), TypeMapper.ToElementType(elementType));
			element.SetSize(size);
			element.DxfIndex = formatIndex;
			group.GetElements().Add(element);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Starts a new list, replacing any earlier one, and collects this payload plus each following
	/// record with id 49. ProcessRecords later turns these into fonts.
	/// </summary>
	private void ReadArrayRecords(RecordStream2 stream)
	{
		formatRuns = new System.Collections.ArrayList();
		ReadPayload(stream);
		formatRuns.Add(pdf);
		while (true)
		{
			recordId = stream.ReadRecordId(headerBuffer);
			if (recordId != 49)
			{
				break;
			}
			ReadPayload(stream);
			formatRuns.Add(pdf);
		}
		stream.Seek(-2);
	}

	/// <summary>
	/// Font indexes equal the current count while there are at most three fonts, and after that
	/// they skip one. With 3 fonts the new index is 3, and with 4 fonts it is 5.
	/// </summary>
	private void AddRecordGroup(byte[] data)
	{
		CellFormat9 font = new CellFormat9(workbook, null, false);
		font.Parse(data);
		if (workbook.GetFonts().Count <= 3)
		{
			font.SetIndex(workbook.GetFonts().Count);
		}
		else
		{
			font.SetIndex(workbook.GetFonts().Count + 1);
		}
		workbook.GetFonts().Add(font);
	}

	/// <summary>
	/// Window left, top, width and height are ushorts at bytes 0 to 6. Option bits 1, 2, 8, 16 and
	/// 32 of byte 8 set hidden, minimized, horizontal scroll bar, vertical scroll bar and tabs.
	/// </summary>
	private void ApplySheetFlags(RecordStream2 stream)
	{
		ReadPayload(stream);
		workbook.GetView().GetWindow().SetLeft(BitConverter.ToUInt16(pdf, 0));
		workbook.GetView().GetWindow().SetTop(BitConverter.ToUInt16(pdf, 2));
		workbook.GetView().GetWindow().SetWidth(BitConverter.ToUInt16(pdf, 4));
		workbook.GetView().GetWindow().SetHeight(BitConverter.ToUInt16(pdf, 6));
		byte options = pdf[8];
		byte bit = (byte)(options & 1);
		workbook.GetView().GetWindow().SetHidden(bit != 0);
		bit = (byte)(options & 2);
		workbook.GetView().GetWindow().SetMinimized(bit != 0);
		bit = (byte)(options & 8);
		workbook.GetView().GetWindow().SetShowHorizontalScrollBar(bit != 0);
		bit = (byte)(options & 16);
		workbook.GetView().GetWindow().SetShowVerticalScrollBar(bit != 0);
		bit = (byte)(options & 32);
		workbook.GetView().GetWindow().SetShowTabs(bit != 0);
		workbook.SetActiveSheetIndex(BitConverter.ToUInt16(pdf, 10));
		workbook.SetFirstVisibleTab(BitConverter.ToUInt16(pdf, 12));
		workbook.GetView().GetWindow().SetTabRatio(BitConverter.ToUInt16(pdf, 16));
	}

	/// <summary>
	/// Attaches a comment to the most recently added name, and does nothing when there are no
	/// names. The lengths at bytes 12 and 14 are character counts.
	/// </summary>
	private void ReadRowText(RecordStream2 stream)
	{
		ReadPayload(stream);
		Cell entry = null;
		if (workbook.GetNames().Count <= 0)
		{
			return;
		}
		entry = workbook.GetNames().Get(workbook.GetNames().Count - 1);
		int nameLength = BitConverter.ToUInt16(pdf, 12);
		int commentLength = BitConverter.ToUInt16(pdf, 14);
		if (commentLength == 0)
		{
			return;
		}
		int offset = 0;
		// Byte 16 tells whether the name is stored as two-byte characters, and the name starts at
		// byte 17. The comment's own flag byte follows the name. For example, a five-character
		// wide name puts the flag at byte 27 and the text at byte 28.
		if (pdf[16] != 0)
		{
			offset = 17 + nameLength * 2;
		}
		else
		{
			offset = 17 + nameLength;
		}
		if (pdf[offset] != 0)
		{
			entry.SetComment(Encoding.Unicode.GetString(pdf, offset + 1, commentLength * 2));
		}
		else
		{
			entry.SetComment(Encoding.ASCII.GetString(pdf, offset + 1, commentLength));
		}
	}

	/// <summary>
	/// Parses this payload and each directly following record with id 24 as a defined name.
	/// </summary>
	private void ReadPrimaryRecord(RecordStream2 stream)
	{
		ReadPayload(stream);
		ProcessCellRecords();
		while (true)
		{
			recordId = stream.ReadRecordId(headerBuffer);
			if (recordId != 24)
			{
				break;
			}
			ReadPayload(stream);
			ProcessCellRecords();
		}
		stream.Seek(-2);
	}

	/// <summary>
	/// Every parsed name is added to the workbook. Matching names with a positive 1-based sheet
	/// index that are not invalid then fill in page setup values not already set. The changed flag
	/// is cleared after each value is set.
	/// </summary>
	private void ProcessCellRecords()
	{
		int n = 3;
		Cell entry = new Cell(workbook);
		entry.Parse(pdf);
		workbook.GetNames().Add(entry, false);
		string name = entry.GetName();
		if (name == null)
		{
			return;
		}
		string first;
		string second;
		if (name == RecordTableEnumerator.b("", n))
		{
			if (entry.GetSheetIndex() <= 0 || entry.IsInvalid())
			{
				return;
			}
			if (workbook.GetSheet(entry.GetSheetIndex() - 1).GetPageSetup().GetPrintArea() != null)
			{
				return;
			}
			NameRangeResolver.GetRanges(entry, true, out first, out second);
			workbook.GetSheet(entry.GetSheetIndex() - 1).GetPageSetup().SetPrintArea(first);
			workbook.GetSheet(entry.GetSheetIndex() - 1).GetPageSetup().SetPrintAreaChanged(false);
			return;
		}
		// Print titles are filled in only when neither the rows nor the columns are already set.
		if (name == RecordTableEnumerator.b("", n))
		{
			if (entry.GetSheetIndex() <= 0 || entry.IsInvalid())
			{
				return;
			}
			if (workbook.GetSheet(entry.GetSheetIndex() - 1).GetPageSetup().GetPrintTitleRows() != null)
			{
				return;
			}
			if (workbook.GetSheet(entry.GetSheetIndex() - 1).GetPageSetup().GetPrintTitleColumns() != null)
			{
				return;
			}
			NameRangeResolver.GetRanges(entry, false, out first, out second);
			workbook.GetSheet(entry.GetSheetIndex() - 1).GetPageSetup().SetPrintTitleRows(first);
			workbook.GetSheet(entry.GetSheetIndex() - 1).GetPageSetup().SetPrintTitleColumns(second);
			workbook.GetSheet(entry.GetSheetIndex() - 1).GetPageSetup().SetPrintTitlesChanged(false);
		}
	}

	/// <summary>
	/// Entries are 6-byte triples from byte 2: book, first sheet, last sheet. A reversed pair is
	/// swapped, so (2, 5, 3) becomes first 3 and last 5.
	/// </summary>
	private void ReadColumnStyles(RecordStream2 stream)
	{
		ReadPayload(stream);
		ushort count = BitConverter.ToUInt16(pdf, 0);
		for (int i = 0; i < count; i++)
		{
			int book = BitConverter.ToUInt16(pdf, 6 * i + 2);
			int firstSheet = BitConverter.ToUInt16(pdf, 6 * i + 4);
			int lastSheet = BitConverter.ToUInt16(pdf, 6 * i + 6);
			if (lastSheet < firstSheet)
			{
				int swap = firstSheet;
				firstSheet = lastSheet;
				lastSheet = swap;
			}
			ColorEntry entry = container.CreateColorEntry();
			entry.Set(book, firstSheet, lastSheet);
		}
	}

	private void ReadRowStyles(RecordStream2 stream)
	{
		ReadPayload(stream);
		ushort count = BitConverter.ToUInt16(pdf, 0);
		for (int i = 0; i < count; i++)
		{
			int book = BitConverter.ToUInt16(pdf, 6 * i + 2);
			int firstSheet = BitConverter.ToUInt16(pdf, 6 * i + 4);
			int lastSheet = BitConverter.ToUInt16(pdf, 6 * i + 6);
			if (lastSheet < firstSheet)
			{
				int swap = firstSheet;
				firstSheet = lastSheet;
				lastSheet = swap;
			}
			// Unlike colour entries, reference entries take the sheet range first and the book
			// last.
			ReferenceEntry entry = container.CreateReferenceEntry();
			entry.Set(firstSheet, lastSheet, book);
		}
	}
}
