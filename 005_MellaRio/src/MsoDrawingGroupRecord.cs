/*
 * Fixed eight-byte drawing record that reads and writes two fields in the same order: an unsigned
 * 32-bit shape id, then a signed 32-bit count. A new record starts with instance 1, and the two
 * properties read and write the fields directly.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using System;
using System.Collections.Generic;
using System.IO;

[CLSCompliant(false), MsoRecordAttribute(MsoRecords.msofbtDg)]
internal partial class MsoDrawingGroupRecord : BiffRecordBase2
{
	public MsoDrawingGroupRecord(BiffRecordBase2 prev) : base(prev)
	{
		SetInstance(1);
	}

	public MsoDrawingGroupRecord(BiffRecordBase2 GenericHeader, byte[] buf, int position) : base(GenericHeader, buf, position)
	{
	}

	public uint LastShapeId
	{
		get
		{
			return mSPID;
		}
		set
		{
			mSPID = value;
		}
	}

	public int ShapeCount
	{
		get
		{
			return cDgSaved;
		}
		set
		{
			cDgSaved = value;
		}
	}

	public override void WriteContent(Stream stream, int continueBytes, List<int> ignoreList, List<List<BiffRecordRaw>> ignoreCells)
	{
		// The length is set to the eight bytes written below, which keeps it in step with GetSize.
		m_iLength = 8;
		BiffRecordBase2.WriteUInt32(stream, mSPID);
		BiffRecordBase2.WriteInt32(stream, cDgSaved);
	}

	public override void ReadContent(Stream stream)
	{
		mSPID = BiffRecordBase2.ReadUInt32(stream);
		cDgSaved = BiffRecordBase2.ReadInt32(stream);
	}

	public override int GetSize(ExcelVersion version)
	{
		return 8;
	}
}
