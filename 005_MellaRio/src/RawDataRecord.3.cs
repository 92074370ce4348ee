/*
 * Carries an opaque byte block for a drawing record registered under the regroup-items type. The
 * writing overload refreshes m_iLength from the stored array before writing it. The reading
 * overload needs m_iLength set beforehand and reads that many bytes into a new array.
 */
using System.Runtime.CompilerServices;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords;
using System.IO;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;

[System.CLSCompliant(false)]
[DrawingRecordType(MsoRecordType.msofbtRegroupItems)]
internal partial class RawDataRecord : BiffRecordBase
{
	public RawDataRecord(BiffRecordBase parent)
		: base(parent)
	{
	}

	public RawDataRecord(BiffRecordBase parent, byte[] buffer, int offset)
		: base(parent, buffer, offset)
	{
	}

	public override void __n5feceb66ffc86f38d952786c(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
	{
		// The length is recomputed here, so a null array writes nothing and sets m_iLength to 0.
		m_iLength = ahto != null ? ahto.Length : 0;
		if (m_iLength <= 0)
		{
			return;
		}
		stream.Write(ahto, 0, m_iLength);
	}

	public override void __n5feceb66ffc86f38d952786c(Stream stream)
	{
		// A zero or negative length leaves ahto unchanged.
		if (m_iLength <= 0)
		{
			return;
		}
		ahto = new byte[m_iLength];
		stream.Read(ahto, 0, m_iLength);
	}
}
