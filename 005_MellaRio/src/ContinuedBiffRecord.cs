/*
 * Holds a continuation record's bytes and length, both set from outside; parsing and infilling do
 * nothing.
 */
using System;
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Continue)]
[System.CLSCompliant(false)]
internal class ContinuedBiffRecord : BiffRecordBase3, IBiffRecord
{
	public override bool NeedDataArray
	{
		get
		{
			return true;
		}
	}

	public void SetLength(int length)
	{
		m_iLength = length;
	}

	public void SetData(byte[] data)
	{
		m_data = data;
	}

	public ContinuedBiffRecord()
	{
	}

	public override void ParseStructure()
	{
	}

	public override void InfillInternalData(MellaRio.ExcelVersion version)
	{
	}

	/// <summary>
	/// The size comes from the value last passed to SetLength, not from the array given to SetData.
	/// </summary>
	public override int GetStoreSize(MellaRio.ExcelVersion version)
	{
		return m_iLength;
	}
}
