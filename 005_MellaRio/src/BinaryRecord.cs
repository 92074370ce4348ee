/*
 * Holds one record's payload as a raw byte array. Load copies the record body into it, Data reads
 * or replaces it, and SaveTo writes it back unchanged.
 */
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotIndexList)]
internal partial class BinaryRecord : BiffRecord2
{
	private byte[] data;
	public BinaryRecord()
	{
	}
	public BinaryRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}
	public BinaryRecord(int length)
		: base(length)
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	public byte[] Data()
	{
		return data;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void Data(byte[] value)
	{
		string paramName = RecordTableEnumerator.b("", 13);
		if (value == null)
		{
			throw new System.ArgumentNullException(paramName);
		}
		data = value;
	}
	/// <summary>
	/// Copies exactly m_iLength bytes from the start of the loaded buffer, so that length must
	/// already be set for this record.
	/// </summary>
	public override void Load()
	{
		data = new byte[m_iLength];
		System.Array.Copy(fds, 0, data, 0, m_iLength);
	}
	public override void SaveTo(MellaRio.ExcelVersion version)
	{
		// Growth is forced on only while the payload is written, so any stored length fits, then
		// the caller's setting is restored.
		bool autoGrowData = AutoGrowData;
		AutoGrowData = true;
		m_iLength = data.Length;
		__n5feceb66ffc86f38d952786c(0, data, 0, m_iLength);
		AutoGrowData = autoGrowData;
	}
}
