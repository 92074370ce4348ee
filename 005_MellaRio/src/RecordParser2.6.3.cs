/*
 * Decodes fixed-layout binary record payloads read into the shared buffer pdf by ReadPayload, and
 * writes a style index plus a numeric or shared-string value to the node returned by FindNode.
 * Packed 32-bit numbers are unpacked from their flag bits.
 */
using System;
using System.Text;

internal partial class RecordParser2
{
	private void ApplyFixedRecord(RecordStream2 stream)
	{
		this.ReadPayload(stream);
		// Payload layout: bytes 0-1 and byte 2 locate the node, bytes 4-5 hold the style, and
		// bytes 6-13 hold a full double. Byte 3 is not read.
		ushort aCell = BitConverter.ToUInt16(this.pdf, 0);
		byte aRow = this.pdf[2];
		ushort styleIndex = BitConverter.ToUInt16(this.pdf, 4);
		double aNumber = BitConverter.ToDouble(this.pdf, 6);
		EvaluationContext cell = this.FindNode((int)aCell, (int)aRow);
		cell.ᜀ((int)styleIndex);
		cell.ᜂ(aNumber);
	}

	private void ApplyPercentRecord(RecordStream2 stream)
	{
		this.ReadPayload(stream);
		ushort aCell = BitConverter.ToUInt16(this.pdf, 0);
		byte aRow = this.pdf[2];
		ushort styleIndex = BitConverter.ToUInt16(this.pdf, 4);
		int rkValue = BitConverter.ToInt32(this.pdf, 6);
		double aNumber;
		// When bit 1 is set, the upper 30 bits are a signed integer. For example, 402 becomes 402
		// >> 2 = 100.
		if ((rkValue & 2) != 0)
		{
			aNumber = (double)(rkValue >> 2);
		}
		else
		{
			// Otherwise the upper 30 bits become the high half of a double whose low 32 bits are
			// zero.
			long value = (long)((ulong)rkValue & 4294967292uL) << 32;
			aNumber = BitConverter.Int64BitsToDouble(value);
		}
		// When bit 0 is set, the value is divided by 100. For example, 403 decodes to 100, then to
		// 1.0.
		if ((rkValue & 1) != 0)
		{
			aNumber /= 100.0;
		}
		EvaluationContext cell = this.FindNode((int)aCell, (int)aRow);
		cell.ᜀ((int)styleIndex);
		cell.ᜂ(aNumber);
	}

	private void ApplyRecordList(RecordStream2 stream)
	{
		this.ReadPayload(stream);
		ushort aCell = BitConverter.ToUInt16(this.pdf, 0);
		this.SeekNode((int)aCell);
		ushort aRow = BitConverter.ToUInt16(this.pdf, 2);
		// The six-byte entries start at offset 4. For example, a payloadLength of 18 gives
		// (18-6)/6 = 2 entries.
		int count = (int)((this.payloadLength - 6) / 6);
		for (int index = 0; index < count; index++)
		{
			ushort styleIndex = BitConverter.ToUInt16(this.pdf, 4 + 6 * index);
			int rkValue = BitConverter.ToInt32(this.pdf, 6 + 6 * index);
			double aNumber;
			if ((rkValue & 2) != 0)
			{
				aNumber = (double)(rkValue >> 2);
			}
			else
			{
				long value = (long)((ulong)rkValue & 4294967292uL) << 32;
				aNumber = BitConverter.Int64BitsToDouble(value);
			}
			if ((rkValue & 1) != 0)
			{
				aNumber /= 100.0;
			}
			EvaluationContext cell = this.FindNode((int)aCell, aRow + index);
			cell.ᜀ((int)styleIndex);
			cell.ᜂ(aNumber);
		}
	}

	private void RegisterIndexedRecord(RecordStream2 stream)
	{
		this.ReadPayload(stream);
		ushort aCell = BitConverter.ToUInt16(this.pdf, 0);
		byte aRow = this.pdf[2];
		ushort styleIndex = BitConverter.ToUInt16(this.pdf, 4);
		int sharedStringIndex = BitConverter.ToInt32(this.pdf, 6);
		EvaluationContext cell = this.FindNode((int)aCell, (int)aRow);
		cell.ᜀ((int)styleIndex);
		this.container.ᜯ().ᜀ(cell, sharedStringIndex);
	}

	private void ReadNameEntry(RecordStream2 stream)
	{
		this.ReadPayload(stream);
		this.archive.gwj().ᜀ(this.pdf);
		this.recordId = stream.ᜀ(this.headerBuffer);
		// A following record is consumed here only if its id is 2048; any other id calls
		// stream.ᜁ(-2) and returns.
		if (this.recordId != 2048)
		{
			stream.ᜁ(-2);
			return;
		}
		this.ReadPayload(stream);
		if (this.archive.gwj().Count == 0)
		{
			return;
		}
		CellFormatting entry = this.archive.gwj().ᜁ(this.archive.gwj().Count - 1);
		// The text is decoded as UTF-16 starting at byte 10, leaving out the last 2 bytes.
		entry.ᜂ(Encoding.Unicode.GetString(this.pdf, 10, this.pdf.Length - 12));
	}
}
