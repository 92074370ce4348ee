using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// This record describes a cell, containing a string constant
/// that stored in shared string table.
/// </summary>
[CLSCompliant(false)]
[BiffRecordType(TBIFFRecord.LabelSST)]
internal partial class SstIndexRecord : BiffRecordBase, ICloneable
{
	/// <summary>
	/// Gets or sets reference to SharedStringTable element that is
	/// cell content.
	/// </summary>
	public int SstIndex
	{
		get { return m_iSstIndex; }
		set { m_iSstIndex = value; }
	}

	/// <summary>
	/// Gets ByteStore size of this record. No continuation records.
	/// </summary>
	public override int FixedSize { get { return 10; } }

	/// <summary>
	/// Gets size of this record in bytes
	/// </summary>
	public override int RecordLength { get { return 10; } }

	public override int MaximumRecordSize { get { return 10; } }

	public SstIndexRecord()
	{
	}

	#region Helper
	/// <summary>
	/// Reads record data from array.
	/// </summary>
	/// <param name="data">Array of bytes with data record.</param>
	/// <param name="offset">The beginning offset of record in array.</param>
	protected override void ReadData(DataProvider data, int offset,
		ExcelVersion version)
	{
		m_iSstIndex = data.ReadInt32(offset);
	}

	/// <summary>
	/// Fills given data array with data, contained in this record.
	/// </summary>
	/// <param name="data">Array of bytes to write record to.</param>
	/// <param name="offset">The beginning offset of record in given array.</param>
	protected override void WriteData(DataProvider data, int offset,
		ExcelVersion version)
	{
		data.WriteInt32(offset, m_iSstIndex);
	}
	#endregion

	/// <summary>
	/// Gets byte size of this record with all subrecords, when saving
	/// to given Excel format
	/// </summary>
	public override int GetStoreSize(ExcelVersion version)
	{
		int res = 10;

		if (version != ExcelVersion.Version97to2003)
			res += 4;

		return res;
	}

	#region Static methods
	public static void WriteIndexValue(DataProvider base_array,
		int offset, int index, ExcelVersion version)
	{
		if (base_array == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("Halyqm(zk)owrw}vwBnqx0m", 10));

		offset += 10;

		if (version != ExcelVersion.Version97to2003)
			offset += 4;

		base_array.WriteInt32(offset, index);
	}

	public static int ReadIndexValue(DataProvider data,
		int offset, ExcelVersion version)
	{
		if (data == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("]VD[lm(zk)owrw", 17));

		offset += 10;

		if (version != ExcelVersion.Version97to2003)
			offset += 4;

		return data.ReadInt32(offset);
	}
	#endregion
}
