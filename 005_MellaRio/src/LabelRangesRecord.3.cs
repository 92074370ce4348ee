using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// This record represents sets of label cell ranges
/// </summary>
[CLSCompliant(false)]
[BiffRecordType(TBIFFRecord.LabelRanges)]
internal partial class LabelRangesRecord : BiffRecordBase3
{
	public ushort RangeCount
	{
		get { return m_usRangeCount; }
	}

	public TAddr[] Ranges
	{
		get { return m_ranges; }
		set
		{
			m_ranges = value;
			m_usRangeCount = (ushort)(value == null ? 0 : value.Length);
		}
	}

	public ushort SecondaryCount
	{
		get { return m_usSecondaryCount; }
	}

	public TAddr[] SecondaryRanges
	{
		get { return m_secondaryRanges; }
		set
		{
			m_secondaryRanges = value;
			m_usSecondaryCount = (ushort)(value == null ? 0 : value.Length);
		}
	}

	public override int HeaderSize
	{
		get { return 4; }
	}

	#region Construction
	/// <summary>
	/// Creates LabelRanges record
	/// </summary>
	public LabelRangesRecord()
	{
	}

	/// <summary>
	/// Loads LabelRanges record and its possible continue records
	/// from given stream while possible
	/// </summary>
	/// <param name="stream">Stream to load the record from</param>
	/// <param name="preload">outs length of data, read while preloading</param>
	public LabelRangesRecord(Stream stream, out int preload)
		: base(stream, out preload)
	{
	}

	/// <summary>
	/// Creates LabelRanges record from existing. for inner uses
	/// </summary>
	public LabelRangesRecord(int startPosition)
		: base(startPosition)
	{
	}
	#endregion

	#region Helper
	/// <summary>
	/// Reads record data
	/// </summary>
	public override void ReadData()
	{
		PrepareData();
		m_ranges = new TAddr[m_usRangeCount];
		int position = 2;

		for (int j = 0; j < m_usRangeCount; j++)
		{
			m_ranges[j] = ReadAddr(position);
			position += 8;
		}

		m_usSecondaryCount = ReadUInt16(position);
		m_secondaryRanges = new TAddr[m_usSecondaryCount];
		position += 2;

		for (int i = 0; i < m_usSecondaryCount; i++)
		{
			m_secondaryRanges[i] = ReadAddr(position);
			position += 8;
		}

		if (position != m_iLength)
			throw new BiffFormatException();
	}

	/// <summary>
	/// Fills data array with data, contained in this record
	/// </summary>
	/// <param name="version">Excel version to save data for</param>
	public override void WriteData(ExcelVersion version)
	{
		PrepareData();
		int position = 2;

		for (int j = 0; j < m_usRangeCount; j++)
		{
			WriteValue(position, m_ranges[j]);
			position += 8;
		}

		WriteValue(position, m_usSecondaryCount);
		position += 2;

		for (int i = 0; i < m_usSecondaryCount; i++)
		{
			WriteValue(position, m_secondaryRanges[i]);
			position += 8;
		}
	}
	#endregion
}
