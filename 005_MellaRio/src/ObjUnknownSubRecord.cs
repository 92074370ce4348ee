/*
 * Holds an object sub-record of unrecognised type as a copied payload and exposes only its first
 * two bytes as Code. WriteFields emits an int16 taken from fbm(), then the constant 2, then the
 * payload bytes. Clone copies the payload so that clones stay independent.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant(false)]
internal class ObjUnknownSubRecord : ComboBoxItem, ICloneable
{
	private short code;

	private byte[] payload;

	public short Code
	{
		get
		{
			return this.code;
		}
	}

	[CLSCompliant(false)]
	public ObjUnknownSubRecord(TObjSubRecordType A_0, ushort A_1, byte[] A_2) : base(A_0, A_1, A_2)
	{
	}

	protected override void ParseFields(byte[] arrData)
	{
		// For an empty record, fbo(2) is called and the data is replaced by a zero-filled buffer
		// sized by fbn(), so Code is read from zeroed bytes.
		if (this.fbn() == 0)
		{
			this.fbo(2);
			arrData = new byte[this.fbn()];
		}
		this.payload = (byte[])arrData.Clone();
		this.code = BiffRecordRaw.GetInt16(arrData, 0);
	}

	public override void WriteFields(DataProvider pProvider, int iOffset)
	{
		pProvider.WriteInt16(iOffset, (short)this.fbm());
		iOffset += 2;
		pProvider.WriteInt16(iOffset, 2);
		iOffset += 2;
		pProvider.WriteBytes(iOffset, this.payload, 0, this.payload.Length);
	}

	public override object Clone()
	{
		ObjUnknownSubRecord clone = (ObjUnknownSubRecord)base.Clone();
		clone.payload = ArrayCopier.slv(this.payload);
		return clone;
	}

	public override int GetDataSize(ExcelVersion version)
	{
		// Returns 6 whatever the payload length.
		return 6;
	}
}
