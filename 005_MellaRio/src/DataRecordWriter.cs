/*
 * Builds and writes the records for chart series data, labels, formatting and value references,
 * all under one record code set in the constructor. The buffer-based methods fill an 8-byte body:
 * byte 0 is an id, byte 1 is 1 when no payload follows or 2 when payload bytes are copied in from
 * offset 6. WriteValueRecord instead writes code, length and fields straight to the writer.
 * WriteEntry drives one series: the title record and its text first, then the value records with
 * ids 1, 2 and 3, in that order.
 */
using System;
using System.Text;

internal class DataRecordWriter : BiffRecord3
{
	internal DataRecordWriter()
	{
		this.SetCode((short)4177);
	}

	/// <summary>
	/// Sets byte 1 to 1, like the empty record, and also sets byte 2.
	/// </summary>
	internal void SetDefaultRecord()
	{
		this.SetLength((short)8);
		this.buffer = new byte[8];
		this.buffer[1] = 1;
		this.buffer[2] = 1;
	}

	internal void WriteRecord(int id)
	{
		this.SetLength((short)8);
		this.buffer = new byte[8];
		this.buffer[0] = (byte)id;
		this.buffer[1] = 1;
	}

	internal void WriteEmptyRecord()
	{
		this.SetLength((short)8);
		this.buffer = new byte[8];
		this.buffer[1] = 1;
	}

	/// <summary>
	/// A null payload gives the 8-byte empty form. Otherwise the length is six header bytes plus
	/// the payload, e.g. 5 bytes gives 11, with byte 1 set to 2.
	/// </summary>
	internal void WriteData(byte[] data)
	{
		if (data == null)
		{
			this.SetLength((short)8);
			this.buffer = new byte[8];
			this.buffer[1] = 1;
		}
		else
		{
			this.SetLength((short)((int)data.Length + 6));
			this.buffer = new byte[(int)this.GetLength()];
			this.buffer[1] = 2;
			Array.Copy(data, 0, this.buffer, 6, data.Length);
		}
	}

	/// <summary>
	/// The length is 6 plus 2 when there is no data, or 6 plus the data length, e.g. 3 bytes gives
	/// 9. Byte 2 marks that a format index is stored in bytes 4 and 5.
	/// </summary>
	internal void WriteCellRecord(ChartNode node, RowCollection rows, Session session, byte[] data)
	{
		this.SetLength((short)6);
		if (data == null || data.Length == 0)
		{
			this.SetLength((short)(this.GetLength() + 2));
		}
		else
		{
			this.SetLength((short)(this.GetLength() + data.Length));
		}
		this.buffer = new byte[(int)this.GetLength()];
		this.buffer[1] = 1;
		// Formatting is written only unless the value is both source-linked and shown as a
		// percentage.
		if (!node.IsSourceLinked() || !node.IsPercentageShown())
		{
			if (node.GetNumberFormat() != null && node.GetNumberFormat() != "")
			{
				this.buffer[2] = 1;
				ushort num = (ushort)node.GetNumberFormatIndex();
				Array.Copy(BitConverter.GetBytes(num), 0, this.buffer, 4, 2);
			}
			else if (node.GetNumberFormatIndex() > 0)
			{
				this.buffer[2] = 1;
				Array.Copy(BitConverter.GetBytes(node.GetFormatIndex()), 0, this.buffer, 4, 2);
			}
			// A percentage with no explicit format still gets the flag, with byte 4 set to 9.
			if (node.IsPercentageShown() && this.buffer[2] != 1)
			{
				this.buffer[2] = 1;
				this.buffer[4] = 9;
			}
		}
		// Data overrides the flag in byte 1 set earlier, so byte 1 is 2 whenever a payload
		// follows.
		if (data != null && data.Length != 0)
		{
			this.buffer[1] = 2;
			Array.Copy(data, 0, this.buffer, 6, data.Length);
		}
	}

