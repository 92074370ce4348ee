/*
 * Handles an object sub-record whose content is one 16-bit options value. Parsing keeps a copy of
 * the data and reads the first two bytes into Options, using two zero bytes when the declared
 * length is zero. Writing emits the sub-record type, a length of 2 and then the stored bytes, and
 * the reported size is a fixed 6.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

/// <summary>
/// Object sub-record holding a single word of options.
/// </summary>
[CLSCompliant(false)]
internal class WordRecord : ObjSubRecord, ICloneable
{
	#region Fields
	private short m_sOptions;
	private byte[] m_arrData;
	#endregion

	#region Properties
	public short Options
	{
		get { return m_sOptions; }
	}
	#endregion

	#region Constructors
	[CLSCompliant(false)]
	public WordRecord(TObjSubRecordType iType, ushort iOlby, byte[] arrValue)
		: base(iType, iOlby, arrValue)
	{
	}
	#endregion

	#region Methods
	protected override void ParseRecordData(byte[] arrValue)
	{
		if (Length == 0)
		{
			// An empty record is treated as a 2-byte record of zeros, so the later read of the
			// first short does not fail.
			Length = 2;
			arrValue = new byte[(int)Length];
		}
		m_arrData = (byte[])arrValue.Clone();
		m_sOptions = BiffRecordRaw.GetInt16(arrValue, 0);
	}

	public override void WriteRecordData(DataProvider data, int iPos)
	{
		// Unlike the size alone, the write includes the sub-record header: the type and a fixed
		// length of 2 come before the data.
		data.WriteInt16(iPos, (short)Type);
		iPos += 2;
		data.WriteInt16(iPos, 2);
		iPos += 2;
		data.WriteBytes(iPos, m_arrData, 0, m_arrData.Length);
	}

	public override object Clone()
	{
		WordRecord ret = (WordRecord)base.Clone();
		ret.m_arrData = ArrayCopier.Copy(m_arrData);
		return ret;
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		// 6 bytes: a 2-byte type, a 2-byte length and the 2-byte options value.
		return 6;
	}
	#endregion
}
