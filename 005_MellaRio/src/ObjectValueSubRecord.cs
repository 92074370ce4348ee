/*
 * Keeps a 16-bit value sub-record of an object record. ReadData stores a copy of the body and
 * reads Value from its first two bytes. WriteData emits the type, a length of 2 and the stored
 * bytes, and GetSize always reports 6.
 */
using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
internal class ObjectValueSubRecord : ObjSubRecord, ICloneable
{
	#region Inner Data
	internal const int FixedStoreSize = 6;

	private short m_nValue;
	private byte[] m_defaultData;
	#endregion


	#region Properties
	public short Value
	{
		get
		{
			return m_nValue;
		}
	}
	#endregion

	#region .ctor
	/// <summary>
	/// Constructor.
	/// </summary>
	[CLSCompliant(false)]
	public ObjectValueSubRecord(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType type, ushort size, byte[] array)
		: base(type, size, array)
	{
	}

	#endregion

	#region Methods
	protected override void ReadData(byte[] bytes)
	{
		// An empty body is replaced by two zero bytes after the size is set to 2, so Value reads
		// as 0.
		if (Flags == 0)
		{
			SetFlags(2);
			bytes = new byte[(int)Flags];
		}

		// The copy kept here is what WriteData later writes back verbatim.
		m_defaultData = (byte[])bytes.Clone();

		m_nValue = BiffRecordRaw.GetInt16(bytes, 0);
	}

	public override void WriteData(DataProvider provider, int offset)
	{
		provider.WriteInt16(offset, (short)SubRecordType);
		offset += 2;
		provider.WriteInt16(offset, 2);
		offset += 2;
		provider.WriteBytes(offset, m_defaultData, 0, m_defaultData.Length);
	}

	public override object Clone2()
	{
		ObjectValueSubRecord retValue = (ObjectValueSubRecord)base.Clone();

		retValue.m_defaultData = ArrayCopier.CloneOrNull(m_defaultData);

		return retValue;
	}

	public override int GetSize(ExcelVersion version)
	{
		// With a two-byte body, WriteData writes 2 + 2 + 2 = 6 bytes.
		return FixedStoreSize;
	}
	#endregion
}
