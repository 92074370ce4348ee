/*
 * Holds a drawing child anchor as four integer coordinates and moves them between the record and a
 * stream. ReadBody reads left, top, right and bottom with dvr, and WriteBody writes them in the
 * same order with dvo, so the two stay in step.
 */
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using System;
using System.Collections.Generic;
using System.IO;

[MsoRecordType(MsoRecords.msofbtChildAnchor)]
[CLSCompliant(false)]
internal class ChildAnchorRecord : BiffRecordBase
{
	private int left;

	private int top;

	private int right;

	private int bottom;

	public int Left
	{
		get
		{
			return left;
		}
		set
		{
			left = value;
		}
	}

	public int Top
	{
		get
		{
			return this.top;
		}
		set
		{
			this.top = value;
		}
	}

	public int Right
	{
		get
		{
			return this.right;
		}
		set
		{
			this.right = value;
		}
	}

	public int Bottom
	{
		get
		{
			return bottom;
		}
		set
		{
			bottom = value;
		}
	}

	public ChildAnchorRecord(BiffRecordBase parent)
		: base(parent)
	{
	}

	public ChildAnchorRecord(BiffRecordBase parent, byte[] data, int offset)
		: base(parent, data, offset)
	{
	}

	public override void WriteBody(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
	{
		// The body length is fixed at 16 whatever the coordinate values. The write order must
		// match the read order in ReadBody.
		m_iLength = 16;
		BiffRecordBase.dvo(stream, this.left);
		BiffRecordBase.dvo(stream, this.top);
		BiffRecordBase.dvo(stream, this.right);
		BiffRecordBase.dvo(stream, this.bottom);
	}

	public override void ReadBody(Stream stream)
	{
		this.left = BiffRecordBase.dvr(stream);
		this.top = BiffRecordBase.dvr(stream);
		this.right = BiffRecordBase.dvr(stream);
		this.bottom = BiffRecordBase.dvr(stream);
	}
}
