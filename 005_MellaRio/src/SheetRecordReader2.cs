/*
 * Walks a sheet's record stream one two-byte code at a time, handing each code to a handler that
 * reads its payload through the shared RecordParser2 and stores the result on the worksheet, the
 * workbook or the WorkbookContext2. ParseSheet is the entry point and loops until code 10, then
 * processes the page and returns. Handlers share recordCode, recordData and recordLength, and
 * every read helper overwrites them, so a handler must use them before it reads again. Some
 * handlers peek at the next code and, when it is not theirs, step the stream back two bytes so the
 * main loop sees it.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// Reads the records of a chart sheet stream.
/// </summary>
internal partial class SheetRecordReader2
{
	#region Fields

	private ShapeCollection2 shapes;
	private WorkbookContext2 context;
	private RecordParser2 parser;
	/// <summary>
	/// Two-byte scratch array passed to each ReadUInt16 call; it is allocated once in the
	/// constructor.
	/// </summary>
	private byte[] buffer;
	private RecordStream stream;
	private ushort recordCode;
	private byte[] recordData;
	private ushort recordLength;
	private ColorPalette palette;
	private Workbook2 workbook;
	private Worksheet2 worksheet;
	private bool isInBlock;
	private int currentIndex;
	private ArrayList entries;
	private bool hasBlock;
	private ArrayList extraEntries;
	private ArrayList seriesList;
	private Hashtable lookup;
	private byte recordKind;
	private int recordOffset;
	private CellBlock currentBlock;
	private bool blockStarted;
	private int firstIndex;
	private int secondIndex;

	#endregion

	#region Constructors

	internal SheetRecordReader2(RecordParser2 parser, RecordStream stream, Workbook2 workbook, Worksheet2 worksheet)
	{
		this.parser = parser;
		this.stream = stream;
		this.workbook = workbook;
		this.worksheet = worksheet;
		palette = workbook.Palette();
		shapes = worksheet.Shapes();
		buffer = new byte[2];
		entries = new ArrayList();
		seriesList = new ArrayList();
	}

	#endregion

	internal void ParseSheet(WorkbookContext2 sheetContext)
	{
		// Resets the per-call flags, the offset and the pending records, so values left by an
		// earlier call do not carry over.
		sheetContext.SetKind(ContextKind.Chart);
		blockStarted = false;
		recordOffset = 0;
		context = sheetContext;
		context.SetEnabled(false);
		hasBlock = false;
		isInBlock = false;
		context.PendingRecords().Clear();

		// Each pass reads one code, and the chosen handler must consume the rest of that record so
		// the next pass starts at a code.
		while (true)
		{
			recordCode = stream.ReadUInt16(buffer);
			switch (recordCode)
			{
				// Code 10 is the only way out of the loop.
				case 10:
					SetModeTwo();
					ProcessPage();
					return;
				case 20:
					ReadNextRecord();
					if (recordData != null && recordData.Length != 0)
						context.PageSetup().SetHeader(recordData);
					break;
				case 21:
					ReadNextRecord();
					if (recordData != null && recordData.Length != 0)
						context.PageSetup().SetFooter(recordData);
					break;
				case 38:
					ReadNextRecord();
					if (recordData != null && recordData.Length != 0)
						context.PageSetup().SetLeftMargin(BitConverter.ToDouble(recordData, 0));
					break;
				case 39:
					ReadNextRecord();
					if (recordData != null && recordData.Length != 0)
						context.PageSetup().SetRightMargin(BitConverter.ToDouble(recordData, 0));
					break;
				case 40:
					ReadNextRecord();
					if (recordData != null && recordData.Length != 0)
						context.PageSetup().SetTopMargin(BitConverter.ToDouble(recordData, 0));
					break;
				case 41:
					ReadNextRecord();
					if (recordData != null && recordData.Length != 0)
						context.PageSetup().SetBottomMargin(BitConverter.ToDouble(recordData, 0));
					break;
				case 51:
					ReadNextRecord();
					// Only the first payload byte is read; any value other than 1, 2 or 3 leaves
					// the print size unchanged.
					switch (recordData[0])
					{
						case 1:
							context.SetPrintSize(Direction.Both);
							break;
						case 2:
							context.SetPrintSize(Direction.Vertical);
							break;
						case 3:
							context.SetPrintSize(Direction.Horizontal);
							break;
					}
					break;
				case 160:
					// On a non-chart sheet the record is passed over by a fixed 6-byte seek
					// instead of by reading its length.
					if (worksheet.Kind() != SheetKind2.Chart)
					{
						stream.Seek(6);
						break;
					}
					ReadNextRecord();
					// Zoom is the first 16-bit value as a percentage of the second, rounded half
					// up; for 3 and 4 it is 3*100/4+0.5 = 75.5, cast to 75.
					worksheet.SetZoom((int)(BitConverter.ToUInt16(recordData, 0) * 100f / BitConverter.ToUInt16(recordData, 2) + 0.5));
					break;
				case 161:
					ReadNextRecord();
					// Only the first non-empty setup record is kept, because SetSetupRead stops
					// later ones from being stored.
					if (recordData != null && recordData.Length != 0 && !context.PageSetup().IsSetupRead())
					{
						context.PageSetup().SetSetupData(recordData);
						context.PageSetup().SetSetupRead(true);
					}
					break;
				case 233:
					ReadBackgroundImage(stream);
					break;
				case 236:
					WorkbookRecordReader drawingReader = new WorkbookRecordReader(parser, stream, workbook, worksheet, context);
					drawingReader.ReadRecords();
					break;
				case 442:
					if (worksheet.Kind() != SheetKind2.Chart)
						SkipRecord();
					else
						ReadCodeName();
					break;
				case 574:
					if (worksheet.Kind() != SheetKind2.Chart)
					{
						SkipRecord();
						break;
					}
					ReadNextRecord();
					// Bit 1 or bit 2 of the third payload byte makes this worksheet the workbook's
					// active sheet.
					if ((recordData[2] & 6) != 0)
						workbook.SetActiveSheet(worksheet.Index());
					break;
				case 2057:
					SetModeEighteen();
					break;
				case 2129:
					ReadFutureRecord();
					break;
				case 2136:
					ReadChartName();
					break;
				case 2138:
					ReadNameOptions();
					break;
				case 2146:
					ReadSheetExtension();
					break;
				case 2150:
					parser.ReadSheetRecord(stream, context.PageSetup());
					break;
				case 2154:
					CellBlock textBlock = CreateCellBlock(null, false);
					if (textBlock.Value() != null)
						textBlock.Attach(context, seriesList, null);
					break;
				case 2204:
				case 2206:
					ReadNextRecord();
					// Rebuilds the whole record (code and length in two bytes each, then the
					// payload) so it can be stored as is; a 10-byte payload gives 14 bytes.
					byte[] record = new byte[recordLength + 4];
					Array.Copy(BitConverter.GetBytes(recordCode), 0, record, 0, 2);
					Array.Copy(BitConverter.GetBytes(recordLength), 0, record, 2, 2);
					Array.Copy(recordData, 0, record, 4, recordLength);
					context.FutureRecords().Add(record);
					break;
				case 2215:
					ReadExtendedData(stream);
					break;
				case 4098:
					ApplyPageMargins();
					break;
				case 4099:
					CellRecord3 series = new CellRecord3(workbook, context.SeriesList(), context.SeriesList().Count);
					ReadSheetRecords(series);
					break;
				case 4132:
					IndexCellRecords();
					break;
				case 4133:
					CellBlock block = new CellBlock(workbook, context);
					WriteCellRecord(block, true);
					// Link kind 1 replaces the value with the context's current text and kind 4
					// attaches the block to the series lists; any other kind keeps the value as
					// read.
					if (block.Value() != null)
					{
						byte linkKind = block.Link().Kind;
						if (linkKind == 1)
							block.SetValue(context.CurrentText());
						else if (linkKind == 4)
							block.Attach(context, seriesList, extraEntries);
					}
					break;
				case 4147:
					ResetModeTwo();
					break;
				case 4148:
					ClearModeTwo();
					break;
				case 4161:
					ParseRecords();
					break;
				case 4164:
					ResolvePendingEntries();
					ApplyPageSetup();
					break;
				case 4166:
					DetectVersion();
					break;
				case 4192:
					ReadRecord(context.PendingRecords());
					break;
				case 4195:
					ReadDataTable();
					break;
				case 4196:
					ReadSheetView();
					break;
				case 4197:
					ReadSeriesIndex();
					break;
				default:
					SkipRecord();
					break;
			}
		}
	}

	private void SkipRecord()
	{
		// Reads the two-byte length that follows the code and seeks past that many payload bytes.
		recordLength = stream.ReadUInt16(buffer);
		stream.Seek(recordLength);
	}

	/// <summary>
	/// The three read helpers differ only in the parser call, and each one refreshes recordData and
	/// recordLength from the parser's Payload and Flags.
	/// </summary>
	private void ReadNextRecord()
	{
		parser.ReadNext(stream);
		recordData = parser.Payload();
		recordLength = parser.Flags();
	}

	private void ReadNextRecord(int size)
	{
		parser.ReadSized(stream, size);
		recordData = parser.Payload();
		recordLength = parser.Flags();
	}

	private void ReadRawRecord()
	{
		parser.ReadNextRaw(stream);
		recordData = parser.Payload();
		recordLength = parser.Flags();
	}

	private void ReadSheetExtension()
	{
		ReadNextRecord();
		// The colour index is the 32-bit value at payload offset 16, and values above 65 are
		// ignored.
		int colorIndex = BitConverter.ToInt32(recordData, 16);
		if (colorIndex <= 65)
			worksheet.SetTabColor(colorIndex);
	}

	private void ReadExtendedData(RecordStream recordStream)
	{
		ReadNextRecord();
		ExtendedAnchor anchor = context.GetExtendedAnchor();
		anchor.Data = new byte[recordLength];
		Array.Copy(recordData, 0, anchor.Data, 0, recordLength);
	}

	private void ReadBackgroundImage(RecordStream recordStream)
	{
		ArrayList parts = new ArrayList();
		// Steps back over the code just consumed so the whole record, code included, is read raw.
		recordStream.Seek(-2);
		ReadRawRecord();
		parts.Add(recordData);
		// The total size is the 32-bit value at offset 8, and the first part covers its length
		// minus 12; a total of 100 with a 60-byte first part leaves 52.
		int remaining = BitConverter.ToInt32(recordData, 8) - (recordData.Length - 12);
		while (remaining > 0)
		{
			ReadRawRecord();
			int code = BitConverter.ToInt16(recordData, 0);
			// Each continuation part must start with code 233 or 60, and any other code aborts
			// with an IOException.
			if (code != 233 && code != 60)
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			parts.Add(recordData);
			// Each continuation adds its length minus four header bytes.
			remaining -= recordData.Length - 4;
		}
		worksheet.SetBackgroundImage(parts);
	}

	private void ReadCodeName()
	{
		ReadNextRecord();
		// The third byte picks the encoding: zero means single-byte text decoded from offset 3,
		// and any other value means UTF-16.
		if (recordData[2] == 0)
		{
			worksheet.SetCodeName(StringDecoder.DecodeAnsi(recordData, 3, recordData.Length - 3));
			return;
		}
		worksheet.SetCodeName(Encoding.Unicode.GetString(recordData, 3, recordData.Length - 3));
	}

	private void ReadChartName()
	{
		ReadNextRecord();
		// The name is UTF-16 from offset 8, and a leading bracketed prefix is removed, so "[x]y"
		// becomes "y"; a name that is only the prefix becomes null and is not stored.
		string name = Encoding.Unicode.GetString(recordData, 8, recordData.Length - 8);
		if (name != null && name.Length > 0)
		{
			name = name.Trim();
			if (name[0] == '[')
			{
				int end = name.IndexOf(']');
				if (end != -1)
				{
					if (name.Length > end + 1)
						name = name.Substring(end + 1);
					else
						name = null;
				}
			}
		}
		if (name != null && name.Length > 0)
			context.SetName(name);

		// Peeks at the next code: a following 2137 record sets the name flag from its fifth byte,
		// and any other code is pushed back for the main loop.
		recordCode = stream.ReadUInt16(buffer);
		if (recordCode != 2137)
		{
			stream.Seek(-2);
			return;
		}
		ReadNextRecord();
		context.SetNameFlag(recordData[4] != 0);
	}

	private void ReadSeriesIndex()
	{
		ReadNextRecord();
		byte indexKind = recordData[0];
		ushort pointIndex = 0;
		ushort seriesIndex = 0;
		// Holds one list per series, indexed by series number and sized from seriesList on entry,
		// so values for higher indices are dropped.
		ArrayList[] values = new ArrayList[seriesList.Count];
		while (true)
		{
			recordCode = stream.ReadUInt16(buffer);
			switch (recordCode)
			{
				// These codes end the group: the collected values are stored and the code is
				// rewound so ParseSheet handles it.
				case 10:
				case 442:
				case 2128:
					StoreSeriesValues(values, indexKind);
					stream.Seek(-2);
					return;
				case 513:
					ReadNextRecord();
					pointIndex = BitConverter.ToUInt16(recordData, 0);
					seriesIndex = BitConverter.ToUInt16(recordData, 2);
					// Code 513 carries only the point and series indices and is recorded with an
					// empty-string value.
					AddSeriesValue(values, seriesIndex, new CellRecord12(pointIndex, false, false, ""));
					break;
				case 515:
					double number = ReadNumberCell(out pointIndex, out seriesIndex);
					AddSeriesValue(values, seriesIndex, new CellRecord12(pointIndex, true, false, number));
					break;
				case 516:
					string label = ReadLabelCell(out pointIndex, out seriesIndex);
					AddSeriesValue(values, seriesIndex, new CellRecord12(pointIndex, false, false, label));
					break;
				case 517:
					string boolError = ReadBoolErrCell(out pointIndex, out seriesIndex);
					AddSeriesValue(values, seriesIndex, new CellRecord12(pointIndex, false, true, boolError));
					break;
				// A new index record flushes the current group and starts fresh lists under its
				// own kind byte.
				case 4197:
					StoreSeriesValues(values, indexKind);
					ReadNextRecord();
					indexKind = recordData[0];
					values = new ArrayList[seriesList.Count];
					break;
				default:
					SkipRecord();
					break;
			}
		}
	}

	private static void AddSeriesValue(ArrayList[] values, ushort seriesIndex, CellRecord12 value)
	{
		// An out-of-range series index is dropped, and lists are created on first use, so a series
		// with no values stays null.
		if (seriesIndex >= values.Length)
			return;
		if (values[seriesIndex] == null)
			values[seriesIndex] = new ArrayList();
		values[seriesIndex].Add(value);
	}
}
