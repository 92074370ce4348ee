/*
 * Decodes a binary stream of typed records into record nodes, cell records, data sources and an
 * IRecordSink, where each record starts with a 16-bit type word that is usually followed by a
 * 16-bit length. ParseRecord and ParseCellRecord loop over type words and dispatch to helpers.
 * Each tracks nesting with an open marker (4147) and a close marker (4164 or 4148) and returns
 * once depth falls back to zero. Most helpers call ReadRecord to fill the shared recordData field
 * and then decode fixed byte offsets. recordType, recordLength, recordData and the reader position
 * are shared by every method, so each method expects the reader to sit on a type word, and several
 * rewind with Skip(-2) to leave the next type word for their caller.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal partial class SheetRecordReader2
{
	private RecordNode ParseRecord(IRecordSink sink, bool isVisible)
	{
		// A leading 2135 record is decoded into the sink; any other leading type is skipped using
		// its length word.
		if (recordType == 2135)
		{
			ReadFillPattern(sink);
		}
		else
		{
			recordLength = reader.ReadUInt16(buffer);
			reader.Skip(recordLength);
		}
		int blockLength = 0;
		RecordNode node = new RecordNode(formatTable, Context);
		node.IsVisible = isVisible;
		int depth = 0;
		while (true)
		{
			recordType = reader.ReadUInt16(buffer);
			// 2129 leaves the switch to read a wrapped block, 2130 to 2133 are skipped by length,
			// and 2155 loads rich strings into the current style. Any other type is rewound two
			// bytes so the caller re-reads it, and the node ends there.
			switch (recordType)
			{
			case 2129:
				break;
			case 2130:
			case 2131:
			case 2132:
			case 2133:
				recordLength = reader.ReadUInt16(buffer);
				reader.Skip(recordLength);
				continue;
			case 2155:
				ReadRichString(node.CurrentStyle);
				continue;
			default:
				reader.Skip(-2);
				return node;
			}
			// After the block length come four skipped bytes and the inner type word, so
			// blockLength - 6 bytes of the block remain, which is what the default and marker
			// cases skip.
			blockLength = reader.ReadUInt16(buffer);
			reader.Skip(4);
			recordType = reader.ReadUInt16(buffer);
			switch (recordType)
			{
			// Types 10 and 574 inside a block abort parsing with an IOException.
			case 10:
			case 574:
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 8));
			case 4103:
				ApplyBorderFormat(node.GetLine());
				break;
			case 4106:
				ApplyFontFormat(node.GetArea());
				break;
			case 4109:
				node.SetCaption(ReadCaption());
				break;
			case 4133:
				ReadCellAttributes(node);
				break;
			case 4134:
				node.IsHeader = ReadRecordIndex();
				node.Value = ParseRecords(node.GetEntries());
				// Pads out the block when fewer bytes were consumed; for example, blockLength 40
				// and recordLength 20 skip 12 more bytes.
				if (recordLength + 8 < blockLength)
				{
					reader.Skip(blockLength - 8 - recordLength);
				}
				break;
			case 4135:
				ApplyCellFormat(node.Style);
				// Type-4 styles of non-visible nodes are collected, and ChildRecords is created
				// only on first need.
				if (node.Style.Type == 4 && !node.IsVisible)
				{
					if (ChildRecords == null)
					{
						ChildRecords = new ArrayList();
					}
					ChildRecords.Add(node.Style);
				}
				break;
			case 4146:
				ReadFrame((BaseRecord3)node);
				break;
			case 4147:
				reader.Skip(blockLength - 6);
				depth++;
				break;
			case 4164:
				reader.Skip(blockLength - 6);
				depth--;
				if (depth == 0)
				{
					return node;
				}
				break;
			case 4175:
				ReadMargins((BaseRecord3)node, true);
				break;
			case 4177:
				ReadRecordBody(node);
				break;
			case 4198:
				ReadSharedStrings(node.GetArea());
				break;
			default:
				reader.Skip(blockLength - 6);
				break;
			}
		}
	}

	private void ReadSharedStrings(BaseSettings settings)
	{
		ArrayList chunks = new ArrayList();
		ReadRecord();
		chunks.Add(recordData);
		// Peeks at the next type; for 2129, it also peeks at the inner type and then rewinds 10
		// bytes (2 + 6 + 2), leaving the reader on the 2129 word while recordType holds the inner
		// type.
		recordType = reader.ReadUInt16(buffer);
		if (recordType == 2129)
		{
			reader.Skip(6);
			recordType = reader.ReadUInt16(buffer);
			reader.Skip(-10);
		}
		settings.GetDataSource().Load(settings.GetDataSource().Merge(chunks), false);
	}

	private void ReadCellFormat(BaseSettings settings)
	{
		ReadRecord();
		ColumnBuffer columns = settings.GetDataSource().GetColumns();
		// Without a column buffer, the record is consumed and discarded.
		if (columns == null)
		{
			return;
		}
		CellFormat4 format = new CellFormat4();
		// Byte 0 chooses the kind, with 2 linked, 3 constant and anything else default; bytes 2-3
		// give the index, bytes 4-5 the count, and only a constant kind reads a double at offset
		// 6.
		switch (recordData[0])
		{
		case 2:
			format.Kind = BorderStyle2.Linked;
			break;
		case 3:
			format.Kind = BorderStyle2.Constant;
			break;
		case 1:
		default:
			format.Kind = BorderStyle2.Default;
			break;
		}
		format.Index = BitConverter.ToUInt16(recordData, 2);
		format.Count = BitConverter.ToUInt16(recordData, 4);
		if (format.Kind == BorderStyle2.Constant)
		{
			format.Value = BitConverter.ToDouble(recordData, 6);
		}
		columns.Add(format);
	}

	private void ReadRichString(BaseSettings settings)
	{
		ArrayList chunks = new ArrayList();
		do
		{
			ReadRecord();
			chunks.Add(recordData);
			recordType = reader.ReadUInt16(buffer);
		}
		while (recordType == 4198 || recordType == 60);
		reader.Skip(-2);
		settings.GetDataSource().Load(settings.GetDataSource().Merge(chunks), false);
	}

	private void ReadFillPattern(IRecordSink sink)
	{
		ReadRecord();
		// Version values other than 1, 2, 5, 8 and 9 leave the sink's version unchanged.
		sink.SetShadow((recordData[14] & 2) != 0);
		switch (recordData[4])
		{
		case 1:
			sink.SetVersion(ClientVersion.Version1);
			break;
		case 2:
			sink.SetVersion(ClientVersion.Version2);
			break;
		case 5:
			sink.SetVersion(ClientVersion.Version5);
			break;
		case 8:
			sink.SetVersion(ClientVersion.Version8);
			break;
		case 9:
			sink.SetVersion(ClientVersion.Version9);
			break;
		}
	}

	private void ReadAlignmentOptions(IRecordSink sink)
	{
		ReadRecord();
		// Only when alignment is zero is the capacity taken from bytes 4-5, and the wrap bit is
		// read only at level 1.
		if ((int)sink.GetAlignment() == 0)
		{
			sink.GetLabel().Capacity = BitConverter.ToUInt16(recordData, 4);
			if (sink.GetLevel() == 1)
			{
				sink.SetWrapped((recordData[8] & 1) != 0);
			}
		}
	}

	private Color ReadColor(IRecordSink sink, out bool isAutoColor)
	{
		ReadRecord();
		// Bytes 0, 1 and 2 each map values 0 to 3; any other value leaves that setting untouched.
		switch (recordData[0])
		{
		case 0:
			sink.SetMajorTickMark(TickMark.None);
			break;
		case 1:
			sink.SetMajorTickMark(TickMark.Inside);
			break;
		case 2:
			sink.SetMajorTickMark(TickMark.Outside);
			break;
		case 3:
			sink.SetMajorTickMark(TickMark.Cross);
			break;
		}
		switch (recordData[1])
		{
		case 0:
			sink.SetMinorTickMark(TickMark.None);
			break;
		case 1:
			sink.SetMinorTickMark(TickMark.Inside);
			break;
		case 2:
			sink.SetMinorTickMark(TickMark.Outside);
			break;
		case 3:
			sink.SetMinorTickMark(TickMark.Cross);
			break;
		}
		switch (recordData[2])
		{
		case 0:
			sink.SetLabelPosition(ColorRole.None);
			break;
		case 1:
			sink.SetLabelPosition(ColorRole.Low);
			break;
		case 2:
			sink.SetLabelPosition(ColorRole.High);
			break;
		case 3:
			sink.SetLabelPosition(ColorRole.NextToAxis);
			break;
		}
		// Bit 1 of byte 24 forces an automatic format and overrides byte 3.
		if ((recordData[24] & 2) != 0)
		{
			sink.GetLabel().Format = MarkerShape.Automatic;
		}
		else
		{
			switch (recordData[3])
			{
			case 1:
				sink.GetLabel().Format = MarkerShape.Transparent;
				break;
			case 2:
				sink.GetLabel().Format = MarkerShape.Opaque;
				break;
			}
		}
		if ((recordData[24] & 32) == 0)
		{
			// Values 0 to 90 and 255 are stored as they are, while other values are mapped; for
			// example, 135 becomes 90 - 135 = -45.
			if (recordData[28] <= 90 || recordData[28] == 255)
			{
				sink.GetLabel().Inclination = recordData[28];
			}
			else
			{
				sink.GetLabel().Inclination = 90 - recordData[28];
			}
		}
		// When both direction bits are set, left-to-right wins.
		if ((recordData[25] & 64) != 0)
		{
			sink.GetLabel().Descriptor = TextDirection.LeftToRight;
		}
		else if ((recordData[25] & 128) != 0)
		{
			sink.GetLabel().Descriptor = TextDirection.RightToLeft;
		}
		isAutoColor = (recordData[24] & 1) != 0;
		// An automatic colour returns Color.Empty, and otherwise the RGB value is decoded from
		// offset 4.
		if (isAutoColor)
		{
			return Color.Empty;
		}
		return ReadColorRgb(recordData, 4);
	}

	private void ReadSheetName(IRecordSink sink)
	{
		ReadRecord();
		SheetRecord2 label = sink.GetLabel();
		label.IsAuto = false;
		int index = BitConverter.ToUInt16(recordData, 0);
		string text = ReadStringAt(index);
		// If the lookup yields no text, the index itself is handed to the label; IsAuto is cleared
		// in both cases.
		if (text == null || text == "")
		{
			label.SetSecondsInternal(index);
			return;
		}
		label.Text = text;
	}

	private void ParseCellRecord(bool isVisible)
	{
		ReadRecord();
		// The target record is chosen by the index at offset 18, and bit 0 of byte 16 marks it
		// hidden.
		int index = BitConverter.ToUInt16(recordData, 18);
		ChartRecord record = Context.GetRecords().GetRecord(index);
		record.SetVisible(isVisible);
		record.SetHidden((recordData[16] & 1) != 0);
		int depth = 0;
		while (true)
		{
			recordType = reader.ReadUInt16(buffer);
			switch (recordType)
			{
			case 10:
			case 574:
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 11));
			case 2154:
				// Each 2154 record replaces RootNode with a freshly parsed node that has no sink.
				RootNode = ParseRecord(null, true);
				break;
			case 4102:
				RegisterRecord(record);
				break;
			case 4117:
				ReadTableRecord();
				break;
			case 4119:
				WriteIndentation(record);
				break;
			case 4120:
				WriteHorizontalAlign(record);
				break;
			case 4121:
				WriteDimensions(record);
				break;
			case 4122:
				WriteBorderStyle(record);
				break;
			case 4123:
				WriteFontRecord(record);
				break;
			case 4124:
				WriteFormulaRecord(record);
				break;
			case 4130:
				WriteRecordEnd(record);
				break;
			case 4132:
				ReadFormatRecords();
				break;
			case 4147:
				depth++;
				WriteTwoBytes();
				break;
			// Closing the outermost level writes the document for this record and ends the loop.
			case 4148:
				PopBlock();
				depth--;
				if (depth == 0)
				{
					WriteDocument(record);
					return;
				}
				break;
			case 4154:
				WriteCellAttributes(record);
				break;
			case 4157:
				ParseCellRecord(record);
				break;
			case 4158:
				WriteProtectionFlags(record);
				break;
			case 4159:
				WriteStatusFlags(record);
				break;
			case 4160:
				WriteVisibilityFlags(record);
				break;
			case 4193:
				WriteNumericCell(record);
				break;
			case 4199:
				// The raw bytes are kept on the record and its modified flag is cleared.
				ReadRecord();
				record.RawData = recordData;
				record.SetModified(false);
				break;
			default:
				// Unrecognised types are skipped using their length word.
				recordLength = reader.ReadUInt16(buffer);
				reader.Skip(recordLength);
				break;
			}
		}
	}
}
