using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represents one row of consecutive blank cells.
/// </summary>
[CLSCompliant(false)]
[BiffRecordType(TBIFFRecord.MulBlank)]
internal partial class CellXfRow : BiffRecordBase, IColumnRange
{
	public int FirstColumn
	{
		get { return m_iFirstColumn; }
		set { m_iFirstColumn = value; }
	}

	public List<ushort> XfIndexes
	{
		get { return m_xfIndexes; }
		set
		{
			if (value == null)
				throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
			m_xfIndexes = value;
		}
	}

	public int LastColumn
	{
		get { return m_iLastColumn; }
		set { m_iLastColumn = value; }
	}

	public override int FixedHeaderSize { get { return 6; } }

	public CellXfRow()
	{
	}

	protected override void ReadData(DataProvider data,
		int offset, ExcelVersion version)
	{
		offset -= 2;

		if (m_iLength % 2 != 0)
			throw new BiffFormatException(RecordTableEnumerator.b("^RB_Le`}iya.fcjb+tq,ars", 8));

		int QtyRecords = m_iLength - 6;

		if (version != ExcelVersion.Version97to2003)
			QtyRecords -= 6;

		QtyRecords /= 2;
		m_xfIndexes = new List<ushort>(QtyRecords);

		for (int i = 0; i < QtyRecords; i++)
		{
			m_xfIndexes.Add(data.ReadUInt16(offset));
			offset += 2;
		}

		if (version != ExcelVersion.Version97to2003)
			m_iLastColumn = data.ReadInt32(offset);
		else
			m_iLastColumn = data.ReadUInt16(offset);

		ValidateCellCount();
	}

	protected override void WriteData(DataProvider data,
		int offset, ExcelVersion version)
	{
		m_iLength = GetStoreSize(version);
		offset -= 2;
		int count = m_xfIndexes.Count;

		for (int i = 0; i < count; i++)
		{
			data.WriteUInt16(offset, m_xfIndexes[i]);
			offset += 2;
		}

		data.WriteUInt16(offset, (ushort)m_iLastColumn);
	}

	private void ValidateCellCount()
	{
		if (m_iLastColumn - m_iFirstColumn + 1 != m_xfIndexes.Count)
		{
			throw new BiffFormatException(RecordTableEnumerator.b("Npsitu*p{|-Ov}-\x007~\x007{un.M{h", 4));
		}
	}

	public BlankCell GetCell(int index)
	{
		if (index < m_iFirstColumn || index > m_iLastColumn)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("Jwfy", 9), RecordTableEnumerator.b("_jhsqbu", 9));

		int pos = index - m_iFirstColumn;
		ushort xfIndex = m_xfIndexes[pos];

