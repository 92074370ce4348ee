using System;
using System.Collections;
using System.Text;

/// <summary>
/// List of ranges of cell addresses.
/// </summary>
/// <remarks>
/// The CellRangeCollection class is derived from .NET System.Collections.CollectionBase.
/// </remarks>
internal partial class CellRangeCollection : System.Collections.CollectionBase
{
	/// <summary>
	/// Gets a range of cells by its index in this list.
	/// </summary>
	/// <remarks>
	/// The indexer of this list is bounds-checked.
	/// </remarks>
	public CellRange4 this[int idx]
	{
		get
		{
			return (CellRange4)InnerList[idx];
		}
	}

	/// <summary>
	/// Adds a new range of cells to the end of this list.
	/// </summary>
	/// <param name="_item">The cell range to be added.</param>
	internal void Add(CellRange4 _item)
	{
		InnerList.Add(_item);
	}

	/// <summary>
	/// Sets the cell address range at the specified index in this list.
	/// </summary>
	/// <param name="idx">Index to be changed.</param>
	/// <param name="_val">New cell address range to be set.</param>
	internal void SetRangeAt(int idx, CellRange4 _val)
	{
		InnerList[idx] = _val;
	}

	/// <summary>
	/// Applies the deletion of a span to every range of this list. Ranges that vanish are removed.
	/// </summary>
	/// <param name="start">First index of the deleted span.</param>
	/// <param name="count">Length of the deleted span.</param>
	internal void DeleteSpan(int start, int count)
	{
		if (InnerList.Count == 0)
			return;
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			bool removed = false;
			range = RangeOperations.DeleteSpan(range, start, count, ref removed);
			if (removed)
			{
				InnerList.RemoveAt(i);
				i--;
			}
			else
			{
				InnerList[i] = range;
			}
		}
	}

	/// <summary>
	/// Applies the insertion of a span to every range of this list. Ranges that vanish are removed.
	/// </summary>
	/// <param name="start">First index of the inserted span.</param>
	/// <param name="count">Length of the inserted span.</param>
	internal void ExpandSpan(int start, int count)
	{
		if (InnerList.Count == 0)
			return;
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			bool removed = false;
			range = RangeOperations.ExpandSpan(range, start, count, ref removed);
			if (removed)
			{
				InnerList.RemoveAt(i);
				i--;
			}
			else
			{
				InnerList[i] = range;
			}
		}
	}

	/// <summary>
	/// Returns whether a range of this list contains the specified cell.
	/// </summary>
	/// <param name="row">Row index of the cell.</param>
	/// <param name="column">Column index of the cell.</param>
	internal bool ContainsCell(int row, int column)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			if (range.FirstRow <= row && range.LastRow >= row &&
					range.FirstColumn <= column && range.LastColumn >= column)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the first cell address range of this list that contains the specified cell.
	/// </summary>
	/// <param name="shared">The sheet creating the returned range.</param>
	/// <param name="row">Row index of the cell.</param>
	/// <param name="column">Column index of the cell.</param>
	public CellRange5 GetView(Workbook2 shared, int row, int column)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			if (range.FirstRow <= row &&
					range.LastRow >= row &&
					range.FirstColumn <= column &&
					range.LastColumn >= column)
				return shared.GetRange(range.FirstRow,
						range.FirstColumn,
						range.LastRow - range.FirstRow + 1,
						range.LastColumn - range.FirstColumn + 1);
		}
		return null;
	}

	/// <summary>
	/// Removes a cell address range from this list. A single cell removes the first range containing it,
	/// any other size removes the range matching it exactly.
	/// </summary>
	/// <param name="firstRow">First row of the range.</param>
	/// <param name="firstColumn">First column of the range.</param>
	/// <param name="rowCount">Number of rows of the range.</param>
	/// <param name="columnCount">Number of columns of the range.</param>
	public void RemoveRectangle(int firstRow, int firstColumn, int rowCount, int columnCount)
	{
		if (rowCount == 0 || columnCount == 0)
		{
			throw new System.ArgumentException("The function Shift offers no solultion for A_2 == 1 and A_3 == 0");
		}
		SpreadsheetMetrics.ValidateRectangle(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
		if (rowCount == 1 && columnCount == 1)
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				CellRange4 range = (CellRange4)InnerList[i];
				if (range.FirstRow <= firstRow && range.LastRow >= firstRow &&
						range.FirstColumn <= firstColumn && range.LastColumn >= firstColumn)
				{
					InnerList.RemoveAt(i);
					return;
				}
			}
			return;
		}
		for (int j = 0; j < InnerList.Count; j++)
		{
			CellRange4 cur = (CellRange4)InnerList[j];
			if (cur.FirstRow == firstRow &&
					cur.LastRow == firstRow + rowCount - 1 &&
					cur.FirstColumn == firstColumn &&
					cur.LastColumn == firstColumn + columnCount - 1)
			{
				InnerList.RemoveAt(j);
				return;
			}
		}
	}

	/// <summary>
	/// Adds an area of cells to this list. Ranges lying inside the area are removed, a partial overlap is an error.
	/// The first populated cell of the area is copied into its top left cell and the other cells are cleared.
	/// </summary>
	/// <param name="shared">The sheet holding the cells.</param>
	/// <param name="firstRow">First row of the area.</param>
	/// <param name="firstColumn">First column of the area.</param>
	/// <param name="rowCount">Number of rows of the area.</param>
	/// <param name="columnCount">Number of columns of the area.</param>
	public void ApplyToSheet(Workbook2 shared, int firstRow, int firstColumn, int rowCount, int columnCount)
	{
		if (rowCount == 0 || columnCount == 0)
		{
			throw new System.ArgumentException("Row and column counts must not be zero.");
		}
		SpreadsheetMetrics.ValidateRectangle(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
		CellRange4 Dim = new CellRange4();
		Dim.FirstRow = firstRow; Dim.FirstColumn = firstColumn; Dim.LastRow = firstRow + rowCount - 1; Dim.LastColumn = firstColumn + columnCount - 1;

		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 cur = (CellRange4)InnerList[i];
			object intsect = RangeOperations.Intersect(Dim, cur);
			if (intsect == null)
				continue;
			CellRange4 common = (CellRange4)intsect;
			if (common.FirstRow != cur.FirstRow || common.FirstColumn != cur.FirstColumn ||
					common.LastRow != cur.LastRow || common.LastColumn != cur.LastColumn)
			{
				StringBuilder message = new StringBuilder();
				message.Append("Can't change part of shared range: ");
				message.Append(DateConverter3.GetCellName(Dim.FirstRow, Dim.FirstColumn));
				message.Append(':');
				message.Append(DateConverter3.GetCellName(Dim.LastRow, Dim.LastColumn));
				message.Append(" and ");
				message.Append(DateConverter3.GetCellName(cur.FirstRow, cur.FirstColumn));
				message.Append(':');
				message.Append(DateConverter3.GetCellName(cur.LastRow, cur.LastColumn));
				message.Append(".");
				throw new FormulaException(ErrorCode3.InvalidRange, message.ToString());
			}
			InnerList.RemoveAt(i--);
		}

		bool keyCellDone = false;
		Cell3 keyCell = shared.GetCell(firstRow, firstColumn, false);
		for (int row = firstRow; row < firstRow + rowCount; row++)
		{
			CellCursor cells = shared.GetRowStore().GetRow(row, true, false);
			if (cells == null)
				continue;
			for (int column = firstColumn; column < firstColumn + columnCount; column++)
			{
				Cell3 cell = cells.GetCell(column);
				if (cell == null || cell.GetValueKind() == CellKind3.Empty)
					continue;
				if (!keyCellDone)
				{
					if (!object.ReferenceEquals(cell, keyCell))
					{
						switch (cell.GetValueKind())
						{
							case CellKind3.Integer:
								keyCell.SetInt(cell.ToInt32Value());
								break;
							case CellKind3.Number:
								keyCell.SetNumber(cell.NumericValue());
								break;
							case CellKind3.Formula:
								if (cell.HasFormula())
									keyCell.Bind(cell, null);
								else
									keyCell.SetText2(cell.FormatValue());
								break;
						}
						keyCell.SetIndex(cell.ComputeIndex());
					}
					keyCellDone = true;
				}
				if (row != firstRow || column != firstColumn)
				{
					cell.SetText2(null);
				}
			}
		}
		InnerList.Add(Dim);
	}

	/// <summary>
	/// Adds an area of cells to this list and moves the first populated cell of the area into its top left cell.
	/// </summary>
	/// <param name="shared">The sheet holding the cells.</param>
	/// <param name="firstRow">First row of the area.</param>
	/// <param name="firstColumn">First column of the area.</param>
	/// <param name="rowCount">Number of rows of the area.</param>
	/// <param name="columnCount">Number of columns of the area.</param>
	/// <param name="checkOverlaps">Specifies whether ranges of this list overlapping the area are handled.</param>
	/// <param name="mergeOverlaps">Specifies whether partly overlapping ranges are merged into the area instead of raising an error.</param>
	public void ApplyRectangle(Workbook2 shared, int firstRow, int firstColumn, int rowCount, int columnCount, bool checkOverlaps, bool mergeOverlaps)
	{
		if (rowCount == 0 || columnCount == 0)
		{
			throw new System.ArgumentException("Row and column counts must not be zero.");
		}
		SpreadsheetMetrics.ValidateRectangle(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
		CellRange4 Dim = new CellRange4();
		Dim.FirstRow = firstRow; Dim.FirstColumn = firstColumn; Dim.LastRow = firstRow + rowCount - 1; Dim.LastColumn = firstColumn + columnCount - 1;

		if (checkOverlaps)
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				CellRange4 cur = (CellRange4)InnerList[i];
				object intsect = RangeOperations.Intersect(Dim, cur);
				if (intsect == null)
					continue;
				CellRange4 common = (CellRange4)intsect;
				if (common.FirstRow == cur.FirstRow && common.FirstColumn == cur.FirstColumn &&
						common.LastRow == cur.LastRow && common.LastColumn == cur.LastColumn)
				{
					InnerList.RemoveAt(i--);
					continue;
				}
				if (!mergeOverlaps)
				{
					StringBuilder message = new StringBuilder();
					message.Append("Can't change part of shared range: ");
					message.Append(DateConverter3.GetCellName(Dim.FirstRow, Dim.FirstColumn));
					message.Append(':');
					message.Append(DateConverter3.GetCellName(Dim.LastRow, Dim.LastColumn));
					message.Append(" and ");
					message.Append(DateConverter3.GetCellName(cur.FirstRow, cur.FirstColumn));
					message.Append(':');
					message.Append(DateConverter3.GetCellName(cur.LastRow, cur.LastColumn));
					message.Append(".");
					throw new FormulaException(ErrorCode3.InvalidRange, message.ToString());
				}
				if (Dim.FirstRow > cur.FirstRow)
					Dim.FirstRow = cur.FirstRow;
				if (Dim.FirstColumn > cur.FirstColumn)
					Dim.FirstColumn = cur.FirstColumn;
				if (Dim.LastColumn < cur.LastColumn)
					Dim.LastColumn = cur.LastColumn;
				if (Dim.LastRow < cur.LastRow)
					Dim.LastRow = cur.LastRow;
				InnerList.RemoveAt(i--);
			}
		}

		bool keyCellDone = false;
		for (int row = firstRow; row < firstRow + rowCount; row++)
		{
			CellCursor cells = shared.GetRowStore().GetRow(row, true, false);
			if (cells == null)
				continue;
			for (int column = firstColumn; column < firstColumn + columnCount; column++)
			{
				Cell3 cell = cells.GetCell(column);
				if (cell == null || cell.GetValueKind() == CellKind3.Empty)
					continue;
				if (!keyCellDone)
				{
					if (row != firstRow || column != firstColumn)
					{
						Cell3 keyCell = shared.GetCell(firstRow, firstColumn, false);
						switch (cell.GetValueKind())
						{
							case CellKind3.Integer:
								keyCell.SetInt(cell.ToInt32Value());
								break;
							case CellKind3.Number:
								keyCell.SetNumber(cell.NumericValue());
								break;
							case CellKind3.Formula:
								if (cell.HasFormula())
									keyCell.Bind(cell, null);
								else
									keyCell.SetText2(cell.FormatValue());
								break;
						}
						keyCell.SetIndex(cell.ComputeIndex());
					}
					keyCellDone = true;
				}
				if (row != firstRow || column != firstColumn)
				{
					cell.SetText2(null);
				}
			}
		}
		InnerList.Add(Dim);
	}

	/// <summary>
	/// Returns all ranges of this list in a new array list.
	/// </summary>
	internal ArrayList ToArrayList()
	{
		ArrayList strarray = new ArrayList();
		strarray.AddRange(InnerList);
		return strarray;
	}

	/// <summary>
	/// Limits the column range of the cells of this list to IV (=0xff) and the row range to 65535.
	/// Ranges starting beyond these limits are removed.
	/// </summary>
	internal void ClampToLimits()
	{
		for (int i = InnerList.Count - 1; i >= 0; i--)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			if (range.FirstRow > 65535 || range.FirstColumn > 0xff)
			{
				InnerList.RemoveAt(i);
				continue;
			}
			if (range.LastRow > 65535)
			{
				range.LastRow = 65535;
			}
			if (range.LastColumn > 0xff)
			{
				range.LastColumn = 0xff;
			}
			InnerList[i] = range;
		}
	}

	/// <summary>
	/// Handles the removal of a cell area with a shift to the left. Ranges inside the removed area are deleted,
	/// ranges to the right of it within its rows are shifted left.
	/// </summary>
	/// <param name="remove">The removed cell area.</param>
	/// <param name="cShift">The number of columns to be shifted by.</param>
	internal void MoveRangesLeft(CellRange4 remove, int cShift)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			if (range.FirstColumn <= remove.LastColumn)
			{
				if (range.FirstRow < remove.FirstRow || range.LastRow > remove.LastRow ||
						range.FirstColumn < remove.FirstColumn || range.LastColumn > remove.LastColumn)
				{
					continue;
				}
				InnerList.RemoveAt(i);
				i--;
			}
			else
			{
				if (range.FirstRow < remove.FirstRow || range.LastRow > remove.LastRow)
				{
					continue;
				}
				range.FirstColumn = range.FirstColumn - cShift;
				range.LastColumn = range.LastColumn - cShift;
				InnerList[i] = range;
			}
		}
	}

	/// <summary>
	/// Handles the removal of a cell area with a shift upwards. Ranges inside the removed area are deleted,
	/// ranges below it within its columns are shifted up.
	/// </summary>
	/// <param name="remove">The removed cell area.</param>
	/// <param name="rowShift">The number of rows to be shifted by.</param>
	internal void MoveRangesUp(CellRange4 remove, int rowShift)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			if (range.FirstRow <= remove.LastRow)
			{
				if (range.FirstRow < remove.FirstRow || range.LastRow > remove.LastRow ||
						range.FirstColumn < remove.FirstColumn || range.LastColumn > remove.LastColumn)
				{
					continue;
				}
				InnerList.RemoveAt(i);
				i--;
			}
			else
			{
				if (range.FirstColumn < remove.FirstColumn || range.LastColumn > remove.LastColumn)
				{
					continue;
				}
				range.FirstRow = range.FirstRow - rowShift;
				range.LastRow = range.LastRow - rowShift;
				InnerList[i] = range;
			}
		}
	}

	/// <summary>
	/// Shifts the ranges right of the specified area and within its rows to the right.
	/// </summary>
	/// <param name="insert">The inserted cell area.</param>
	/// <param name="cShift">The number of columns to be shifted by.</param>
	internal void MoveRangesRight(CellRange4 insert, int cShift)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			if (insert.LastColumn > range.FirstColumn)
			{
				continue;
			}
			if (range.FirstRow < insert.FirstRow || range.LastRow > insert.LastRow)
			{
				continue;
			}
			range.FirstColumn = range.FirstColumn + cShift;
			range.LastColumn = range.LastColumn + cShift;
			InnerList[i] = range;
		}
	}

	/// <summary>
	/// Shifts the ranges below the specified area and within its columns downwards.
	/// </summary>
	/// <param name="insert">The inserted cell area.</param>
	/// <param name="rowShift">The number of rows to be shifted by.</param>
	internal void MoveRangesDown(CellRange4 insert, int rowShift)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange4 range = (CellRange4)InnerList[i];
			if (insert.LastRow > range.FirstRow)
			{
				continue;
			}
			if (range.FirstColumn < insert.FirstColumn || range.LastColumn > insert.LastColumn)
			{
				continue;
			}
			range.FirstRow = range.FirstRow + rowShift;
			range.LastRow = range.LastRow + rowShift;
			InnerList[i] = range;
		}
	}

	/// <summary>
	/// Appends copies of the ranges of another list that lie within a band of columns, moved to a new first column.
	/// </summary>
	/// <param name="src">The source range list.</param>
	/// <param name="firstCol">First column of the band.</param>
	/// <param name="newCol">The new first column of the band.</param>
	/// <param name="colCount">The number of columns of the band.</param>
	internal void AppendShiftedCopy(CellRangeCollection src, int firstCol, int newCol, int colCount)
	{
		for (int i = 0; i < src.Count; i++)
		{
			CellRange4 range = src[i];
			if (range.FirstColumn < firstCol
					|| range.LastColumn > firstCol + colCount - 1)
			{
				continue;
			}
			CellRange4 n = new CellRange4();
			n.FirstRow = range.FirstRow; n.LastRow = range.LastRow;
			n.FirstColumn = newCol + range.FirstColumn - firstCol;
			n.LastColumn = n.FirstColumn + range.LastColumn - range.FirstColumn;
			InnerList.Add(n);
		}
	}

	/// <summary>
	/// Copies the content from the source list.
	/// </summary>
	internal void AppendClones(CellRangeCollection src)
	{
		for (int i = 0; i < src.Count; i++)
		{
			CellRange4 range = src[i];
			CellRange4 dim = CellRange4.Duplicate(range);
			InnerList.Add(dim);
		}
	}

	/// <summary>
	/// Appends the ranges of another list that lie within a band, moved to a new first row.
	/// Ranges covered by the previously appended range are removed from this list.
	/// </summary>
	/// <param name="src">The source range list.</param>
	/// <param name="start">Start of the band.</param>
	/// <param name="newRow">The new first row.</param>
	/// <param name="length">Length of the band.</param>
	internal void ReplaceFromOther(CellRangeCollection src, int start, int newRow, int length)
	{
		int n = src.Count;
		CellRange4 previous = new CellRange4();
		for (int i = 0; i < n; i++)
		{
			CellRange4 src_dim = src[i];
			if ((previous.FirstRow > 0 || previous.LastRow > 0 || previous.FirstColumn > 0 || previous.LastColumn > 0)
					&& src_dim.FirstRow >= previous.FirstRow && src_dim.LastRow <= previous.LastRow)
			{
				InnerList.Remove(src_dim);
			}
			if (src_dim.FirstColumn < start || src_dim.LastRow >= start + length)
			{
				continue;
			}
			int offset = src_dim.FirstRow - start;
			int height = src_dim.LastRow - src_dim.FirstRow;
			CellRange4 dim = new CellRange4();
			dim.FirstRow = newRow + offset;
			dim.LastRow = dim.FirstRow + height;
			dim.FirstColumn = src_dim.FirstColumn;
			dim.LastColumn = src_dim.LastColumn;
			InnerList.Add(dim);
			previous = dim;
		}
	}

	/// <summary>
	/// Moves the ranges lying inside a source area to a destination area. Ranges lying inside the destination area
	/// but not inside the source area are removed.
	/// </summary>
	/// <param name="source">The source area.</param>
	/// <param name="rowCount">Number of rows of the destination area.</param>
	/// <param name="columnCount">Number of columns of the destination area.</param>
	/// <param name="destRow">First row of the destination area.</param>
	/// <param name="destColumn">First column of the destination area.</param>
	internal void TrimOverlap(CellRange4 source, int rowCount, int columnCount, int destRow, int destColumn)
	{
		for (int i = 0; i < Count; i++)
		{
			CellRange4 range = this[i];
			if (source.FirstRow <= range.FirstRow && source.LastRow >= range.LastRow &&
					source.FirstColumn <= range.FirstColumn && source.LastColumn >= range.LastColumn)
			{
				range.FirstRow = range.FirstRow + (destRow - source.FirstRow);
				range.LastRow = range.LastRow + (destRow - source.FirstRow);
				range.FirstColumn = range.FirstColumn + (destColumn - source.FirstColumn);
				range.LastColumn = range.LastColumn + (destColumn - source.FirstColumn);
				InnerList[i] = range;
			}
			else if (destRow <= range.FirstRow && destRow + rowCount - 1 >= range.LastRow &&
					destColumn <= range.FirstColumn && destColumn + columnCount - 1 >= range.LastColumn)
			{
				InnerList.RemoveAt(i--);
			}
		}
	}
}
