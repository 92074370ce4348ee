/*
 * Builds and maintains a list of CellEntry2 items, one for each column or each row of a parsed
 * range, and gives each item a reference string and a cell position. LoadRanges parses the range,
 * checks its shape against the target bounds, creates one entry per slice, then calls
 * AssignAddresses and PositionCells in that order. AddRange only rewrites the references of
 * entries already in the list, so the list length must already match. RemoveCells and
 * RemoveCellsByColumn drop entries whose own removal call returns true.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class RangeCollection3 : CollectionBase
{
	private CellFormat8 m_owner;
	
	internal RangeCollection3(CellFormat8 owner, string range, bool byColumn, CellBounds bounds)
	{
		m_owner = owner;
		LoadRanges(range, byColumn, bounds);
	}

	internal RangeCollection3(CellFormat8 owner)
	{
		m_owner = owner;
	}

	internal void PositionCells(CellBounds bounds)
	{
		// The target bounds must hold exactly one cell per entry, so this count check fails when
		// the list and the bounds disagree in size.
		int count = GetCellCount(bounds);
		if (count != InnerList.Count)
			throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 1));

		// For a one-row target, entries go left to right. For example, Left=2, Right=4 and
		// Top=Bottom=7 put three entries at columns 2, 3 and 4 of row 7.
		if (bounds.Top == bounds.Bottom)
		{
			for (int i = 0; i < count; i++)
			{
				CellEntry2 cell = (CellEntry2)InnerList[i];
				cell.SetColumn(bounds.Left + i);
				cell.SetRow(bounds.Top);
			}
		}
		else
		{
			// Any other target must be a single column, and its entries are stacked downward from
			// Top.
			if (bounds.Left != bounds.Right)
				throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 1));

			for (int i = 0; i < count; i++)
			{
				CellEntry2 cell = (CellEntry2)InnerList[i];
				cell.SetColumn(bounds.Left);
				cell.SetRow(bounds.Top + i);
			}
		}
	}

	internal void LoadRanges(string range, bool byColumn, CellBounds bounds)
	{
		CellFormatRecord record = new CellFormatRecord(ParentBook);
		record.Parse(range);
		record.Resolve();

		// The absolute flags of the first and last column (or row) must agree, because
		// AssignAddresses reuses the first one's flag for both ends of each reference.
		if (byColumn)
		{
			if (record.FirstColumnAbsolute != record.LastColumnAbsolute)
				throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 14));
		}
		else if (record.FirstRowAbsolute != record.LastRowAbsolute)
			throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 14));

		// With byColumn, a range over columns 1..3 gives three entries, and the target bounds must
		// also hold three cells.
		int count = GetCellCount(record, byColumn);
		if (count != GetCellCount(bounds))
			throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 14));

		// The list is cleared and rebuilt with new entries, so any existing entries are discarded
		// before the references are assigned.
		InnerList.Clear();
		for (int i = 0; i < count; i++)
		{
			CellEntry2 cell = new CellEntry2(this);
			InnerList.Add(cell);
		}

		AssignAddresses(record, byColumn);
		PositionCells(bounds);
	}

	#region Properties

	internal CellFormat8 Worksheet
	{
		get{return m_owner;}
	}

	public CellEntry2 this[int index]
	{
		get
		{
			return ((CellEntry2)InnerList[index]);
		}
	}

	internal Worksheet2 ParentBook
	{
		get{return m_owner.Parent.Sheet;}
	}

	internal Workbook2 DefaultStyle
	{
		get{return m_owner.Parent.Sheet.Book.Workbook;}
	}

	#endregion

	internal void AddCell(CellEntry2 cell)
	{
		InnerList.Add(cell);
	}

	internal void RemoveItem(object item)
	{
		InnerList.Remove(item);
	}

	private int GetCellCount(CellFormatRecord record, bool byColumn)
	{
		if (byColumn)
			return record.LastColumn - record.FirstColumn + 1;

		return record.LastRow - record.FirstRow + 1;
	}

	private int GetCellCount(CellBounds bounds)
	{
		// A single-cell target takes this branch and yields 1. A target that spans both several
		// rows and several columns is rejected.
		if (bounds.Top == bounds.Bottom)
			return bounds.Right - bounds.Left + 1;

		if (bounds.Left == bounds.Right)
			return bounds.Bottom - bounds.Top + 1;

		throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 19));
	}

	internal void AddRange(string range, bool byColumn)
	{
		CellFormatRecord record = new CellFormatRecord(ParentBook);
		record.Parse(range);
		record.Resolve();
		AssignAddresses(record, byColumn);
	}

	private void AssignAddresses(CellFormatRecord record, bool byColumn)
	{
		int count = GetCellCount(record, byColumn);
		if (count != InnerList.Count)
			throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 16));

		if (byColumn)
		{
			// Entry i covers column FirstColumn+i from FirstRow to LastRow. The row loop below
			// does the same thing across rows.
			for (int i = 0; i < count; i++)
			{
				string first = GetCellAddress(record.FirstRow, record.FirstRowAbsolute, i + record.FirstColumn, record.FirstColumnAbsolute);
				string last = GetCellAddress(record.LastRow, record.LastRowAbsolute, i + record.FirstColumn, record.FirstColumnAbsolute);
				CellEntry2 cell = (CellEntry2)InnerList[i];
				cell.SetReference(string.Concat(new string[] {
					QuoteSheetName(record.SheetName),
					RecordTableEnumerator.b("", 16),
					first,
					RecordTableEnumerator.b("", 16),
					last }));
			}
		}
		else
		{
			for (int i = 0; i < count; i++)
			{
				string first = GetCellAddress(i + record.FirstRow, record.FirstRowAbsolute, record.FirstColumn, record.FirstColumnAbsolute);
				string last = GetCellAddress(i + record.FirstRow, record.FirstRowAbsolute, record.LastColumn, record.LastColumnAbsolute);
				CellEntry2 cell = (CellEntry2)InnerList[i];
				cell.SetReference(string.Concat(new string[] {
					QuoteSheetName(record.SheetName),
					RecordTableEnumerator.b("", 16),
					first,
					RecordTableEnumerator.b("", 16),
					last }));
			}
		}
	}

	private string QuoteSheetName(string sheetName)
	{
		if (NameValidator.NeedsQuotes(sheetName))
			return RecordTableEnumerator.b("", 1) + sheetName + RecordTableEnumerator.b("", 1);

		return sheetName;
	}

	private string GetCellAddress(int row, bool rowAbsolute, int column, bool columnAbsolute)
	{
		NameValidator.CheckCell(row, column);
		// Rows are zero-based inside the code but are written one-based, so row 0 is written as 1.
		row++;

		StringBuilder builder = new StringBuilder();
		// A marker string goes before the column part when it is absolute, and before the row part
		// when that is absolute.
		if (columnAbsolute)
			builder.Append(RecordTableEnumerator.b("", 6));

		builder.Append(DateConverter.GetColumnName(column));

		if (rowAbsolute)
			builder.Append(RecordTableEnumerator.b("", 6));

		builder.Append(row.ToString());
		return builder.ToString();
	}

	internal int RemoveCells(RecordTable3 table, int first, int last, bool shift)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellEntry2 cell = (CellEntry2)InnerList[i];
			if (cell.RemoveRows(table, first, last, shift))
			{
				RemoveItem(cell);
				// Stepping back keeps the entry that shifts into slot i after a removal from being
				// skipped. The method returns how many entries remain.
				i--;
			}
		}

		return Count;
	}

	internal int RemoveCellsByColumn(RecordTable3 table, int first, int last, bool shift)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellEntry2 cell = (CellEntry2)InnerList[i];
			if (cell.RemoveColumns(table, first, last, shift))
			{
				RemoveItem(cell);
				i--;
			}
		}

		return Count;
	}
}