		BlankCell result = (BlankCell)RecordFactory.GetRecord(TBIFFRecord.Blank);
		result.Row = m_iRow;
		result.Column = index;
		result.ExtendedFormatIndex = xfIndex;
		return result;
	}

	public override int GetStoreSize2(ExcelVersion version)
	{
		int res = m_xfIndexes.Count * 2 + 6;

		if (version != ExcelVersion.Version97to2003)
			res += 6;

		return res;
	}

	/// <summary>
	/// Adds a delta to the column value stored at the end of a record in the given data.
	/// </summary>
	public static void WriteIndexOffset(DataProvider data,
		int offset, int firstRow, ExcelVersion version, int MaxDelta)
	{
		int position = offset + firstRow + 4;
		int num;

		switch (version)
		{
			case ExcelVersion.Version97to2003:
				position -= 2;
				num = data.ReadInt16(position) + MaxDelta;
				data.WriteInt16(position, (short)num);
				return;
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
			case ExcelVersion.Version2016:
				position -= 4;
				num = data.ReadInt32(position) + MaxDelta;
				data.WriteInt32(position, (short)num);
				return;
			default:
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("ZwbwsuyuxsxqR~}p0p{|-Os|", 10));
		}
	}

	/// <summary>
	/// Gets size of a single blank record in different versions of Excel
	/// </summary>
	/// <param name="version">Excel version to find out record size for</param>
	/// <returns>Byte size of the record</returns>
	public int GetSizeForVersion(ExcelVersion version)
	{
		int res = 10;

		if (version != ExcelVersion.Version97to2003)
			res += 4;

		return res;
	}

	public int SubRecordSize
	{
		get { return 2; }
	}

	/// <summary>
	/// Gets record type
	/// </summary>
	public TBIFFRecord RecordType
	{
		get { return TBIFFRecord.Blank; }
	}

	/// <summary>
	/// Saves given BLANK record into this one
	/// </summary>
	public void SetCell(CellRecord blank)
	{
		int col = blank.Column;
		int row = blank.Row;
		ushort xf = blank.ExtendedFormatIndex;

		if (Row != row || m_iFirstColumn > col || m_iLastColumn < col)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("Wxnfyos", 16));

		m_xfIndexes[col - m_iFirstColumn] = xf;
	}

	/// <summary>
	/// Splits set of cells into two blocks, if there is a cell in this record
	/// with index equals to <paramref name="atIndex"/>
	/// </summary>
	/// <param name="atIndex">Index to split at</param>
	/// <returns>Array of records, containing either one record if no split performed,
	/// or two records of splitted</returns>
	public CellRecord[] SplitAt(int atIndex)
	{
		#region Guard
		if (atIndex < m_iFirstColumn || atIndex > m_iLastColumn)
		{
			return new CellRecord[] { this };
		}
		#endregion
		CellRecord firstHalf = null;
		// May be null if no cells
		CellRecord secondHalf = null;
		// May be null, if atIndex == lastCol
		firstHalf = ExtractRange(m_iFirstColumn, atIndex - 1);
		secondHalf = ExtractRange(atIndex + 1, m_iLastColumn);
		CellRecord[] result = new CellRecord[2];
		result[0] = firstHalf;
		result[1] = secondHalf;
		return result;
	}

	/// <summary>
	/// Extracts specified block from this record
	/// locating set of cells from first col to last col includively.
	/// If firstCol == lastCol - tries to locate single blank
	/// </summary>
	private CellRecord ExtractRange(int firstCol, int lastCol)
	{
		if (firstCol > lastCol)
			return null;

		if (firstCol == lastCol)
			return CreateBlank(firstCol);

		CellXfRow res = (CellXfRow)RecordFactory.GetRecord(TBIFFRecord.MulBlank);
		res.m_iFirstColumn = firstCol;
		res.m_iLastColumn = lastCol;
		res.m_iRow = m_iRow;
		// grab all cells
		int count = lastCol - firstCol + 1;
		List<ushort> cells = new List<ushort>(count);
		res.m_xfIndexes = cells;
		int srcIndex = firstCol - m_iFirstColumn;

		for (int i = 0; i < count; i++)
		{
			cells.Add(m_xfIndexes[srcIndex]);
			srcIndex++;
		}

		return res;
	}

	private CellRecord CreateBlank(int index)
	{
		BlankCell blank = (BlankCell)RecordFactory.GetRecord(TBIFFRecord.Blank);
		blank.ExtendedFormatIndex = m_xfIndexes[index - m_iFirstColumn];
		blank.Row = Row;
		blank.Column = index;
		return blank;
	}

	public BiffRecordRaw[] ToRawRecords(bool not_appliable)
	{
		BiffRecordRaw[] blanks = new BiffRecordRaw[m_iLastColumn - m_iFirstColumn + 1];
		int counter = 0;

		for (int col = m_iFirstColumn; col <= m_iLastColumn; col++)
		{
			CellRecord blank = CreateBlank(col);
			blanks[counter] = (BiffRecordRaw)blank;
			counter++;
		}

		return blanks;
	}
}