	/// <summary>
	/// Writes the record first and any title text after it. A null or empty title writes only the
	/// empty record, and a title of another type than string or byte[] writes nothing.
	/// </summary>
	internal void WriteEntryRecord(SheetRenderer2 renderer, CellValue2 value, RowCollection rows, int index, BinaryRecordWriter writer)
	{
		object obj = value.GetTitle();
		if (obj == null || (obj is string && (string)obj == ""))
		{
			this.SetLength((short)8);
			this.buffer = new byte[8];
			this.buffer[1] = 1;
			this.WriteTo(writer);
			return;
		}
		if (obj is string)
		{
			this.SetLength((short)8);
			this.buffer = new byte[8];
			this.buffer[1] = 1;
			this.WriteTo(writer);
			this.WriteText(rows.GetSession(), (string)obj, writer);
			return;
		}
		if (obj is byte[])
		{
			byte[] array = (byte[])obj;
			this.SetLength((short)(6 + array.Length));
			this.buffer = new byte[(int)this.GetLength()];
			this.buffer[1] = 2;
			Array.Copy(array, 0, this.buffer, 6, array.Length);
			this.WriteTo(writer);
			// The title bytes hold a sheet reference id at offset 3, the row at offset 5 and the
			// column at offset 7. The id is mapped to a sheet index, replacing the passed-in
			// index.
			int num = 2;
			int num2 = BitConverter.ToUInt16(array, num + 1);
			index = rows.GetReferences().GetSheetIndex(num2);
			// An index outside the sheet list falls back to the stored text; with no text, only
			// the record is written.
			if (index >= 0 && index < rows.Count)
			{
				WorksheetRecord worksheet = rows.GetWorksheet(index);
				Workbook2 cellTable = worksheet.GetCellTable();
				int row = BitConverter.ToUInt16(array, num + 3);
				byte column = array[num + 5];
				Cell3 cell = cellTable.GetCell(row, (int)column, false);
				string item = cell.FormatValue();
				this.WriteText(rows.GetSession(), item, writer);
			}
			else if (value.text != null)
			{
				this.WriteText(rows.GetSession(), value.text, writer);
			}
		}
	}

	/// <summary>
	/// Header fields take six bytes (id, a kind byte and four more), matching the buffer layout.
	/// For a missing cell, the kind byte is 0 for id 2 and 1 otherwise.
	/// </summary>
	internal void WriteValueRecord(byte id, Cell2 cell, int index, BinaryRecordWriter writer, int formatIndex)
	{
		writer.WriteShort(4177);
		if (cell == null)
		{
			writer.WriteShort(8);
			writer.Write(id);
			if (id == 2)
			{
				writer.Write((byte)0);
			}
			else
			{
				writer.Write((byte)1);
			}
			writer.WriteShort(0);
			writer.Write(0);
			return;
		}
		switch (cell.GetDataType())
		{
		case DataType3.Auto:
		case DataType3.Constant:
			writer.WriteShort(8);
			writer.Write(id);
			writer.Write((byte)1);
			writer.WriteShort(0);
			writer.Write(0);
			return;
		case DataType3.CellReference:
			writer.WriteShort(15);
			writer.Write(id);
			writer.Write((byte)2);
			// Only the id 1 record carries the format index; other ids write four zero bytes in
			// its place.
			if (id == 1)
			{
				writer.WriteShort(0);
				writer.Write((short)formatIndex);
			}
			else
			{
				writer.Write(0);
			}
			writer.Write(cell.ToBytes());
			return;
		case DataType3.AreaReference:
			writer.WriteShort(19);
			writer.Write(id);
			writer.Write((byte)2);
			if (id == 1)
			{
				writer.WriteShort(0);
				writer.Write((short)formatIndex);
			}
			else
			{
				writer.Write(0);
			}
			writer.Write(cell.ToBytes());
			return;
		// Here the length is computed from the encoded bytes instead of being fixed, and no format
		// index is written.
		case DataType3.Formula:
		case DataType3.Expression:
		{
			byte[] array = cell.ToBytes();
			writer.Write((short)(array.Length + 6));
			writer.Write(id);
			writer.Write((byte)2);
			writer.Write(0);
			writer.Write(array);
			return;
		}
		// Any other data type aborts with an exception.
		default:
			throw new Exception();
		}
	}

	internal void WriteEntry(SheetRenderer2 renderer, CellValue2 value, RowCollection rows, int index, BinaryRecordWriter writer)
	{
		this.WriteEntryRecord(renderer, value, rows, index, writer);
		this.WriteValueRecord(1, value.GetValues(), index, writer, value.numberFormatIndex);
		this.WriteValueRecord(2, value.GetCategories(), index, writer, 0);
		// Every entry writes three value records; for non-bubble charts id 3 is written as the
		// empty form.
		if (ColorGroup.IsBubbleType(value.GetChartType()))
		{
			this.WriteValueRecord(3, value.GetBubbleSizes(), index, writer, 0);
			return;
		}
		this.WriteValueRecord(3, null, index, writer, 0);
	}

	private void WriteText(Session session, string text, BinaryRecordWriter writer)
	{
		ValueWriter valueWriter = new ValueWriter(session, text);
		valueWriter.WriteTo(writer);
	}
}
