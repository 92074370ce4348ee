/*
 * Keeps a worksheet's list of Band objects, each a set of CellArea2 ranges with its conditions,
 * and keeps those ranges and the condition formulas in step when cells are copied, moved, filled,
 * inserted or deleted. Structural edits arrive through Apply, ShiftColumns and ShiftRows; copies
 * through CopyFrom, MoveRegions, ExpandRegions and IncludePoint. Bands whose formulas use relative
 * references are first split so each range has its own band, because formula updates are anchored
 * on the band's top-left cell. Priorities for new conditions are drawn from Document.NextPriority,
 * which the copy methods take over from the source worksheet.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal partial class SegmentList : CollectionBase
{
	/// <summary>
	/// The owning worksheet; supplies NextPriority and the workbook's auto-calc flag.
	/// </summary>
	internal Worksheet4 Document;

	internal SegmentList(Worksheet4 document)
	{
		Document = document;
	}

	/// <summary>
	/// The i-- after a removal keeps the band that slides into slot i from being skipped.
	/// </summary>
	public void RemoveWithin(int startRow, int startColumn, int endRow, int endColumn)
	{
		for (int i = 0; i < Count; i++)
		{
			if (GetBand(i).IsWithin(startRow, startColumn, endRow, endColumn))
			{
				InnerList.RemoveAt(i--);
			}
		}
	}

	/// <summary>
	/// Appends copies of the source's bands to the existing ones and overwrites the priority
	/// counter with the source's so later priorities continue from it.
	/// </summary>
	public void CopyFrom(SegmentList source)
	{
		Document.NextPriority = source.Document.NextPriority;
		for (int i = 0; i < source.Count; i++)
		{
			Band band = new Band(this);
			band.CopyFrom(source.GetBand(i), null);
			InnerList.Add(band);
		}
	}

	internal void CopyFromWithContext(SegmentList source, CopyContext context)
	{
		Document.NextPriority = source.Document.NextPriority;
		for (int i = 0; i < source.Count; i++)
		{
			Band band = new Band(this);
			band.CopyFrom(source.GetBand(i), context);
			InnerList.Add(band);
		}
	}

	/// <summary>
	/// For each source range overlapping sourceArea, moves the overlap by the offset between the
	/// two areas' top-left corners and keeps its size. Example: overlap rows 5-7, sourceArea
	/// starting at row 3, destination at row 10 gives rows 12-14. A true skip makes the call do
	/// nothing.
	/// </summary>
	internal void MoveRegions(SegmentList source, CellArea2 sourceArea, CellArea2 destinationArea, CopyContext context, bool skip)
	{
		if (skip)
		{
			return;
		}
		for (int i = 0; i < source.Count; i++)
		{
			Band band = source.GetBand(i);
			// Taken before the loop so ranges that AddArea adds to this same band are not
			// revisited.
			int count = band.Ranges.Count;
			for (int j = 0; j < count; j++)
			{
				CellArea2 area = (CellArea2)band.Ranges[j];
				object overlap = RangeShifter.Intersect(area, sourceArea);
				if (overlap == null)
				{
					continue;
				}
				area = (CellArea2)overlap;
				CellArea2 target = default(CellArea2);
				target.StartRow = area.StartRow - sourceArea.StartRow + destinationArea.StartRow;
				target.StartColumn = area.StartColumn - sourceArea.StartColumn + destinationArea.StartColumn;
				target.EndRow = area.EndRow - area.StartRow + target.StartRow;
				target.EndColumn = area.EndColumn - area.StartColumn + target.StartColumn;
				bool hasColorScale = false;
				foreach (Cell4 cell in band.GetConditions())
				{
					if (cell.Kind == CellKind4.ColorScale)
					{
						hasColorScale = true;
						break;
					}
				}
				// Within the same list, a band without a colour scale just gains the target range;
				// a colour-scale band, or any band from another list, yields a new Band limited to
				// the target.
				if (!hasColorScale && source == this)
				{
					RangeShifter.AddArea(band.Ranges, target);
					continue;
				}
				Band copy = new Band(this);
				copy.CopyWithRange(band, target);
				InnerList.Add(copy);
			}
		}
	}

	[SpecialName]
	public Band GetBand(int index)
	{
		return (Band)InnerList[index];
	}

	public int AddNew()
	{
		InnerList.Add(new Band(this));
		return Count - 1;
	}

	internal int AddBand(Band band)
	{
		InnerList.Add(band);
		return Count - 1;
	}

	/// <summary>
	/// Finds the first band containing (row, column) and makes it cover (targetRow, targetColumn):
	/// it returns if a range already holds the target, widens a one-row range by one column or a
	/// one-column range by one row when the target is adjacent, and otherwise inserts a one-cell
	/// range at the front. Example: range row 4, columns 2-5, target (4, 6) sets EndColumn to 6.
	/// Later matching bands are not examined.
	/// </summary>
	internal void IncludePoint(int row, int column, int targetRow, int targetColumn)
	{
		for (int i = 0; i < Count; i++)
		{
			Band band = GetBand(i);
			bool found = false;
			foreach (CellArea2 area in band.Ranges)
			{
				if (row >= area.StartRow && row <= area.EndRow && column >= area.StartColumn && column <= area.EndColumn)
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				continue;
			}
			for (int j = band.RangeCount() - 1; j >= 0; j--)
			{
				CellArea2 range = (CellArea2)band.Ranges[j];
				if (targetRow >= range.StartRow && targetRow <= range.EndRow)
				{
					if (targetColumn >= range.StartColumn && targetColumn <= range.EndColumn)
					{
						return;
					}
					if (range.StartRow == range.EndRow)
					{
						if (targetColumn == range.StartColumn - 1)
						{
							range.StartColumn--;
							// CellArea2 is a value type, so each widened copy must be written back
							// into the list.
							band.Ranges[j] = range;
							return;
						}
						if (targetColumn == range.EndColumn + 1)
						{
							range.EndColumn++;
							band.Ranges[j] = range;
							return;
						}
					}
				}
				if (range.StartColumn == range.EndColumn && targetColumn == range.StartColumn)
				{
					if (targetRow == range.StartRow - 1)
					{
						range.StartRow--;
						band.Ranges[j] = range;
						return;
					}
					if (targetRow == range.EndRow + 1)
					{
						range.EndRow++;
						band.Ranges[j] = range;
						return;
					}
				}
			}
			CellArea2 point = default(CellArea2);
			point.StartRow = targetRow;
			point.StartColumn = targetColumn;
			point.EndRow = targetRow;
			point.EndColumn = targetColumn;
			band.Ranges.Insert(0, point);
			return;
		}
	}

	/// <summary>
	/// From another list, overlapping ranges become new bands; within this list, one row goes to
	/// ExtendSingleRow and several to ExtendRanges, which grow or add ranges in the existing bands.
	/// </summary>
	internal void ExpandRegions(SegmentList source, int sourceRow, int targetRow, int rowCount)
	{
		if (source != this)
		{
			for (int i = 0; i < source.Count; i++)
			{
				Band band = source.GetBand(i);
				ExpandBandFrom(band, sourceRow, targetRow, rowCount);
			}
		}
		else if (rowCount == 1)
		{
			for (int j = 0; j < Count; j++)
			{
				Band band = GetBand(j);
				ExtendSingleRow(band.Ranges, sourceRow, targetRow);
			}
		}
		else
		{
			for (int k = 0; k < Count; k++)
			{
				Band band = GetBand(k);
				ExtendRanges(band.Ranges, sourceRow, targetRow, rowCount);
			}
		}
	}

	/// <summary>
	/// Collects every range overlap that RangeShifter.IntersectRows reports, placed at targetRow
	/// plus the range's distance below sourceRow (0 if it starts above). Example: an overlap of
	/// rows 6-7 in a range starting at row 6, with sourceRow 5 and targetRow 20, gives offset 1 and
	/// rows 21-22. All such ranges go into one new band copying the original's settings.
	/// </summary>
	private void ExpandBandFrom(Band band, int sourceRow, int targetRow, int rowCount)
	{
		ArrayList ranges = band.Ranges;
		ArrayList added = new ArrayList();
		for (int i = ranges.Count - 1; i >= 0; i--)
		{
			CellArea2 area = (CellArea2)ranges[i];
			object overlap = RangeShifter.IntersectRows(area, sourceRow, rowCount);
			if (overlap != null)
			{
				CellArea2 part = (CellArea2)overlap;
				int offset = area.StartRow - sourceRow;
				if (offset < 0)
				{
					offset = 0;
				}
				int newRow = targetRow + offset;
				int height = part.EndRow - part.StartRow + 1;
				CellArea2 item = default(CellArea2);
				item.StartRow = newRow;
				item.EndRow = newRow + height - 1;
				item.StartColumn = area.StartColumn;
				item.EndColumn = area.EndColumn;
				added.Add(item);
			}
		}
		if (added.Count != 0)
		{
			Band copy = new Band(this);
			copy.CopyWithRanges(band, added);
			InnerList.Add(copy);
		}
	}

	/// <summary>
	/// Handles only the last overlapping range of the band (break). If the pasted rows start just
	/// after the overlap, the range grows: sourceRow 5, range 5-7, targetRow 8 gives newRow 8 = 7 +
	/// 1, then 8 + 7 - 5 = 10, so rows 5-10. If the paste ends just above sourceRow (range 5-7,
	/// rowCount 3, targetRow 2), StartRow drops to 2. Otherwise a separate range with the same
	/// columns is appended.
	/// </summary>
	private void ExtendRanges(ArrayList ranges, int sourceRow, int targetRow, int rowCount)
	{
		for (int i = ranges.Count - 1; i >= 0; i--)
		{
			CellArea2 area = (CellArea2)ranges[i];
			object overlap = RangeShifter.IntersectRows(area, sourceRow, rowCount);
			if (overlap != null)
			{
				CellArea2 part = (CellArea2)overlap;
				int partEnd = part.EndRow;
				int offset = area.StartRow - sourceRow;
				if (offset < 0)
				{
					offset = 0;
				}
				int newRow = targetRow + offset;
				if (newRow == partEnd + 1)
				{
					newRow = newRow + partEnd - sourceRow;
					if (newRow > area.EndRow)
					{
						area.EndRow = newRow;
						ranges[i] = area;
					}
				}
				else if (sourceRow >= newRow + 1 && sourceRow <= newRow + rowCount)
				{
					if (newRow < area.StartRow)
					{
						area.StartRow = newRow;
						ranges[i] = area;
					}
				}
				else
				{
					int height = partEnd - part.StartRow + 1;
					CellArea2 item = default(CellArea2);
					item.StartRow = newRow;
					item.EndRow = newRow + height - 1;
					item.StartColumn = area.StartColumn;
					item.EndColumn = area.EndColumn;
					ranges.Add(item);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Takes the last range containing sourceRow. If targetRow is already inside it, nothing
	/// changes; if adjacent, it widens by one (range 3-6, target 7 gives 3-7). Otherwise another
	/// range of the band that covers or touches targetRow is used, and only if none does is a
	/// one-row range with the same columns appended.
	/// </summary>
	private void ExtendSingleRow(ArrayList ranges, int sourceRow, int targetRow)
	{
		for (int i = ranges.Count - 1; i >= 0; i--)
		{
			CellArea2 area = (CellArea2)ranges[i];
			if (area.StartRow > sourceRow || area.EndRow < sourceRow)
			{
				continue;
			}
			if (area.StartRow <= targetRow && area.EndRow >= targetRow)
			{
				break;
			}
			if (area.StartRow == targetRow + 1)
			{
				area.StartRow--;
				ranges[i] = area;
				break;
			}
			if (area.EndRow == targetRow - 1)
			{
				area.EndRow++;
				ranges[i] = area;
				break;
			}
			bool handled = false;
			for (int j = ranges.Count - 1; j >= 0; j--)
			{
				if (j != i)
				{
					CellArea2 other = (CellArea2)ranges[j];
					if (other.StartRow <= targetRow && other.EndRow >= targetRow)
					{
						handled = true;
						break;
					}
					if (other.StartRow == targetRow + 1)
					{
						other.StartRow--;
						ranges[j] = other;
						handled = true;
						break;
					}
					if (other.EndRow == targetRow - 1)
					{
						other.EndRow++;
						ranges[j] = other;
						handled = true;
						break;
					}
				}
			}
			if (!handled)
			{
				CellArea2 item = default(CellArea2);
				item.StartRow = targetRow;
				item.EndRow = targetRow;
				item.StartColumn = area.StartColumn;
				item.EndColumn = area.EndColumn;
				ranges.Add(item);
			}
			break;
		}
	}

	/// <summary>
	/// areas[0] stays with the original band; each further area, taken from the end backwards, gets
	/// a new band with the same StopIfTrue, copies of the conditions and a fresh priority per
	/// condition.
	/// </summary>
	internal void SplitBand(Band band, ArrayList areas)
	{
		for (int i = areas.Count - 1; i > 0; i--)
		{
			int index = AddNew();
			Band part = GetBand(index);
			part.StopIfTrue = band.StopIfTrue;
			part.Ranges.Add(areas[i]);
			for (int j = 0; j < band.ConditionCount(); j++)
			{
				Cell4 cell = new Cell4(part);
				cell.CopyFrom(band.GetCondition(j), null);
				cell.SetPriority(Document.NextPriority++);
				part.AddCondition(cell);
			}
		}
		band.Ranges.Clear();
		band.Ranges.Add(areas[0]);
	}

	/// <summary>
	/// Leaves only the first range in the band and moves every other range, last first, into its
	/// own new band with copied conditions and fresh priorities. Then clears Formula1Text and
	/// Formula2Text on the original band's conditions only.
	/// </summary>
	internal void SplitBandIntoRows(Band band)
	{
		ArrayList ranges = band.Ranges;
		for (int i = ranges.Count - 1; i > 0; i--)
		{
			int index = AddNew();
			Band part = GetBand(index);
			part.StopIfTrue = band.StopIfTrue;
			CellArea2 area = (CellArea2)ranges[i];
			CellArea2 item = default(CellArea2);
			item.StartRow = area.StartRow;
			item.StartColumn = area.StartColumn;
			item.EndColumn = area.EndColumn;
			item.EndRow = area.EndRow;
			part.Ranges.Add(item);
			for (int j = 0; j < band.ConditionCount(); j++)
			{
				Cell4 cell = new Cell4(part);
				cell.CopyFrom(band.GetCondition(j), null);
				cell.SetPriority(Document.NextPriority++);
				part.AddCondition(cell);
			}
			ranges.RemoveAt(i);
		}
		for (int k = 0; k < band.ConditionCount(); k++)
		{
			band.GetCondition(k).Formula1Text = null;
			band.GetCondition(k).Formula2Text = null;
		}
	}

	/// <summary>
	/// Only Left and Up are handled; any other direction leaves the bands unchanged.
	/// </summary>
	internal void Apply(CellArea2 area, int count, ShiftDirection direction, Worksheet4 sheet, bool keepReferences)
	{
		switch (direction)
		{
		case ShiftDirection.Left:
			ApplyColumnShift(area, count, sheet, keepReferences);
			break;
		case ShiftDirection.Up:
			ApplyRowShift(area, count, sheet, keepReferences);
			break;
		}
	}

	/// <summary>
	/// The second formula is updated only for Between and NotBetween operators. Each byte array is
	/// passed to CellUtil.UpdateReferences with the old and new anchor and then stored back through
	/// the setter.
	/// </summary>
	private void UpdateBandFormulas(Band band, CellArea2 area, int count, ShiftDirection direction, Worksheet4 sheet, bool keepReferences, int oldRow, int oldColumn, int newRow, int newColumn)
	{
		for (int i = 0; i < band.ConditionCount(); i++)
		{
			Cell4 cell = band.GetCondition(i);
			if (cell.GetFirstFormula() != null)
			{
				byte[] formula = cell.GetFirstFormula();
				CellUtil.UpdateReferences(area, count, direction, sheet, keepReferences, formula, -1, formula.Length, oldRow, oldColumn, newRow, newColumn);
				cell.SetFirstFormula(formula);
			}
			if (cell.GetOperator() == CellFlag.Between || cell.GetOperator() == CellFlag.NotBetween)
			{
				if (cell.GetSecondFormula() != null)
				{
					byte[] formula2 = cell.GetSecondFormula();
					CellUtil.UpdateReferences(area, count, direction, sheet, keepReferences, formula2, -1, formula2.Length, oldRow, oldColumn, newRow, newColumn);
					cell.SetSecondFormula(formula2);
				}
			}
		}
	}

	/// <summary>
	/// RangeShifter splits each band's ranges into kept and moved lists, and the anchor is read
	/// before the ranges change. Without relative references both lists stay in one band. With
	/// relative references and both lists non-empty, the moved ranges go to a same-format band
	/// inserted at i, whose formulas are updated from old column (its new left column minus count)
	/// to its new top-left; for example, a new left column of 7 with count 2 gives old column 5.
	/// </summary>
	private void ApplyColumnShift(CellArea2 area, int count, Worksheet4 sheet, bool keepReferences)
	{
		for (int i = 0; i < Count; i++)
		{
			Band band = GetBand(i);
			if (band.Ranges == null || band.Ranges.Count == 0)
			{
				continue;
			}
			band.SortRanges();
			bool relative = band.HasRelativeReferences();
			ArrayList kept = new ArrayList();
			ArrayList moved = new ArrayList();
			RangeShifter.SplitForColumnShift(band.Ranges, Document.ParentBook().InnerWorkbook().IsAutoCalc(), area, count, kept, moved);
			int[] topLeft = band.GetTopLeft();
			int row = topLeft[0];
			int column = topLeft[1];
			if (relative)
			{
				band.Ranges.Clear();
				if (kept.Count != 0)
				{
					band.Ranges.AddRange(kept);
					UpdateBandFormulas(band, area, count, ShiftDirection.Left, sheet, keepReferences, row, column, row, column);
					if (moved.Count != 0)
					{
						Band copy = new Band(this);
						copy.CopyFormatFrom(band);
						band = copy;
						InnerList.Insert(i, band);
						band.Ranges.AddRange(moved);
						int[] movedTopLeft = band.GetTopLeft();
						row = movedTopLeft[0];
						column = movedTopLeft[1];
						UpdateBandFormulas(band, area, count, ShiftDirection.Left, sheet, keepReferences, row, column - count, row, column);
						// The original band now sits one slot later; this step, plus the loop's
						// own, moves past both.
						i++;
					}
				}
				else if (moved.Count != 0)
				{
					band.Ranges.AddRange(moved);
					int[] movedTopLeft = band.GetTopLeft();
					row = movedTopLeft[0];
					column = movedTopLeft[1];
					UpdateBandFormulas(band, area, count, ShiftDirection.Left, sheet, keepReferences, row, column - count, row, column);
				}
				continue;
			}
			band.Ranges.Clear();
			band.Ranges.AddRange(kept);
			band.Ranges.AddRange(moved);
			UpdateBandFormulas(band, area, count, ShiftDirection.Left, sheet, keepReferences, row, column, row, column);
		}
	}

	/// <summary>
	/// Bands that are not whole-range and have relative references are cut to one range per band,
	/// that range is split around the area by Subtract, and the remaining first range is shifted
	/// with formulas updated from its old top-left to its new one. Other bands only have each range
	/// shifted.
	/// </summary>
	private void ApplyRowShift(CellArea2 area, int count, Worksheet4 sheet, bool keepReferences)
	{
		for (int i = 0; i < Count; i++)
		{
			Band band = GetBand(i);
			if (band.Ranges == null || band.Ranges.Count == 0)
			{
				continue;
			}
			int rangeCount = band.Ranges.Count;
			bool changed = false;
			band.SortRanges();
			if (!band.IsWholeRange() && band.HasRelativeReferences())
			{
				if (rangeCount > 1)
				{
					SplitBandIntoRows(band);
				}
				CellArea2 first = (CellArea2)band.Ranges[0];
				ArrayList parts = RangeShifter.Subtract(area, first, out changed);
				if (changed && parts != null && parts.Count > 1)
				{
					SplitBand(band, parts);
				}
				first = (CellArea2)band.Ranges[0];
				int oldRow = first.StartRow;
				int oldColumn = first.StartColumn;
				int newRow = oldRow;
				int newColumn = oldColumn;
				parts = RangeShifter.ShiftArea(sheet.ParentBook().InnerWorkbook().IsAutoCalc(), area, count, first, out changed);
				if (changed)
				{
					band.Ranges = parts;
					int[] topLeft = band.GetTopLeft();
					newRow = topLeft[0];
					newColumn = topLeft[1];
				}
				for (int j = 0; j < band.ConditionCount(); j++)
				{
					Cell4 cell = band.GetCondition(j);
					if (cell.GetFirstFormula() != null)
					{
						byte[] formula = cell.GetFirstFormula();
						CellUtil.UpdateReferences(area, count, ShiftDirection.Up, sheet, keepReferences, formula, -1, formula.Length, oldRow, oldColumn, newRow, newColumn);
						cell.SetFirstFormula(formula);
					}
					if (cell.GetOperator() != CellFlag.Between && cell.GetOperator() != CellFlag.NotBetween)
					{
						continue;
					}
					if (cell.GetSecondFormula() != null)
					{
						byte[] formula2 = cell.GetSecondFormula();
						CellUtil.UpdateReferences(area, count, ShiftDirection.Up, sheet, keepReferences, formula2, -1, formula2.Length, oldRow, oldColumn, newRow, newColumn);
						cell.SetSecondFormula(formula2);
					}
				}
				continue;
			}
			for (int k = 0; k < rangeCount; k++)
			{
				CellArea2 range = (CellArea2)band.Ranges[k];
				ArrayList shifted = RangeShifter.ShiftArea(sheet.ParentBook().InnerWorkbook().IsAutoCalc(), area, count, range, out changed);
				if (changed)
				{
					if (shifted.Count == 1)
					{
						band.Ranges[k] = shifted[0];
						continue;
					}
					// Pieces go to the end of the list, so k-- and rangeCount-- keep the loop on
					// the next original range and off the appended pieces.
					band.Ranges.RemoveAt(k--);
					rangeCount--;
					band.Ranges.AddRange(shifted);
				}
			}
		}
	}

	/// <summary>
	/// Adjusts row extents. With a positive count, a range ending just before index grows to end at
	/// index + count - 1 (rows 2-4, index 5, count 3 gives 2-7); any other range goes through
	/// RangeShifter.InsertRows, which may report it removed. Bands left with no ranges are deleted,
	/// with i-- keeping the loop position. Formula row references are then shifted from the first
	/// row recorded before the change to the new top-left row.
	/// </summary>
	internal void ShiftColumns(int index, int count)
	{
		for (int i = 0; i < Count; i++)
		{
			Band band = GetBand(i);
			if (band.Ranges == null || band.Ranges.Count == 0)
			{
				continue;
			}
			band.SortRanges();
			if (band.Ranges.Count > 1 && band.HasRelativeReferences())
			{
				SplitBandIntoRows(band);
			}
			int firstRow = ((CellArea2)band.Ranges[0]).StartRow;
			for (int j = band.RangeCount() - 1; j >= 0; j--)
			{
				CellArea2 area = (CellArea2)band.Ranges[j];
				bool removed = false;
				if (count > 0 && index == area.EndRow + 1)
				{
					area.EndRow = index + count - 1;
				}
				else
				{
					area = RangeShifter.InsertRows(area, index, count, ref removed);
				}
				if (removed)
				{
					band.Ranges.RemoveAt(j);
				}
				else
				{
					band.Ranges[j] = area;
				}
			}
			if (band.RangeCount() == 0)
			{
				RemoveAt(i);
				i--;
				continue;
			}
			int[] topLeft = band.GetTopLeft();
			int newRow = topLeft[0];
			foreach (Cell4 cell in band.GetConditions())
			{
				byte[] formula = cell.GetFirstFormula();
				if (formula != null)
				{
					CellUtil.ShiftRowReferences(Document, true, index, count, firstRow, newRow, -1, formula.Length - 1, formula);
					cell.SetFirstFormula(formula);
					if (cell.GetSecondFormula() != null)
					{
						formula = cell.GetSecondFormula();
						CellUtil.ShiftRowReferences(Document, true, index, count, firstRow, newRow, -1, formula.Length - 1, formula);
						cell.SetSecondFormula(formula);
					}
				}
			}
		}
	}

	/// <summary>
	/// Same scheme for column extents: with a positive count, a range ending just before index
	/// grows (columns 1-3, index 4, count 2 gives 1-5); any other range goes through
	/// RangeShifter.InsertColumns. Here the second formula is shifted whether or not a first
	/// formula exists.
	/// </summary>
	internal void ShiftRows(int index, int count)
	{
		for (int i = 0; i < Count; i++)
		{
			Band band = GetBand(i);
			if (band.Ranges == null || band.Ranges.Count == 0)
			{
				continue;
			}
			band.SortRanges();
			if (band.Ranges.Count > 1 && band.HasRelativeReferences())
			{
				SplitBandIntoRows(band);
			}
			int firstColumn = ((CellArea2)band.Ranges[0]).StartColumn;
			for (int j = band.RangeCount() - 1; j >= 0; j--)
			{
				CellArea2 area = (CellArea2)band.Ranges[j];
				bool removed = false;
				if (count > 0 && index == area.EndColumn + 1)
				{
					area.EndColumn = index + count - 1;
				}
				else
				{
					area = RangeShifter.InsertColumns(area, index, count, ref removed);
				}
				if (removed)
				{
					band.Ranges.RemoveAt(j);
				}
				else
				{
					band.Ranges[j] = area;
				}
			}
			if (band.RangeCount() == 0)
			{
				RemoveAt(i);
				i--;
				continue;
			}
			int[] topLeft = band.GetTopLeft();
			int newColumn = topLeft[1];
			foreach (Cell4 cell in band.GetConditions())
			{
				byte[] formula = cell.GetFirstFormula();
				if (formula != null)
				{
					CellUtil.ShiftColumnReferences(Document, true, index, count, firstColumn, newColumn, -1, formula.Length - 1, formula);
					cell.SetFirstFormula(formula);
				}
				if (cell.GetSecondFormula() != null)
				{
					formula = cell.GetSecondFormula();
					CellUtil.ShiftColumnReferences(Document, true, index, count, firstColumn, newColumn, -1, formula.Length - 1, formula);
					cell.SetSecondFormula(formula);
				}
			}
		}
	}

	/// <summary>
	/// Drops bands without ranges, null conditions, CellIs Between/NotBetween conditions still
	/// lacking a second formula after ParseFormulas, and any band left without conditions. Colour
	/// scale, data bar and icon set rules stay as they are; any other kind whose rule formula is
	/// null or equals the literal tested here gets BuildDefaultFormula. Always returns true.
	/// </summary>
	internal bool Normalize()
	{
		for (int i = 0; i < Count; i++)
		{
			Band band = GetBand(i);
			if (band.RangeCount() == 0)
			{
				RemoveAt(i--);
				continue;
			}
			for (int j = 0; j < band.ConditionCount(); j++)
			{
				Cell4 cell = band.GetCondition(j);
				if (cell == null)
				{
					band.RemoveConditionAt(j--);
					continue;
				}
				switch (cell.GetKind())
				{
				case CellKind4.CellIs:
				case CellKind4.Expression:
					cell.ParseFormulas();
					cell.GetFirstFormula();
					if (cell.Kind == CellKind4.CellIs && (cell.Operator == CellFlag.Between || cell.Operator == CellFlag.NotBetween) && cell.GetSecondFormula() == null)
					{
						band.RemoveConditionAt(j--);
					}
					break;
				case CellKind4.ColorScale:
				case CellKind4.DataBar:
				case CellKind4.IconSet:
					break;
				default:
					if (cell.GetRuleFormula() == null || cell.GetRuleFormula() == "=\" \"")
					{
						cell.SetRuleFormula(cell.BuildDefaultFormula());
					}
					break;
				}
			}
			if (band.ConditionCount() == 0)
			{
				RemoveAt(i--);
			}
		}
		return true;
	}

	/// <summary>
	/// True when start does not exceed end in both rows and columns, so a single cell passes.
	/// </summary>
	private static bool IsValidArea(CellArea2 area)
	{
		if (area.StartRow > area.EndRow)
		{
			return false;
		}
		if (area.StartColumn > area.EndColumn)
		{
			return false;
		}
		return true;
	}

	internal void FlushAll()
	{
		if (Count <= 0)
		{
			return;
		}
		for (int i = 0; i < Count; i++)
		{
			GetBand(i).Flush();
		}
	}

	/// <summary>
	/// Each Has check returns true at the first band reporting its flag and false for an empty
	/// list.
	/// </summary>
	internal bool HasAnyAltered()
	{
		if (Count > 0)
		{
			for (int i = 0; i < Count; i++)
			{
				if (GetBand(i).IsAltered())
				{
					return true;
				}
			}
		}
		return false;
	}

	internal bool HasAnyMarked()
	{
		if (Count > 0)
		{
			for (int i = 0; i < Count; i++)
			{
				if (GetBand(i).IsMarked())
				{
					return true;
				}
			}
		}
		return false;
	}

	internal bool HasAnyPinned()
	{
		if (Count > 0)
		{
			for (int i = 0; i < Count; i++)
			{
				if (GetBand(i).IsPinned())
				{
					return true;
				}
			}
		}
		return false;
	}
}
