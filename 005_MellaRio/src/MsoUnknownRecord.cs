/*
 * Keeps the body of an unrecognised drawing record as an opaque byte block. The read overload
 * loads m_iLength bytes from the stream into fbq, and the write overload copies those same bytes
 * back out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecord(MsoRecords.msoUnknown)]
[CLSCompliant(false)]
internal class MsoUnknownRecord : BiffRecord
{
	public MsoUnknownRecord(BiffRecord record) : base(record)
	{
	}

	public MsoUnknownRecord(BiffRecord record, byte[] arrRecord, int offset) : base(record, arrRecord, offset)
	{
	}

	public override void __n5feceb66ffc86f38d952786c(Stream stream)
	{
		// A zero or negative length leaves fbq unset, and the write overload then writes nothing.
		if (this.m_iLength <= 0)
		{
			return;
		}
		this.fbq = new byte[this.m_iLength];
		stream.Read(this.fbq, 0, this.m_iLength);
	}

	public override void __n5feceb66ffc86f38d952786c(Stream stream, int offset, List<int> indexs, List<List<BiffRecordRaw>> arrRecords)
	{
		if (this.m_iLength <= 0)
		{
			return;
		}
		stream.Write(this.fbq, 0, this.m_iLength);
	}

	public override bool ContainsExtraData
	{
		get
		{
			return true;
		}
	}
}
