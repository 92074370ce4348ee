/*
 * Reads and writes a fixed 12-byte record made of a double at offset 0 and an unsigned 32-bit
 * value at offset 8. ParseStructure reads both fields from the DataProvider starting at pos.
 * InfillInternalData writes them back at the same relative offsets. Amount and Flags expose the
 * two fields directly.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.CacheDataEx)]
internal class CacheDataEx : BiffRecordRaw, IRecordStorage
{
	#region Consts
	/// <summary>
	/// Equals the 8-byte double plus the 4-byte integer, matching the BiffField offsets below.
	/// </summary>
	private const int DEF_RECORD_SIZE = 12;
	#endregion
	#region Variables
	[BiffField(0, 8, TFieldType.Float)]
	private double m_value;
	[BiffField(8, 4)]
	private uint m_rows;
	#endregion

	public CacheDataEx()
	{
	}

	public CacheDataEx(Stream iStream, out int iLength)
		: base(iStream, out iLength)
	{
	}

	public CacheDataEx(int recordSize)
		: base(recordSize)
	{
	}

	#region PublicProperties

	public double Amount
	{
		get { return m_value; }
		set { m_value = value; }
	}
	public uint Flags
	{
		get { return m_rows; }
		set { m_rows = value; }
	}

	#endregion

	#region PublicMethods

	public override void ParseStructure(DataProvider iReader, int pos, int iLimit,
		ExcelVersion version)
	{
		m_value = iReader.ReadDouble(pos + 0);
		m_rows = iReader.ReadUInt32(pos + 8);
	}

	public override void InfillInternalData(DataProvider iWriter, int iOffset, ExcelVersion version)
	{
		iWriter.WriteDouble(iOffset, m_value);
		iWriter.WriteUInt32(iOffset + 8, m_rows);
		// The written length is always reset to 12, whatever length was parsed before.
		m_iLength = DEF_RECORD_SIZE;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		// Hard-coded, so it stays equal to DEF_RECORD_SIZE only while both remain 12.
		return 12;
	}
	int IRecordStorage.GetStoreSize(ExcelVersion version)
	{
		return GetStoreSize(version);
	}
	#endregion
}
