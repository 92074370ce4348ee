/*
 * Holds an object sub-record whose payload is kept as opaque bytes. The payload is copied in when
 * read and written back after a 4-byte header of type and length. Clone swaps in the array
 * returned by ArrayCopier.ezz, and the size is the payload length plus 4.
 */
using System;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant(false)]
internal partial class ObjCommandRecord : ObjSubRecord, System.ICloneable
{
	[SpecialName]
	public byte[] Payload()
	{
		return ahti;
	}

	[CLSCompliant(false)]
	public ObjCommandRecord(TObjSubRecordType type, ushort length, byte[] buffer)
		: base(type, length, buffer)
	{
	}

	protected override void Payload(byte[] buffer)
	{
		// The buffer is cloned so later changes by the caller to its array do not reach the stored
		// payload.
		ahti = (byte[])buffer.Clone();
	}

	public override void WriteBody(DataProvider provider, int offset)
	{
		provider.WriteInt16(offset, (short)hiu());
		offset += 2;
		provider.WriteInt16(offset, (short)ahti.Length);
		offset += 2;
		provider.WriteBytes(offset, ahti, 0, ahti.Length);
	}

	public override object Clone()
	{
		ObjCommandRecord record = (ObjCommandRecord)(base.Clone());
		record.ahti = ArrayCopier.ezz(ahti);
		return record;
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		return ahti.Length + 4;
	}
}
