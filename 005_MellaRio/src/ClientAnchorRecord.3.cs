/*
 * Holds an anchor that places a drawing object from a start cell to an end cell, each with an
 * offset, and converts it to and from a record body. Each row or column shares one 32-bit value
 * with its offset: the index sits in the low 16 bits and the offset in the high 16 bits. The body
 * has a full 18-byte layout with flags and four values, and a compact 8-byte layout with only the
 * start column and start row. ReadBody picks the layout from the record length, and WriteBody
 * picks it from the compact field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[MsoRecordAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtClientAnchor)]
internal class ClientAnchorRecord : MsoRecord
{
	/// <summary>
	/// Raw flag word. WriteBody overwrites bits 0 and 1 from the two inverted fields, and all other
	/// bits keep whatever was read or set.
	/// </summary>
	private ushort flags;

	/// <summary>
	/// Stored inverted: true means the object does not move with its cells. It travels in bit 0 of
	/// flags, and notSizeWithCells travels in bit 1.
	/// </summary>
	private bool notMoveWithCells;

	private bool notSizeWithCells;

	/// <summary>
	/// Selects the 8-byte layout. ReadBody sets it from the record length, so parsed records keep
	/// their original form when written.
	/// </summary>
	private bool compact;

	private int startRow;

	private int startRowOffset;

	private int endRow;

	private int endRowOffset;

	private int startColumn;

	private int startColumnOffset;

	private int endColumn;

	private int endColumnOffset;

	private bool extraFlag;

	public ushort Flags()
	{
		return flags;
	}

	public void SetFlags(ushort value)
	{
		flags = value;
	}

	/// <summary>
	/// Inverts the stored field, so a new anchor, whose field defaults to false, reports that it
	/// sizes with cells.
	/// </summary>
	public bool GetSizeWithCells()
	{
		return !notSizeWithCells;
	}

	public void SetSizeWithCells(bool value)
	{
		notSizeWithCells = !value;
	}

	public bool GetMoveWithCells()
	{
		return !notMoveWithCells;
	}

	public void SetMoveWithCells(bool value)
	{
		notMoveWithCells = !value;
	}

	public int GetStartColumn()
	{
		return startColumn;
	}

	public void SetStartColumn(int value)
	{
		startColumn = value;
	}

	public int GetEndColumn()
	{
		return endColumn;
	}

	public void SetEndColumn(int value)
	{
		endColumn = value;
	}

	public int GetStartRow()
	{
		return startRow;
	}

	public void SetStartRow(int value)
	{
		startRow = value;
	}

	public int GetEndRow()
	{
		return endRow;
	}

	public void SetEndRow(int value)
	{
		endRow = value;
	}

	public int GetStartColumnOffset()
	{
		return startColumnOffset;
	}

	public void SetStartColumnOffset(int value)
	{
		startColumnOffset = value;
	}

	public int GetStartRowOffset()
	{
		return startRowOffset;
	}

	public void SetStartRowOffset(int value)
	{
		startRowOffset = value;
	}

	public int GetEndColumnOffset()
	{
		return endColumnOffset;
	}

	public void SetEndColumnOffset(int value)
	{
		endColumnOffset = value;
	}

	public int GetEndRowOffset()
	{
		return endRowOffset;
	}

	public void SetEndRowOffset(int value)
	{
		endRowOffset = value;
	}

	public bool IsCompact()
	{
		return compact;
	}

	public void SetCompact(bool value)
	{
		compact = value;
	}

	public bool GetExtraFlag()
	{
		return extraFlag;
	}

	public void SetExtraFlag(bool value)
	{
		extraFlag = value;
	}

	public ClientAnchorRecord(MsoRecord parent)
		: base(parent)
	{
	}

	public ClientAnchorRecord(MsoRecord parent, byte[] data, int offset)
		: base(parent, data, offset)
	{
	}

	public override void WriteBody(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
	{
		uint startRowValue = 0u;
		uint endRowValue = 0u;
		uint startColumnValue = 0u;
		uint endColumnValue = 0u;
		// The index goes into the low 16 bits and the offset, shifted left by 16, into the high 16
		// bits. For example, row 3 with offset 128 gives 128 << 16 | 3 = 8388611.
		BiffRecordRaw.cui(ref startRowValue, 65535u, (uint)startRow);
		BiffRecordRaw.cui(ref startRowValue, 4294901760u, (uint)(startRowOffset << 16));
		BiffRecordRaw.cui(ref endRowValue, 65535u, (uint)endRow);
		BiffRecordRaw.cui(ref endRowValue, 4294901760u, (uint)(endRowOffset << 16));
		BiffRecordRaw.cui(ref startColumnValue, 65535u, (uint)startColumn);
		BiffRecordRaw.cui(ref startColumnValue, 4294901760u, (uint)(startColumnOffset << 16));
		BiffRecordRaw.cui(ref endColumnValue, 65535u, (uint)endColumn);
		BiffRecordRaw.cui(ref endColumnValue, 4294901760u, (uint)(endColumnOffset << 16));
		if (!compact)
		{
			m_iLength = 18;
			// The two bits are taken from the fields here, so any values for bits 0 and 1 passed
			// through SetFlags are replaced at write time.
			SetBitInVar(ref flags, notMoveWithCells, 0);
			SetBitInVar(ref flags, notSizeWithCells, 1);
			MsoRecord.fdy(stream, flags);
			MsoRecord.fdy(stream, startColumnValue);
			MsoRecord.fdy(stream, startRowValue);
			MsoRecord.fdy(stream, endColumnValue);
			MsoRecord.fdy(stream, endRowValue);
			return;
		}
		// The compact form writes only the start column and start row. The flags and end values
		// are left out.
		m_iLength = 8;
		MsoRecord.fdy(stream, startColumnValue);
		MsoRecord.fdy(stream, startRowValue);
	}

	public override void ReadBody(Stream stream)
	{
		// Any length other than 8 is read as the full 18-byte layout.
		compact = m_iLength == 8;
		uint startRowValue = 0u;
		uint endRowValue = 0u;
		uint startColumnValue = 0u;
		uint endColumnValue = 0u;
		// In compact form the end values stay 0, so end row, end column and their offsets all come
		// out 0. The flags fields keep their previous values.
		if (compact)
		{
			startColumnValue = MsoRecord.fec(stream);
			startRowValue = MsoRecord.fec(stream);
		}
		else
		{
			flags = MsoRecord.__n6b86b273ff34fce19d6b804e(stream);
			notMoveWithCells = BiffRecordRaw.GetBitFromVar(flags, 0);
			notSizeWithCells = BiffRecordRaw.GetBitFromVar(flags, 1);
			startColumnValue = MsoRecord.fec(stream);
			startRowValue = MsoRecord.fec(stream);
			endColumnValue = MsoRecord.fec(stream);
			endRowValue = MsoRecord.fec(stream);
		}
		// Each value is unpacked with the low 16 bits as the index and the high 16 bits, shifted
		// right by 16, as the offset. For example, 8388611 yields row 3 with offset 128.
		startRow = (int)BiffRecordRaw.cui(startRowValue, 65535u);
		startRowOffset = (int)(BiffRecordRaw.cui(startRowValue, 4294901760u) >> 16);
		endRow = (int)BiffRecordRaw.cui(endRowValue, 65535u);
		endRowOffset = (int)(BiffRecordRaw.cui(endRowValue, 4294901760u) >> 16);
		startColumn = (int)BiffRecordRaw.cui(startColumnValue, 65535u);
		startColumnOffset = (int)(BiffRecordRaw.cui(startColumnValue, 4294901760u) >> 16);
		endColumn = (int)BiffRecordRaw.cui(endColumnValue, 65535u);
		endColumnOffset = (int)(BiffRecordRaw.cui(endColumnValue, 4294901760u) >> 16);
	}

	/// <summary>
	/// This must agree with the m_iLength that WriteBody sets for the same compact setting.
	/// </summary>
	public override int GetRecordSize(ExcelVersion version)
	{
		if (!compact)
		{
			return 18;
		}
		return 8;
	}
}
