/*
 * Holds a run of consecutive blank cells in one row as a single record, keeping one
 * extended-format index per column from FirstColumn to LastColumn. ReadRecordData fills the index
 * list from the record bytes and checks that its count matches the column span. GetRecordSize and
 * WriteRecordData follow the same layout when saving. GetCell, SetCell, SplitRange and ToRecords
 * convert between this compact form and single Blank records, all finding a column's entry at
 * column minus FirstColumn.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), BiffRecord(TBIFFRecord.MulBlank)]
internal class MulBlankRecord : BiffRecordBase, IIndexedRecord
{
	public const int HeaderLength = 6;
	public const int IndexLength = 2;

	/// <summary>
	/// One extended-format index per column, in column order; entry i belongs to column FirstColumn
	/// + i.
	/// </summary>
	private List<ushort> m_columnIndexes;
	private int m_iLastColumn;

	public int FirstColumn
	{
		get
		{
			return m_iColumn;
		}
		set
		{
			m_iColumn = value;
		}
	}

	int IIndexedRecord.FirstColumn
	{
		get
		{
			return FirstColumn;
		}
	}

	public List<ushort> ColumnIndexes
	{
		get
		{
			return m_columnIndexes;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("Value");
			}
			m_columnIndexes = value;
		}
	}

	public int LastColumn
	{
		get
		{
			return m_iLastColumn;
		}
		set
		{
			m_iLastColumn = value;
		}
	}

	int IIndexedRecord.LastColumn
	{
		get
		{
			return LastColumn;
		}
		set
		{
			LastColumn = value;
		}
	}

	public override int HeaderSize
	{
		get
		{
			return 6;
		}
	}

	public MulBlankRecord()
	{
	}

	protected override void ReadRecordData(DataProvider dataProvider, int iOffset, ExcelVersion version)
	{
		iOffset -= 2;
		// Each index entry is two bytes and the fixed parts are even, so an odd length cannot
		// describe a valid run.
		if (m_iLength % 2 != 0)
		{
			throw new BiffFormatException();
		}
		// Subtract the fixed bytes (six, plus six more outside 97-2003) and halve the rest to get
		// the entry count; for example a 97-2003 length of 10 gives (10 - 6) / 2 = 2 entries.
		int num = m_iLength - 6;
		if (version != ExcelVersion.Version97to2003)
		{
			num -= 6;
		}
		num /= 2;
		m_columnIndexes = new List<ushort>(num);
		for (int i = 0; i < num; i++)
		{
			m_columnIndexes.Add(dataProvider.ReadUInt16(iOffset));
			iOffset += 2;
		}
		// The trailing last-column field is four bytes in newer formats and two bytes in 97-2003.
		if (version != ExcelVersion.Version97to2003)
		{
			m_iLastColumn = dataProvider.ReadInt32(iOffset);
		}
		else
		{
			m_iLastColumn = dataProvider.ReadUInt16(iOffset);
		}
		CheckColumnCount();
	}

	protected override void WriteRecordData(DataProvider dataProvider, int iOffset, ExcelVersion version)
	{
		m_iLength = GetStoreSize(version);
		iOffset -= 2;
		int num = m_columnIndexes.Count;
		for (int i = 0; i < num; i++)
		{
			dataProvider.WriteUInt16(iOffset, m_columnIndexes[i]);
			iOffset += 2;
		}
		dataProvider.WriteUInt16(iOffset, (ushort)m_iLastColumn);
	}

	private void CheckColumnCount()
	{
		// A run from column 3 to column 4 must carry exactly 2 indexes; any other count means the
		// record bytes disagree with themselves.
		if (m_iLastColumn - m_iColumn + 1 != m_columnIndexes.Count)
		{
			throw new BiffFormatException();
		}
	}

	public CellRecord10 GetCell(int iColumn)
	{
		if (iColumn < m_iColumn || iColumn > m_iLastColumn)
		{
			throw new ArgumentOutOfRangeException("iRow", "Value must be between FirstRow and LastRow");
		}
		int num = iColumn - m_iColumn;
		ushort xf = m_columnIndexes[num];
		CellRecord10 blankRecord = (CellRecord10)RecordFactory.CreateRecord(TBIFFRecord.Blank);
		blankRecord.Row = m_iRow;
		blankRecord.Column = iColumn;
		blankRecord.ExtendedFormatIndex = xf;
		return blankRecord;
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		// Two bytes per index plus six fixed bytes, and six more outside 97-2003, so three indexes
		// give 12 or 18 bytes.
		int num = m_columnIndexes.Count * 2 + 6;
		if (version != ExcelVersion.Version97to2003)
		{
			num += 6;
		}
		return num;
	}

	/// <summary>
	/// The last-column field ends the record, so it is found from the record end: two bytes back
	/// for 97-2003 and four bytes back for the newer formats. The stored value is then shifted by
	/// iDelta, so 10 with a delta of 3 becomes 13.
	/// </summary>
	public static void UpdateLastColumn(DataProvider provider, int iOffset, int iLength, ExcelVersion version, int iDelta)
	{
		int num = iOffset + iLength + 4;
		switch (version)
		{
			case ExcelVersion.Version97to2003:
			{
				num -= 2;
				int num2 = provider.ReadInt16(num) + iDelta;
				provider.WriteInt16(num, (short)num2);
				return;
			}
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
			{
				num -= 4;
				int num3 = provider.ReadInt32(num) + iDelta;
				provider.WriteInt32(num, (short)num3);
				return;
			}
			default:
				throw new ArgumentOutOfRangeException("version");
		}
	}

	public int GetCellSize(ExcelVersion version)
	{
		int num = 10;
		if (version != ExcelVersion.Version97to2003)
		{
			num += 4;
		}
		return num;
	}

	int IIndexedRecord.GetSubRecordSize(ExcelVersion version)
	{
		return GetCellSize(version);
	}

	public int IndexSize
	{
		get
		{
			return 2;
		}
	}

	public TBIFFRecord SubRecordType
	{
		get
		{
			return TBIFFRecord.Blank;
		}
	}

	public void SetCell(BiffRecord2 record)
	{
		int num = record.Column;
		int num2 = record.Row;
		ushort num3 = record.ExtendedFormatIndex;
		// The record must be on this row and inside the run; its format index then replaces the
		// entry at column minus FirstColumn.
		if (Row != num2 || m_iColumn > num || m_iLastColumn < num)
		{
			throw new ArgumentOutOfRangeException();
		}
		m_columnIndexes[num - m_iColumn] = num3;
	}

	/// <summary>
	/// Removes one column from the run and returns the pieces before and after it. A one-column
	/// piece becomes a Blank record and an empty piece is null, so splitting columns 2..5 at 2
	/// yields null and a 3..5 run. A column outside the run returns this record unchanged.
	/// </summary>
	public BiffRecord2[] SplitRange(int iColumn)
	{
		if (iColumn < m_iColumn || iColumn > m_iLastColumn)
		{
			return new BiffRecord2[] { this };
		}
		BiffRecord2 left = CreateRange(m_iColumn, iColumn - 1);
		BiffRecord2 right = CreateRange(iColumn + 1, m_iLastColumn);
		return new BiffRecord2[] { left, right };
	}

	private BiffRecord2 CreateRange(int iFirstColumn, int iLastColumn)
	{
		if (iFirstColumn > iLastColumn)
		{
			return null;
		}
		if (iFirstColumn == iLastColumn)
		{
			return CreateBlank(iFirstColumn);
		}
		MulBlankRecord record = (MulBlankRecord)RecordFactory.CreateRecord(TBIFFRecord.MulBlank);
		record.m_iColumn = iFirstColumn;
		record.m_iLastColumn = iLastColumn;
		record.m_iRow = m_iRow;
		int count = iLastColumn - iFirstColumn + 1;
		List<ushort> indexes = new List<ushort>(count);
		record.m_columnIndexes = indexes;
		// Copying starts at the new first column's position in this run, so each piece keeps its
		// columns' format indexes.
		int source = iFirstColumn - m_iColumn;
		for (int i = 0; i < count; i++)
		{
			indexes.Add(m_columnIndexes[source]);
			source++;
		}
		return record;
	}

	private BiffRecord2 CreateBlank(int iColumn)
	{
		CellRecord10 blankRecord = (CellRecord10)RecordFactory.CreateRecord(TBIFFRecord.Blank);
		blankRecord.ExtendedFormatIndex = m_columnIndexes[iColumn - m_iColumn];
		blankRecord.Row = Row;
		blankRecord.Column = iColumn;
		return blankRecord;
	}

	public BiffRecordRaw[] ToRecords(bool bIgnoreStyles)
	{
		// Expands the run into one Blank record per column, in column order.
		BiffRecordRaw[] array = new BiffRecordRaw[m_iLastColumn - m_iColumn + 1];
		int num = m_iColumn;
		int num2 = 0;
		while (num <= m_iLastColumn)
		{
			BiffRecord2 value = CreateBlank(num);
			array[num2] = (BiffRecordRaw)value;
			num++;
			num2++;
		}
		return array;
	}
}
