/*
 * Builds records under one record code whose body starts with the bytes 123 and 8. One overload
 * writes a fixed 18-byte record carrying a single value at offset 16. The other sizes the buffer
 * from its fixed fields plus the builder's records, then lays out a cell's condition settings in
 * order and ends with the format bytes.
 */
using System;
using System.Text;

internal class SheetRecordWriter : BiffRecord3
{
	internal SheetRecordWriter()
	{
		this.SetCode((short)2171);
	}

	internal void WriteRecord(RecordBuilder builder)
	{
		Cell cell = builder.input;
		// The length is 18 + 8 + 17 bytes plus the builder's size when records exist, e.g. a size
		// of 10 gives 53.
		int num = 18;
		int num2 = 0;
		num += 8;
		if (builder.records != null)
		{
			num += builder.Size();
		}
		num += 17;
		this.SetLength((short)num);
		this.buffer = new byte[num];
		this.buffer[0] = 123;
		this.buffer[1] = 8;
		num2 = 12;
		num2 += 4;
		Array.Copy(BitConverter.GetBytes((short)builder.offset), 0, this.buffer, num2, 2);
		num2 += 2;
		Array.Copy(BitConverter.GetBytes((short)builder.stage), 0, this.buffer, num2, 2);
		num2 += 2;
		// The cell's operator is used only when its condition type is 0; otherwise the default
		// operator is encoded.
		CriterionOperator criterionOperator = cell.GetConditionType() == 0 ? cell.GetOperator() : CriterionOperator.Default;
		this.buffer[num2] = BiffRecordType.ToOperatorCode(criterionOperator);
		num2++;
		this.buffer[num2] = (byte)PacketWriter.GetFormatCode(cell);
		num2++;
		Array.Copy(BitConverter.GetBytes((ushort)cell.GetPriority()), 0, this.buffer, num2, 2);
		num2 += 2;
		// Bit 1 of this flags byte is always set, and bit 2 is added for stop-if-true.
		this.buffer[num2] = 1;
		if (cell.IsStopIfTrue())
		{
			this.buffer[num2] |= 2;
		}
		num2++;
		// A 1 byte marks the records that follow it. Without records the byte stays 0 and is
		// skipped, so the format still starts one byte later.
		if (builder.records != null)
		{
			this.buffer[num2] = 1;
			num2++;
			num2 = PacketWriter.WriteRecords(builder.context, builder.records, this.buffer, num2);
		}
		else
		{
			num2++;
		}
		num2 = PacketWriter.WriteFormat(cell, this.buffer, num2);
	}

	/// <summary>
	/// Byte 12 is set to 1 and the value is stored as an unsigned 16-bit number at offset 16.
	/// </summary>
	internal void WriteRecord(int value)
	{
		this.SetLength((short)18);
		this.buffer = new byte[(int)this.GetLength()];
		this.buffer[0] = 123;
		this.buffer[1] = 8;
		this.buffer[12] = 1;
		Array.Copy(BitConverter.GetBytes((ushort)value), 0, this.buffer, 16, 2);
	}
}
