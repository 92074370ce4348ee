/*
 * Holds a drawing's last shape id and shape count, and reads and writes them as a fixed 8-byte
 * body: first the unsigned id, then the signed count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[MsoRecordAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtDg)]
internal class DrawingRecord2 : MsoRecord
{
	private uint lastShapeId;

	private int shapeCount;

	public uint GetLastShapeId()
	{
		return lastShapeId;
	}

	public void SetLastShapeId(uint value)
	{
		lastShapeId = value;
	}

	public int GetShapeCount()
	{
		return shapeCount;
	}

	public void SetShapeCount(int value)
	{
		shapeCount = value;
	}

	public DrawingRecord2(MsoRecord parent)
		: base(parent)
	{
		fdw(1);
	}

	public DrawingRecord2(MsoRecord parent, byte[] data, int offset)
		: base(parent, data, offset)
	{
	}

	public override void WriteBody(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
	{
		// The length is fixed at 8 to match GetRecordSize. The id is written before the count, and
		// ReadBody reads them back in that same order.
		m_iLength = 8;
		MsoRecord.fdy(stream, lastShapeId);
		MsoRecord.fdy(stream, shapeCount);
	}

	public override void ReadBody(Stream stream)
	{
		lastShapeId = MsoRecord.fec(stream);
		shapeCount = MsoRecord.feb(stream);
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		return 8;
	}
}
