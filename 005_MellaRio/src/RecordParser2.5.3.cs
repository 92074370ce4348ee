/*
 * Decodes cell, row and column records from a RecordStream2 into the sheet model. Each reader
 * first calls ReadPayload, which fills the shared recordData and payloadLength, then reads fields
 * at fixed offsets. The fields go to a cell found with FindNode, to a row from cursor, or to
 * settings on container or workbook. Several readers peek at the next record type with
 * ReadRecordType; when it is not the follower they handle, Skip(-2) steps back over the two-byte
 * type so the caller reads that record itself.
 */
using System;
using System.Text;

partial class RecordParser2
{
	/// <summary>
	/// Formula cell: row, column and style index at 0, 2 and 4, and the whole payload goes to
	/// LoadFormula. Then the next record decides what follows: 519 is the string result, 545 an
	/// array block and 566 a data table, each of which may be followed by a 519. 1212 is a block
	/// that may be followed by 519 or 545.
	/// </summary>
	void ProcessPacket(RecordStream2 stream)
	{
		ReadPayload(stream);
		UInt16 row = BitConverter.ToUInt16(recordData, 0);
		UInt16 column = BitConverter.ToUInt16(recordData, 2);
		UInt16 styleIndex = BitConverter.ToUInt16(recordData, 4);
		String text;
		EvaluationContext cell = FindNode(row, column);
		cell.SetStyleIndex(styleIndex);
		cell.LoadFormula(recordData, mode);
		// Peek only; every branch that does not handle this record type rewinds over it.
		recordId = stream.ReadRecordType(headerBuffer);
		UInt16 nextRecord = recordId;
		switch (nextRecord)
		{
		case 519:
		{
			text = ReadString(stream);
			cell.SetValue(text);
			return;
		}
		case 545:
		{
			SendMessage(cell, stream);
			recordId = stream.ReadRecordType(headerBuffer);
			// If no string record follows the block, rewind so the caller processes that record.
			if (recordId != 519)
			{
				stream.Skip(-2);
				return;
			}
			text = ReadString(stream);
			cell.SetValue(text);
			return;
		}
		case 566:
		{
			ReadResponse(cell, stream);
			recordId = stream.ReadRecordType(headerBuffer);
			if (recordId != 519)
			{
				stream.Skip(-2);
				return;
			}
			text = ReadString(stream);
			cell.SetValue(text);
			return;
		}
		case 1212:
		{
			SendRawMessage(cell, stream);
			recordId = stream.ReadRecordType(headerBuffer);
			UInt16 followingRecord = recordId;
			switch (followingRecord)
			{
			case 519:
			{
				text = ReadString(stream);
				cell.SetValue(text);
				return;
			}
			case 545:
			{
				// After a 1212 block, a 545 array block ends the chain and no string record is
				// read after it.
				SendMessage(cell, stream);
				return;
			}
			default:
			{
				stream.Skip(-2);
				return;
			}
			}
		}
		default:
		{
			stream.Skip(-2);
			return;
		}
		}
	}
	/// <summary>
	/// Offset 0 holds the character count and byte 2 the flags. A clear bit 0 means one byte per
	/// character; bit 3 adds a two-byte run count and bit 2 a four-byte extension size, so text
	/// starts at offset 3, 5, 7 or 9. For example, flags 0x09 give offset 5 with two bytes per
	/// character, and payloadLength 25 holds (25-5)/2 = 10 characters.
	/// </summary>
	internal String ReadString(RecordStream2 stream)
	{
		ReadPayload(stream);
		Int32 remaining = BitConverter.ToUInt16(recordData, 0);
		Boolean compressed = (recordData[2] & 0x01) == 0;
		Boolean hasExtension = ((recordData[2] & 0x04) != 0);
		Boolean hasRuns = ((recordData[2] & 0x08) != 0);
		Int32 offset = 3 + (hasRuns ? 2 : 0) + (hasExtension ? 4 : 0);
		Int32 count = Math.Min(remaining, (payloadLength - offset) / (compressed ? 1 : 2));
		// Negative only when payloadLength is below the header size.
		if (count < 0)
		{
			return (null);
		}
		String text = StringCodec.ReadFlaggedUtf16(recordData, offset, compressed, count);
		remaining -= count;
		// Text that does not fit continues in records of type 60 or 519. Each one has its own flag
		// byte at 0, so its characters start at offset 1. Any other record type is rewound, and
		// the text read so far is returned.
		while (remaining > 0)
		{
			recordId = stream.ReadRecordType(headerBuffer);
			if (recordId != 60 && recordId != 519)
			{
				stream.Skip(-2);
				return (text);
			}
			ReadPayload(stream);
			compressed = (recordData[0] & 0x01) == 0;
			offset = 1;
			count = (payloadLength - offset) / (compressed ? 1 : 2);
			text += StringCodec.ReadFlaggedUtf16(recordData, offset, compressed, count);
			remaining -= count;
		}
		return (text);
	}
	/// <summary>
	/// Range rows are at 0 and 2, and the first and last columns are single bytes at 4 and 5. The
	/// formula bytes run from offset 12 to the end, so payloadLength must be at least 12; a shorter
	/// payload gives a negative array size, which throws. The block is attached with true, and the
	/// cell's formula is marked as an array.
	/// </summary>
	void SendMessage(EvaluationContext cell, RecordStream2 stream)
	{
		ReadPayload(stream);
		CellRange range = default(CellRange);
		range.FirstRow = BitConverter.ToUInt16(recordData, 0);
		range.LastRow = BitConverter.ToUInt16(recordData, 2);
		range.FirstColumn = recordData[4];
		range.LastColumn = recordData[5];
		Byte[] formulaData = new Byte[payloadLength - 12];
		Array.Copy(recordData, 12, formulaData, 0, formulaData.Length);
		cell.AttachBlock(new CellStyleBlock(range, true, formulaData));
		cell.GetFormula().SetIsArray(true);
	}
	void ReadResponse(EvaluationContext cell, RecordStream2 stream)
	{
		ReadPayload(stream);
		DataTableRecord table = new DataTableRecord();
		CellRange range = default(CellRange);
		range.FirstRow = BitConverter.ToUInt16(recordData, 0);
		range.LastRow = BitConverter.ToUInt16(recordData, 2);
		range.FirstColumn = recordData[4];
		range.LastColumn = recordData[5];
		table.Range = range;
		// The option byte selects the table kind. A two-input table stores the column-input cell
		// at 8 and 10 and the row-input cell at 12 and 14. A one-input table stores a single cell
		// at 8 and 10.
		table.SetOptions(recordData[6]);
		if (table.IsTwoInput())
		{
			table.ColumnInputRow = BitConverter.ToUInt16(recordData, 8);
			table.ColumnInputColumn = BitConverter.ToUInt16(recordData, 10);
			table.RowInputRow = BitConverter.ToUInt16(recordData, 12);
			table.RowInputColumn = BitConverter.ToUInt16(recordData, 14);
		}
		else if (table.IsRowInput())
		{
			table.RowInputRow = BitConverter.ToUInt16(recordData, 8);
			table.RowInputColumn = BitConverter.ToUInt16(recordData, 10);
		}
		else
		{
			table.ColumnInputRow = BitConverter.ToUInt16(recordData, 8);
			table.ColumnInputColumn = BitConverter.ToUInt16(recordData, 10);
		}
		cell.SetDataTable(table);
	}
	/// <summary>
	/// Same range layout as SendMessage, but the formula starts at offset 8, the block is attached
	/// with false, and the formula is not marked as an array.
	/// </summary>
	void SendRawMessage(EvaluationContext cell, RecordStream2 stream)
	{
		ReadPayload(stream);
		CellRange range = default(CellRange);
		range.FirstRow = BitConverter.ToUInt16(recordData, 0);
		range.LastRow = BitConverter.ToUInt16(recordData, 2);
		range.FirstColumn = recordData[4];
		range.LastColumn = recordData[5];
		Byte[] formulaData = new Byte[payloadLength - 8];
		Array.Copy(recordData, 8, formulaData, 0, formulaData.Length);
		cell.AttachBlock(new CellStyleBlock(range, false, formulaData));
	}
	/// <summary>
	/// Byte 7 chooses how byte 6 is used: as an error code when it is nonzero, otherwise as a
	/// boolean where any nonzero value is true.
	/// </summary>
	void ReadFlag(RecordStream2 stream)
	{
		ReadPayload(stream);
		UInt16 row = BitConverter.ToUInt16(recordData, 0);
		Byte column = recordData[2];
		UInt16 styleIndex = BitConverter.ToUInt16(recordData, 4);
		Byte value = recordData[6];
		Byte isError = recordData[7];
		EvaluationContext cell = FindNode(row, column);
		cell.SetStyleIndex(styleIndex);
		if (isError != 0)
		{
			cell.SetValue(ErrorConverter.FromCode(value));
			return;
		}
		Boolean flag;
		if (value != 0)
		{
			flag = true;
		}
		else
		{
			flag = false;
		}
		cell.SetValue(flag);
	}
	/// <summary>
	/// Creates the cell only to give it a style index; no value is set.
	/// </summary>
	void ReadCell(RecordStream2 stream)
	{
		ReadPayload(stream);
		UInt16 row = BitConverter.ToUInt16(recordData, 0);
		Byte column = recordData[2];
		UInt16 styleIndex = BitConverter.ToUInt16(recordData, 4);
		EvaluationContext cell = FindNode(row, column);
		cell.SetStyleIndex(styleIndex);
	}
	void ReadTwoValues(RecordStream2 stream)
	{
		ReadPayload(stream);
		// Two codes at offsets 0 and 2 become the default and system country settings.
		workbook.GetBook().GetRegionalSettings().SetDefaultCountry(ToItemType(BitConverter.ToUInt16(recordData, 0)));
		workbook.GetBook().GetRegionalSettings().SetSystemCountry(ToItemType(BitConverter.ToUInt16(recordData, 2)));
	}
	/// <summary>
	/// Codes not listed here, like 0, map to Unknown.
	/// </summary>
	CalculationSettings ToItemType(Int32 code)
	{
		switch (code)
		{
		case 0: return (CalculationSettings.Unknown);
		case 1: return (CalculationSettings.UnitedStates);
		case 2: return (CalculationSettings.Canada);
		case 3: return (CalculationSettings.LatinAmerica);
		case 7: return (CalculationSettings.Russia);
		case 20: return (CalculationSettings.Egypt);
		case 30: return (CalculationSettings.Greece);
		case 31: return (CalculationSettings.Netherlands);
		case 32: return (CalculationSettings.Belgium);
		case 33: return (CalculationSettings.France);
		case 34: return (CalculationSettings.Spain);
		case 36: return (CalculationSettings.Hungary);
		case 39: return (CalculationSettings.Italy);
		case 41: return (CalculationSettings.Switzerland);
		case 43: return (CalculationSettings.Austria);
		case 44: return (CalculationSettings.UnitedKingdom);
		case 45: return (CalculationSettings.Denmark);
		case 46: return (CalculationSettings.Sweden);
		case 47: return (CalculationSettings.Norway);
		case 48: return (CalculationSettings.Poland);
		case 49: return (CalculationSettings.Germany);
		case 52: return (CalculationSettings.Mexico);
		case 55: return (CalculationSettings.Brazil);
		case 61: return (CalculationSettings.Australia);
		case 64: return (CalculationSettings.NewZealand);
		case 66: return (CalculationSettings.Thailand);
		case 81: return (CalculationSettings.Japan);
		case 82: return (CalculationSettings.Korea);
		case 84: return (CalculationSettings.Vietnam);
		case 86: return (CalculationSettings.China);
		case 90: return (CalculationSettings.Turkey);
		case 91: return (CalculationSettings.India);
		case 213: return (CalculationSettings.Algeria);
		case 216: return (CalculationSettings.Tunisia);
		case 218: return (CalculationSettings.Libya);
		case 351: return (CalculationSettings.Portugal);
		case 354: return (CalculationSettings.Iceland);
		case 358: return (CalculationSettings.Finland);
		case 420: return (CalculationSettings.CzechRepublic);
		case 886: return (CalculationSettings.Taiwan);
		case 961: return (CalculationSettings.Lebanon);
		case 962: return (CalculationSettings.Jordan);
		case 963: return (CalculationSettings.Syria);
		case 964: return (CalculationSettings.Iraq);
		case 965: return (CalculationSettings.Kuwait);
		case 966: return (CalculationSettings.SaudiArabia);
		case 971: return (CalculationSettings.UnitedArabEmirates);
		case 972: return (CalculationSettings.Israel);
		case 974: return (CalculationSettings.Qatar);
		case 981: return (CalculationSettings.Iran);
		}
		return (CalculationSettings.Unknown);
	}
	void ReadItemList(RecordStream2 stream, ushort[] columnStyles)
	{
		ReadPayload(stream);
		Int32 row = BitConverter.ToUInt16(recordData, 0);
		Byte firstColumn = recordData[2];
		SeekNode(row);
		UInt16 rowStyle = (UInt16)currentNode.GetStyleIndex();
		// Style indices start at offset 4, two bytes each. With recordData.Length 16 the bound is
		// 16/2-3 = 5 entries, and the loop also stops before columns past the end of columnStyles.
		// A cell is created only when its style differs from the one it would inherit: the row's
		// style, or the column's style when the row style is 15.
		for (Int32 index = 0; index < ((recordData.Length / 2) - 3) && (firstColumn + index) < columnStyles.Length; index++)
		{
			UInt16 styleIndex = BitConverter.ToUInt16(recordData, 4 + (2 * index));
			if (rowStyle != 15)
			{
				if (styleIndex == rowStyle)
				{
					continue;
				}
			}
			else
			{
				if (styleIndex == columnStyles[firstColumn + index])
				{
					continue;
				}
			}
			EvaluationContext cell = FindNode(row, (firstColumn + index));
			cell.SetStyleIndex(styleIndex);
		}
	}
	/// <summary>
	/// Byte 0 holds the level and offset 2 the value. They are applied only when the next record is
	/// not 128, and that next record is always rewound.
	/// </summary>
	void ReadFrame(RecordStream2 stream)
	{
		ReadPayload(stream);
		Byte level = recordData[0];
		UInt16 value = BitConverter.ToUInt16(recordData, 2);
		UInt16 nextRecord = stream.ReadRecordType(headerBuffer);
		if (nextRecord != 128)
		{
			container.SetFrameLevel(level);
			container.FrameValue = value;
		}
		stream.Skip(-2);
	}
	void ProcessStatus(RecordStream2 stream)
	{
		ReadPayload(stream);
		UInt16 width = BitConverter.ToUInt16(recordData, 0);
		// A width of 8 leaves the default width unchanged. Otherwise width*8 pixels become
		// characters: pixels/12 below 12 pixels, else (pixels-5)/7. For example, width 10 gives 80
		// pixels and 75/7 ≈ 10.71.
		if (width != 8)
		{
			Int32 pixels = width * 8;
			double characters = 0.0;
			if (pixels < 12)
			{
				characters = (double)pixels / 12.0;
			}
			else
			{
				characters = (double)(pixels - 5) / 7.0;
			}
			container.GetColumns().SetDefaultWidth(characters);
		}
		// A following record of type 512 is consumed here; any other type is rewound.
		recordId = stream.ReadRecordType(headerBuffer);
		if (recordId != 512)
		{
			stream.Skip(-2);
			return;
		}
		ReadPayload(stream);
	}
	void ReadItemRecord(RecordStream2 stream)
	{
		ReadPayload(stream);
		UInt16 rowIndex = BitConverter.ToUInt16(recordData, 0);
		UInt16 height;
		// When bit 15 of the height word is set, it is masked off, leaving the height in the low
		// 15 bits.
		if ((recordData[7] & 0x80) != 0)
		{
			height = (UInt16)(BitConverter.ToUInt16(recordData, 6) & 0x7FFF);
		}
		else
		{
			height = BitConverter.ToUInt16(recordData, 6);
		}
		RowBlock row = cursor.FindOrInsertBlock(rowIndex, false, false);
		row.SetHeight(height);
		UInt32 options = BitConverter.ToUInt32(recordData, 12);
		// Any of the top four option bits are moved down 16 places, to bits 12–15, and cleared at
		// the top. For example, 0x10000000 becomes 0x1000.
		if ((options & 0xF0000000) != 0)
		{
			options = (UInt32)((options & 0xF0000000) >> 16 | options & 0x0FFFFFFF);
		}
		// Without bit 0x100, the low four bits are cleared and 0x100 is set.
		if ((options & 0x100) == 0)
		{
			options &= 0xFFFFFFF0;
			options |= 0x100;
		}
		if ((options & 0x0FFF0000) == 0)
		{
			// 983040 is 0xF0000; it sets bits 16–19 when bits 16–27 are all zero.
			options |= 983040;
		}
		if (height == 0)
		{
			// A zero height also sets bit 0x20.
			options |= 32;
		}
		row.SetOptions((Int32)options);
		if (row.GetOutlineLevel() > container.GetMaxRowOutlineLevel())
		{
			container.SetMaxRowOutlineLevel(row.GetOutlineLevel());
		}
	}
	/// <summary>
	/// First and last column are at 0 and 2, and columnStyles must hold at least 256 entries. When
	/// the last column is below 256, each column in the range, capped at 255, loads the payload and
	/// records its style. Otherwise the payload configures the default column from firstColumn on,
	/// and every column from there to 255 takes its style.
	/// </summary>
	void ReadSlots(RecordStream2 stream, ushort[] columnStyles)
	{
		ReadPayload(stream);
		UInt16 firstColumn = BitConverter.ToUInt16(recordData, 0);
		UInt16 lastColumn = BitConverter.ToUInt16(recordData, 2);
		if (lastColumn < 0x100)
		{
			for (Int32 column = firstColumn; column <= lastColumn && column <= 255; column++)
			{
				CellContext info = container.GetColumns().GetColumn(column);
				info.Load(recordData);
				if (info.GetOutlineLevel() > container.GetMaxColumnOutlineLevel())
				{
					container.SetMaxColumnOutlineLevel(info.GetOutlineLevel());
				}
				columnStyles[column] = (UInt16)info.GetStyleIndex();
			}
			return;
		}
		container.GetColumns().GetDefaultColumn().Load(recordData);
		container.GetColumns().GetDefaultColumn().SetFirstColumn((Int32)firstColumn);
		for (Int32 column = firstColumn; column <= 255; column++)
		{
			columnStyles[column] = (UInt16)container.GetColumns().GetDefaultColumn().GetStyleIndex();
		}
	}
	void ReadName(RecordStream2 stream)
	{
		ReadPayload(stream);
		UInt16 row = BitConverter.ToUInt16(recordData, 0);
		Byte column = recordData[2];
		UInt16 styleIndex = BitConverter.ToUInt16(recordData, 4);
		// Offset 6 holds the character count and byte 8 the encoding. Zero means one byte per
		// character read from offset 9; otherwise the text is UTF-16LE taking length*2 bytes. A
		// count of 0 gives empty text.
		Int32 length = BitConverter.ToUInt16(recordData, 6);
		String text;
		if (length > 0)
		{
			if (recordData[8] == 0)
			{
				text = StringCodec.ReadUtf16Chars(recordData, 9, length);
			}
			else
			{
				text = Encoding.Unicode.GetString(recordData, 9, length * 2);
			}
		}
		else
		{
			text = "";
		}
		EvaluationContext cell = FindNode(row, column);
		cell.SetStyleIndex(styleIndex);
		cell.SetText(text);
	}
}
