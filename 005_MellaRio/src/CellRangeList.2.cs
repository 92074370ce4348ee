/*
 * Keeps a list of rectangular cell areas, each a CellRange3 whose acpk and acpl are its first and
 * last row and acpm and acpn its first and last column, boxed in the base class's InnerList.
 * AddArea and ReplaceArea build an area from a corner and a size, drop stored areas it covers, and
 * fold the area's cell contents into its top-left cell before appending it, while RemoveArea takes
 * one out. The span and offset methods rewrite or drop stored areas when rows or columns move, and
 * CopyFrom, SplitRange and DeepCopy fill this list from another one. Because each element is a
 * struct unboxed into a copy, every change is written back into InnerList.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRangeList : CollectionBase
{
	/// <summary>
	/// Largest row index ClampToLimits keeps: areas starting beyond it are dropped, and areas
	/// ending beyond it are cut back to it.
	/// </summary>
	private const int MaxXlsRow = 65535;
	/// <summary>
	/// Largest column index ClampToLimits keeps, applied in the same way as the row limit.
	/// </summary>
	private const int MaxXlsColumn = 255;

	public CellRange3 this[int index]
	{
		get { return (CellRange3)InnerList[index]; }
	}

	internal void AppendRange(CellRange3 range)
	{
		InnerList.Add(range);
	}

	internal void SetRange(int index, CellRange3 range)
	{
		InnerList[index] = range;
	}

	/// <summary>
	/// Passes each area through LayoutMath.rco with the span, dropping it when the call sets
	/// removed and storing the returned area otherwise; after a removal i is stepped back so the
	/// element that slides into that slot is not skipped.
	/// </summary>
	internal void ExcludeSpan(int index, int count)
	{
		if (InnerList.Count == 0)
		{
			return;
		}
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange3 range = (CellRange3)InnerList[i];
			bool removed = false;
			range = LayoutMath.rco(range, index, count, ref removed);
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
	/// Same walk as ExcludeSpan, with LayoutMath.rcn in place of rco.
	/// </summary>
	internal void ClipSpan(int index, int count)
	{
		if (InnerList.Count == 0)
		{
			return;
		}
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange3 range = (CellRange3)InnerList[i];
			bool removed = false;
			range = LayoutMath.rcn(range, index, count, ref removed);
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
	/// Returns true at the first stored area containing the cell, all bounds inclusive, and false
	/// when none does or the list is empty.
	/// </summary>
	internal bool OverlapsSpan(int row, int column)
	{
		CellRange3 range;
		for (int i = 0; i < InnerList.Count; i++)
		{
			range = (CellRange3)InnerList[i];
			if (range.acpk <= row && range.acpm <= column && range.acpl >= row && range.acpn >= column)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Asks the sheet for a view given by the first containing area's top-left corner and its size,
	/// so rows 2..4 and column 1 give afar(2, 1, 3, 1); returns null when no area contains the
	/// cell.
	/// </summary>
	public CellRange2 GetRangeView(BlobResolver sheet, int row, int column)
	{
		CellRange3 range;
		for (int i = 0; i < InnerList.Count; i++)
		{
			range = (CellRange3)InnerList[i];
			if (range.acpk <= row && range.acpl >= row && range.acpm <= column && range.acpn >= column)
			{
				return sheet.afar(range.acpk, range.acpm, range.acpl - range.acpk + 1, range.acpn - range.acpm + 1);
			}
		}
		return null;
	}

	/// <summary>
	/// A one-cell request removes the first area containing that cell, while a larger request
	/// removes only an area whose bounds match exactly; when nothing matches the list is left as it
	/// is.
	/// </summary>
	public void RemoveArea(int row, int column, int rowCount, int columnCount)
	{
		// Zero counts are rejected before the bounds check, which receives the last row and column
		// as start + count - 1.
		if (rowCount == 0 || columnCount == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 12));
		}
		BoundsValidator.azjq(row, column, row + rowCount - 1, column + columnCount - 1);
		if (rowCount == 1 && columnCount == 1)
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				CellRange3 range = (CellRange3)InnerList[i];
				if (range.acpk <= row && range.acpl >= row && range.acpm <= column && range.acpn >= column)
				{
					InnerList.RemoveAt(i);
					return;
				}
			}
			return;
		}
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange3 range = (CellRange3)InnerList[i];
			if (range.acpk == row && range.acpl == row + rowCount - 1 && range.acpm == column && range.acpn == column + columnCount - 1)
			{
				InnerList.RemoveAt(i);
				return;
			}
		}
	}

	public void AddArea(BlobResolver sheet, int row, int column, int rowCount, int columnCount)
	{
		if (rowCount == 0 || columnCount == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 1));
		}
		BoundsValidator.azjq(row, column, row + rowCount - 1, column + columnCount - 1);
		CellRange3 area = default(CellRange3);
		area.acpk = row;
		area.acpm = column;
		area.acpl = row + rowCount - 1;
		area.acpn = column + columnCount - 1;
		// A stored area that the new one only partly overlaps throws; a stored area wholly inside
		// the new one is removed, with i-- so the next element is still checked.
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange3 existing = (CellRange3)InnerList[i];
			object overlap = LayoutMath.rcn(area, existing);
			if (overlap == null)
			{
				continue;
			}
			CellRange3 common = (CellRange3)overlap;
			if (common.acpk != existing.acpk || common.acpm != existing.acpm || common.acpl != existing.acpl || common.acpn != existing.acpn)
			{
				StringBuilder message = new StringBuilder();
				message.Append(RecordTableEnumerator.b("", 1));
				message.Append(CellReferenceParser2.atin(area.acpk, area.acpm));
				message.Append(':');
				message.Append(CellReferenceParser2.atin(area.acpl, area.acpn));
				message.Append(RecordTableEnumerator.b("", 1));
				message.Append(CellReferenceParser2.atin(existing.acpk, existing.acpm));
				message.Append(':');
				message.Append(CellReferenceParser2.atin(existing.acpl, existing.acpn));
				message.Append(RecordTableEnumerator.b("", 1));
				throw new FormulaException(ErrorCode2.InCorrectRangeInConditional, message.ToString());
			}
			InnerList.RemoveAt(i--);
		}
		bool valueMoved = false;
		// The top-left cell is fetched before the scan so that the first non-blank cell met in
		// row-major order can be copied into it.
		Cell2 target = sheet.afbo(row, column, false);
		for (int r = row; r < row + rowCount; r++)
		{
			Cell3 cells = sheet.afay().uug(r, true, false);
			if (cells == null)
			{
				continue;
			}
			for (int c = column; c < column + columnCount; c++)
			{
				Cell2 cell = cells.aill(c);
				if (cell == null || cell.tdo() == AxisKind.Blank)
				{
					continue;
				}
				// Only the first non-blank cell's value and its teg result are carried over, and
				// the switch copies no value for string or rich text; when that first cell is the
				// target itself, nothing is copied.
				if (!valueMoved)
				{
					if (!ReferenceEquals(cell, target))
					{
						switch (cell.tdo())
						{
						case AxisKind.Number:
							target.tda(cell.tdx());
							break;
						case AxisKind.DateTime:
							target.tda(cell.tdy());
							break;
						case AxisKind.String:
						case AxisKind.RichText:
							break;
						case AxisKind.Formula:
							if (!cell.tfj())
							{
								target.tcz(cell.tds());
							}
							else
							{
								target.tcz(cell, (CellStyle2)null);
							}
							break;
						}
						target.tdd(cell.teg());
					}
					valueMoved = true;
				}
				// Every non-blank cell other than the top-left one is cleared with tcz(null),
				// including the cell whose value was just moved.
				if (r != row || c != column)
				{
					cell.tcz((string)null);
				}
			}
		}
		// The area is appended even when none of its rows exist on the sheet.
		InnerList.Add(area);
	}

	/// <summary>
	/// Like AddArea, but checking stored areas is optional, and with joinIntersecting a partly
	/// overlapping area widens the new one to their bounding box instead of throwing.
	/// </summary>
	public void ReplaceArea(BlobResolver sheet, int row, int column, int rowCount, int columnCount, bool checkExisting, bool joinIntersecting)
	{
		if (rowCount == 0 || columnCount == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 12));
		}
		BoundsValidator.azjq(row, column, row + rowCount - 1, column + columnCount - 1);
		CellRange3 area = default(CellRange3);
		area.acpk = row;
		area.acpm = column;
		area.acpl = row + rowCount - 1;
		area.acpn = column + columnCount - 1;
		if (checkExisting)
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				CellRange3 existing = (CellRange3)InnerList[i];
				object overlap = LayoutMath.rcn(area, existing);
				if (overlap == null)
				{
					continue;
				}
				CellRange3 common = (CellRange3)overlap;
				if (common.acpk != existing.acpk || common.acpm != existing.acpm || common.acpl != existing.acpl || common.acpn != existing.acpn)
				{
					if (!joinIntersecting)
					{
						StringBuilder message = new StringBuilder();
						message.Append(RecordTableEnumerator.b("", 12));
						message.Append(CellReferenceParser2.atin(area.acpk, area.acpm));
						message.Append(':');
						message.Append(CellReferenceParser2.atin(area.acpl, area.acpn));
						message.Append(RecordTableEnumerator.b("", 12));
						message.Append(CellReferenceParser2.atin(existing.acpk, existing.acpm));
						message.Append(':');
						message.Append(CellReferenceParser2.atin(existing.acpl, existing.acpn));
						message.Append(RecordTableEnumerator.b("", 12));
						throw new FormulaException(ErrorCode2.InCorrectRangeInConditional, message.ToString());
					}
					// Bounding box example: a stored area on rows 3..8 against new rows 5..10
					// gives rows 3..10. The cell scan below still uses the original row, column
					// and counts.
					if (area.acpk > existing.acpk)
					{
						area.acpk = existing.acpk;
					}
					if (area.acpm > existing.acpm)
					{
						area.acpm = existing.acpm;
					}
					if (area.acpn < existing.acpn)
					{
						area.acpn = existing.acpn;
					}
					if (area.acpl < existing.acpl)
					{
						area.acpl = existing.acpl;
					}
				}
				// Each overlapping stored area, whether covered or joined, is removed.
				InnerList.RemoveAt(i--);
			}
		}
		bool valueMoved = false;
		for (int r = row; r < row + rowCount; r++)
		{
			Cell3 cells = sheet.afay().uug(r, true, false);
			if (cells == null)
			{
				continue;
			}
			for (int c = column; c < column + columnCount; c++)
			{
				Cell2 cell = cells.aill(c);
				if (cell == null || cell.tdo() == AxisKind.Blank)
				{
					continue;
				}
				if (!valueMoved)
				{
					// Unlike AddArea, the target is fetched only when the first non-blank cell is
					// not the top-left one.
					if (r != row || c != column)
					{
						Cell2 target = sheet.afbo(row, column, false);
						switch (cell.tdo())
						{
						case AxisKind.Number:
							target.tda(cell.tdx());
							break;
						case AxisKind.DateTime:
							target.tda(cell.tdy());
							break;
						case AxisKind.String:
						case AxisKind.RichText:
							break;
						case AxisKind.Formula:
							if (!cell.tfj())
							{
								target.tcz(cell.tds());
							}
							else
							{
								target.tcz(cell, (CellStyle2)null);
							}
							break;
						}
						target.tdd(cell.teg());
					}
					valueMoved = true;
				}
				if (r != row || c != column)
				{
					cell.tcz((string)null);
				}
			}
		}
		InnerList.Add(area);
	}

	/// <summary>
	/// Returns a new ArrayList with the same elements, so later additions to or removals from this
	/// list do not change it.
	/// </summary>
	internal ArrayList ToArrayList()
	{
		ArrayList list = new ArrayList();
		list.AddRange(InnerList);
		return list;
	}

	/// <summary>
	/// Walks backwards so that RemoveAt needs no index fix-up.
	/// </summary>
	internal void ClampToLimits()
	{
		for (int i = InnerList.Count - 1; i >= 0; i--)
		{
			CellRange3 range = (CellRange3)InnerList[i];
			if (range.acpk > MaxXlsRow || range.acpm > MaxXlsColumn)
			{
				InnerList.RemoveAt(i);
				continue;
			}
			bool changed = false;
			if (range.acpl > MaxXlsRow)
			{
				range.acpl = MaxXlsRow;
				changed = true;
			}
			if (range.acpn > MaxXlsColumn)
			{
				range.acpn = MaxXlsColumn;
				changed = true;
			}
			if (changed)
			{
				InnerList[i] = range;
			}
		}
	}

	/// <summary>
	/// Acts only on areas whose rows lie within area's rows: those wholly within its columns are
	/// removed, those starting right of its last column move left by count, and the rest are kept
	/// unchanged.
	/// </summary>
	internal void OffsetUp(CellRange3 area, int count)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange3 range = (CellRange3)InnerList[i];
			if (range.acpk < area.acpk || range.acpl > area.acpl)
			{
				continue;
			}
			if (range.acpm <= area.acpn)
			{
				if (range.acpm >= area.acpm && range.acpn <= area.acpn)
				{
					InnerList.RemoveAt(i);
					i--;
				}
			}
			else
			{
				range.acpm = range.acpm - count;
				range.acpn = range.acpn - count;
				InnerList[i] = range;
			}
		}
	}

	/// <summary>
	/// Mirror of OffsetUp with rows and columns swapped: areas within area's columns are removed
	/// when wholly inside its rows, or moved up by count when they start below its last row.
	/// </summary>
	internal void OffsetLeft(CellRange3 area, int count)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange3 range = (CellRange3)InnerList[i];
			if (range.acpm < area.acpm || range.acpn > area.acpn)
			{
				continue;
			}
			if (range.acpk <= area.acpl)
			{
				if (range.acpk >= area.acpk && range.acpl <= area.acpl)
				{
					InnerList.RemoveAt(i);
					i--;
				}
			}
			else
			{
				range.acpk = range.acpk - count;
				range.acpl = range.acpl - count;
				InnerList[i] = range;
			}
		}
	}

	/// <summary>
	/// Moves right by count columns each area that lies within area's rows and starts at or right
	/// of area's last column; every other area is left unchanged.
	/// </summary>
	internal void OffsetDown(CellRange3 area, int count)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange3 range = (CellRange3)InnerList[i];
			if (area.acpn > range.acpm || range.acpk < area.acpk || range.acpl > area.acpl)
			{
				continue;
			}
			range.acpm = range.acpm + count;
			range.acpn = range.acpn + count;
			InnerList[i] = range;
		}
	}

	/// <summary>
	/// Moves down by count rows each area that lies within area's columns and starts at or below
	/// area's last row.
	/// </summary>
	internal void OffsetRight(CellRange3 area, int count)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellRange3 range = (CellRange3)InnerList[i];
			if (area.acpl > range.acpk || range.acpm < area.acpm || range.acpn > area.acpn)
			{
				continue;
			}
			range.acpk = range.acpk + count;
			range.acpl = range.acpl + count;
			InnerList[i] = range;
		}
	}

	/// <summary>
	/// Adds copies of source areas lying wholly within columns
	/// firstColumn..firstColumn+columnCount-1, shifted so that rows and width stay the same; with
	/// firstColumn 2 and destinationColumn 10, columns 3..4 become 11..12.
	/// </summary>
	internal void CopyFrom(CellRangeList source, int firstColumn, int destinationColumn, int columnCount)
	{
		for (int i = 0; i < source.Count; i++)
		{
			CellRange3 range = source[i];
			if (range.acpm < firstColumn || range.acpn > firstColumn + columnCount - 1)
			{
				continue;
			}
			CellRange3 copy = default(CellRange3);
			copy.acpk = range.acpk;
			copy.acpl = range.acpl;
			copy.acpm = destinationColumn + range.acpm - firstColumn;
			copy.acpn = copy.acpm + range.acpn - range.acpm;
			InnerList.Add(copy);
		}
	}

	/// <summary>
	/// Appends, in source order, the value CellRange3's static helper returns for each source area.
	/// </summary>
	internal void DeepCopy(CellRangeList source)
	{
		for (int index = 0; index < source.Count; index++)
		{
			CellRange3 old = source[index];
			CellRange3 value = CellRange3.__n4b227777d4dd1fc61c6f884f(old);
			InnerList.Add(value);
		}
	}

	/// <summary>
	/// Adds copies of source areas lying wholly within rows firstRow..firstRow+rowCount-1, keeping
	/// columns and height; with firstRow 4 and destinationRow 20, rows 5..6 become 21..22. The
	/// count is read once, so copies appended while source is this same list are not revisited.
	/// </summary>
	internal void SplitRange(CellRangeList source, int firstRow, int destinationRow, int rowCount)
	{
		int count = source.Count;
		CellRange3 lastAdded = default(CellRange3);
		for (int i = 0; i < count; i++)
		{
			CellRange3 range = source[i];
			// lastAdded counts as set only when one of its bounds is non-zero. While it is set, a
			// source area lying within its rows is removed from this list by value.
			bool hasLastAdded = lastAdded.acpk > 0 || lastAdded.acpl > 0 || lastAdded.acpm > 0 || lastAdded.acpn > 0;
			if (hasLastAdded && range.acpk >= lastAdded.acpk && range.acpl <= lastAdded.acpl)
			{
				InnerList.Remove(range);
			}
			if (range.acpk < firstRow || range.acpl >= firstRow + rowCount)
			{
				continue;
			}
			CellRange3 copy = default(CellRange3);
			int offset = range.acpk - firstRow;
			int height = range.acpl - range.acpk;
			copy.acpk = destinationRow + offset;
			copy.acpl = copy.acpk + height;
			copy.acpm = range.acpm;
			copy.acpn = range.acpn;
			InnerList.Add(copy);
			lastAdded = copy;
		}
	}

	/// <summary>
	/// Areas wholly inside source move by the offset from source's top-left corner to (row,
	/// column); otherwise, areas wholly inside the rowCount by columnCount rectangle at (row,
	/// column) are removed, with i stepped back.
	/// </summary>
	internal void ShiftInArea(CellRange3 source, int rowCount, int columnCount, int row, int column)
	{
		for (int i = 0; i < Count; i++)
		{
			CellRange3 range = this[i];
			if (source.acpk <= range.acpk && source.acpl >= range.acpl && source.acpm <= range.acpm && source.acpn >= range.acpn)
			{
				range.acpk = range.acpk + (row - source.acpk);
				range.acpl = range.acpl + (row - source.acpk);
				range.acpm = range.acpm + (column - source.acpm);
				range.acpn = range.acpn + (column - source.acpm);
				InnerList[i] = range;
			}
			else if (row <= range.acpk && row + rowCount - 1 >= range.acpl && column <= range.acpm && column + columnCount - 1 >= range.acpn)
			{
				InnerList.RemoveAt(i--);
			}
		}
	}
}
