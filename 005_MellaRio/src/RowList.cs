/*
 * Keeps an ordered list of CellTable entries, each holding an ArrayList of CellRange4 areas and a
 * set of cells, and keeps those areas and the cells' formula token arrays in step as regions are
 * copied, removed, inserted or shifted. Copy methods build new CellTable entries bound to this
 * list and take NextCellId from the source owner. Shift and resize methods rewrite each entry's
 * areas in place, then pass cell formula tokens through MessageRouter and store the results back.
 * When an entry must hold a single area, CopyRow or RebuildRow split it into one entry per area,
 * giving the copied cells fresh ids from Owner.NextCellId. Validate prunes entries and cells that
 * lack areas or required formulas.
 */
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal class RowList : System.Collections.CollectionBase
{
	/// <summary>
	/// Shared context. Its NextCellId counter supplies ids for cells created by CopyRow and
	/// RebuildRow, and both copy methods overwrite it with the source owner's value.
	/// </summary>
	internal WorkbookContext Owner;

	internal RowList(WorkbookContext owner)
	{
		Owner = owner;
	}

	/// <summary>
	/// Asks each entry to subtract the rectangle from its areas. An entry whose SubtractRegion
	/// returns true is dropped, and the index steps back so the entry that slides into that slot is
	/// still checked.
	/// </summary>
	public void RemoveMatching(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		for (int num = 0; num < Count; num++)
		{
			CellTable table = GetRow(num);
			if (table.SubtractRegion(firstRow, firstColumn, lastRow, lastColumn))
			{
				InnerList.RemoveAt(num--);
			}
		}
	}

	/// <summary>
	/// Appends a fresh copy of every source entry after any existing ones, with null format
	/// options. NextCellId is taken from the source owner first, so later ids continue from the
	/// source's counter.
	/// </summary>
	public void CopyFrom(RowList source)
	{
		Owner.NextCellId = source.Owner.NextCellId;
		for (int i = 0; i < source.Count; i++)
		{
			CellTable item = new CellTable(this);
			item.CopyWithFormat(source.GetRow(i), null);
			base.InnerList.Add(item);
		}
	}

	/// <summary>
	/// Same as CopyFrom, except options is passed to each CopyWithFormat call.
	/// </summary>
	internal void CopyFromWithStyle(RowList source, CopyOptions options)
	{
		Owner.NextCellId = source.Owner.NextCellId;
		for (int i = 0; i < source.Count; i++)
		{
			CellTable item = new CellTable(this);
			item.CopyWithFormat(source.GetRow(i), options);
			base.InnerList.Add(item);
		}
	}

	/// <summary>
	/// Maps each source area that overlaps sourceRange onto destRange by the same row and column
	/// offset. Example: sourceRange starts at row 2, column 1 and destRange at row 10, column 5; an
	/// overlap of rows 3–4, columns 1–2 becomes rows 11–12, columns 5–6. From another list, each
	/// mapped area becomes a new entry. From this list, it is merged into the entry's own area
	/// list.
	/// </summary>
	internal void AdjustSpans(RowList source, CellRange4 sourceRange, CellRange4 destRange, CopyOptions options, bool skip)
	{
		if (skip)
		{
			return;
		}
		CellRange4 target = default(CellRange4);
		for (int num = 0; num < source.Count; num++)
		{
			CellTable table = source.GetRow(num);
			// The area count is taken before the loop, so areas appended to this list inside the
			// loop are not visited.
			int count = table.ranges.Count;
			for (int num2 = 0; num2 < count; num2++)
			{
				CellRange4 range = (CellRange4)table.ranges[num2];
				object overlap = SheetRangeHelper.FindOverlap(range, sourceRange);
				if (overlap == null)
				{
					continue;
				}
				CellRange4 part = (CellRange4)overlap;
				target = default(CellRange4);
				target.FirstRow = part.FirstRow - sourceRange.FirstRow + destRange.FirstRow;
				target.FirstColumn = part.FirstColumn - sourceRange.FirstColumn + destRange.FirstColumn;
				target.LastRow = part.LastRow - part.FirstRow + target.FirstRow;
				target.LastColumn = part.LastColumn - part.FirstColumn + target.FirstColumn;
				if (source != this)
				{
					CellTable item = new CellTable(this);
					item.CopyFromWithRange(table, target);
					base.InnerList.Add(item);
				}
				else
				{
					SheetRangeHelper.MergeIntoList(table.ranges, target);
				}
			}
		}
	}

	/// <summary>
	/// Casts the stored item. The index must lie in 0..Count-1, or the ArrayList indexer throws.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public CellTable GetRow(int index)
	{
		return (CellTable)InnerList[index];
	}

	/// <summary>
	/// The new entry is always appended, so its index is Count - 1.
	/// </summary>
	public int AddNewRow()
	{
		InnerList.Add(new CellTable(this));
		return Count - 1;
	}

	internal int AppendRow(CellTable table)
	{
		InnerList.Add(table);
		return Count - 1;
	}

	/// <summary>
	/// Finds the first entry with an area containing (row, column) and makes (targetRow,
	/// targetColumn) part of that entry. Nothing changes if an area already covers the target. A
	/// one-row area widens by one column when the target sits just left or right of it. A
	/// one-column area grows by one row when the target sits just above or below. Otherwise a
	/// single-cell area is inserted at the front. Every path returns, so only that first matching
	/// entry is touched.
	/// </summary>
	internal void MarkRegion(int row, int column, int targetRow, int targetColumn)
	{
		for (int num = 0; num < Count; num++)
		{
			CellTable table = GetRow(num);
			foreach (CellRange4 range in table.ranges)
			{
				if (row < range.FirstRow || row > range.LastRow || column < range.FirstColumn || column > range.LastColumn)
				{
					continue;
				}
				// Scans from the last area down, and the first area that covers or borders the
				// target wins.
				for (int num2 = table.RangeCount() - 1; num2 >= 0; num2--)
				{
					CellRange4 current = (CellRange4)table.ranges[num2];
					if (targetRow >= current.FirstRow && targetRow <= current.LastRow)
					{
						if (targetColumn >= current.FirstColumn && targetColumn <= current.LastColumn)
						{
							return;
						}
						if (current.FirstRow == current.LastRow)
						{
							if (targetColumn == current.FirstColumn - 1)
							{
								current.FirstColumn--;
								table.ranges[num2] = current;
								return;
							}
							if (targetColumn == current.LastColumn + 1)
							{
								current.LastColumn++;
								table.ranges[num2] = current;
								return;
							}
						}
					}
					if (current.FirstColumn == current.LastColumn && targetColumn == current.FirstColumn)
					{
						if (targetRow == current.FirstRow - 1)
						{
							current.FirstRow--;
							table.ranges[num2] = current;
							return;
						}
						if (targetRow == current.LastRow + 1)
						{
							current.LastRow++;
							table.ranges[num2] = current;
							return;
						}
					}
				}
				CellRange4 added = default(CellRange4);
				added.FirstRow = targetRow;
				added.FirstColumn = targetColumn;
				added.LastRow = targetRow;
				added.LastColumn = targetColumn;
				// The method returns right after this change, so the enumerator over this same
				// list is never advanced afterwards.
				table.ranges.Insert(0, added);
				return;
			}
		}
	}

	/// <summary>
	/// When source is this list, a count of 1 makes areas that cover sourceRow also cover destRow,
	/// and larger counts go through ShiftRanges. From another list, each source entry's areas that
	/// cross the row block are copied into new entries placed at destRow.
	/// </summary>
	internal void ApplyRegion(RowList source, int sourceRow, int destRow, int count)
	{
		if (source == this)
		{
			if (count == 1)
			{
				for (int i = 0; i < Count; i++)
				{
					CellTable table = GetRow(i);
					ExtendToRow(table.ranges, sourceRow, destRow);
				}
			}
			else
			{
				for (int i = 0; i < Count; i++)
				{
					CellTable table = GetRow(i);
					ShiftRanges(table.ranges, sourceRow, destRow, count);
				}
			}
			return;
		}
		for (int j = 0; j < source.Count; j++)
		{
			CellTable table = source.GetRow(j);
			CopyShiftedRanges(table, sourceRow, destRow, count);
		}
	}

	/// <summary>
	/// BuildRowSegment gives the part of each area inside the block that starts at sourceRow, or
	/// null when there is none. The copy starts at destRow plus how far below sourceRow the area
	/// begins, clamped at zero, and keeps the segment's height and the area's columns. Example:
	/// area rows 7–12, sourceRow 5, segment rows 7–9, destRow 20 gives offset 2 and target rows
	/// 22–24.
	/// </summary>
	private void CopyShiftedRanges(CellTable source, int sourceRow, int destRow, int count)
	{
		ArrayList list = source.ranges;
		ArrayList arrayList = new ArrayList();
		for (int num = list.Count - 1; num >= 0; num--)
		{
			CellRange4 range = (CellRange4)list[num];
			object segment = SheetRangeHelper.BuildRowSegment(range, sourceRow, count);
			if (segment == null)
			{
				continue;
			}
			CellRange4 part = (CellRange4)segment;
			int offset = range.FirstRow - sourceRow;
			if (offset < 0)
			{
				offset = 0;
			}
			int firstRow = destRow + offset;
			int rowCount = part.LastRow - part.FirstRow + 1;
			CellRange4 target = default(CellRange4);
			target.FirstRow = firstRow;
			target.LastRow = firstRow + rowCount - 1;
			target.FirstColumn = range.FirstColumn;
			target.LastColumn = range.LastColumn;
			arrayList.Add(target);
		}
		// An entry is added only when at least one area produced a target.
		if (arrayList.Count == 0)
		{
			return;
		}
		CellTable item = new CellTable(this);
		item.CopyFromRanges(source, arrayList);
		base.InnerList.Add(item);
	}

	/// <summary>
	/// Only the highest-indexed area that has a segment is handled, because every branch after a
	/// non-null segment returns. The target row is destRow plus the clamped offset of the area
	/// below sourceRow.
	/// </summary>
	private void ShiftRanges(ArrayList ranges, int sourceRow, int destRow, int count)
	{
		for (int num = ranges.Count - 1; num >= 0; num--)
		{
			CellRange4 range = (CellRange4)ranges[num];
			object segment = SheetRangeHelper.BuildRowSegment(range, sourceRow, count);
			if (segment == null)
			{
				continue;
			}
			CellRange4 part = (CellRange4)segment;
			int lastRow = part.LastRow;
			int offset = range.FirstRow - sourceRow;
			if (offset < 0)
			{
				offset = 0;
			}
			int target = destRow + offset;
			// The destination directly follows the segment, so the area is stretched down instead.
			// Example: area rows 2–4, sourceRow 2, segment rows 2–4, destRow 5 gives target 5,
			// which becomes 5 + 4 - 2 = 7, so LastRow grows from 4 to 7.
			if (target == lastRow + 1)
			{
				target = target + lastRow - sourceRow;
				if (target > range.LastRow)
				{
					range.LastRow = target;
					ranges[num] = range;
				}
				return;
			}
			// If sourceRow is not within target+1..target+count, the block lands apart from the
			// area. A new area with the segment's height and the area's columns is added at
			// target.
			if (sourceRow < target + 1 || sourceRow > target + count)
			{
				int length = lastRow - part.FirstRow + 1;
				CellRange4 added = default(CellRange4);
				added.FirstRow = target;
				added.LastRow = target + length - 1;
				added.FirstColumn = range.FirstColumn;
				added.LastColumn = range.LastColumn;
				ranges.Add(added);
				return;
			}
			// The destination starts a little above sourceRow, so the area is only pulled up to
			// begin at target.
			if (target < range.FirstRow)
			{
				range.FirstRow = target;
				ranges[num] = range;
			}
			return;
		}
	}

	/// <summary>
	/// Uses the last area (by index) that contains sourceRow. If it already covers destRow, nothing
	/// changes. If destRow sits just above or below it, it grows by one row. Otherwise any other
	/// area, whatever its columns, is tried the same way. Failing all of these, a one-row area at
	/// destRow with the source area's columns is appended.
	/// </summary>
	private void ExtendToRow(ArrayList ranges, int sourceRow, int destRow)
	{
		for (int num = ranges.Count - 1; num >= 0; num--)
		{
			CellRange4 range = (CellRange4)ranges[num];
			if (range.FirstRow > sourceRow || range.LastRow < sourceRow)
			{
				continue;
			}
			if (range.FirstRow <= destRow && range.LastRow >= destRow)
			{
				return;
			}
			if (range.FirstRow == destRow + 1)
			{
				range.FirstRow--;
				ranges[num] = range;
				return;
			}
			if (range.LastRow == destRow - 1)
			{
				range.LastRow++;
				ranges[num] = range;
				return;
			}
			for (int num2 = ranges.Count - 1; num2 >= 0; num2--)
			{
				if (num2 == num)
				{
					continue;
				}
				CellRange4 other = (CellRange4)ranges[num2];
				if (other.FirstRow <= destRow && other.LastRow >= destRow)
				{
					return;
				}
				if (other.FirstRow == destRow + 1)
				{
					other.FirstRow--;
					ranges[num2] = other;
					return;
				}
				if (other.LastRow == destRow - 1)
				{
					other.LastRow++;
					ranges[num2] = other;
					return;
				}
			}
			CellRange4 added = default(CellRange4);
			added.FirstRow = destRow;
			added.LastRow = destRow;
			added.FirstColumn = range.FirstColumn;
			added.LastColumn = range.LastColumn;
			ranges.Add(added);
			return;
		}
	}

	/// <summary>
	/// Gives each of parts[1..] a new entry, appended at the end, with the same isProtected flag,
	/// that one area and copies of all cells with fresh ids. The original entry keeps only
	/// parts[0], so parts must not be empty.
	/// </summary>
	internal void RebuildRow(CellTable table, ArrayList parts)
	{
		for (int i = parts.Count - 1; i > 0; i--)
		{
			int index = AddNewRow();
			CellTable row = GetRow(index);
			row.isProtected = table.isProtected;
			row.ranges.Add(parts[i]);
			for (int j = 0; j < table.CellCount(); j++)
			{
				Cell3 cell = new Cell3(row);
				cell.CopyFrom(table.GetCell(j), null);
				cell.SetId(Owner.NextCellId++);
				row.AppendCell(cell);
			}
		}
		table.ranges.Clear();
		table.ranges.Add(parts[0]);
	}

	/// <summary>
	/// Same split as RebuildRow but over the entry's own areas. Each area after the first moves to
	/// a new entry with copied cells and fresh ids. Removing from the end keeps the lower indices
	/// valid. The original ends with one area, and its cells' ParsedFormula1 and ParsedFormula2 are
	/// cleared.
	/// </summary>
	internal void CopyRow(CellTable table)
	{
		ArrayList ranges = table.ranges;
		for (int i = ranges.Count - 1; i > 0; i--)
		{
			int index = AddNewRow();
			CellTable row = GetRow(index);
			row.isProtected = table.isProtected;
			CellRange4 range = (CellRange4)ranges[i];
			row.ranges.Add(range);
			for (int j = 0; j < table.CellCount(); j++)
			{
				Cell3 cell = new Cell3(row);
				cell.CopyFrom(table.GetCell(j), null);
				cell.SetId(Owner.NextCellId++);
				row.AppendCell(cell);
			}
			ranges.RemoveAt(i);
		}
		for (int k = 0; k < table.CellCount(); k++)
		{
			table.GetCell(k).ParsedFormula1 = null;
			table.GetCell(k).ParsedFormula2 = null;
		}
	}

	/// <summary>
	/// Align values other than Delete and Insert do nothing.
	/// </summary>
	internal void PaintSegment(CellRange4 range, int count, Align align, WorkbookContext context, bool flag)
	{
		if (align == Align.Delete)
		{
			RemoveSegment(range, count, context, flag);
			return;
		}
		if (align == Align.Insert)
		{
			InsertSegment(range, count, context, flag);
		}
	}

	/// <summary>
	/// Rewrites each cell's first formula tokens through WritePhased and stores them back. The
	/// second formula is processed only for kinds Any and Custom. The four position arguments are
	/// passed straight through.
	/// </summary>
	private void UpdateFormulas(CellTable table, CellRange4 range, int count, Align align, WorkbookContext context, bool flag, int firstRow, int firstColumn, int row, int column)
	{
		for (int num = 0; num < table.CellCount(); num++)
		{
			Cell3 cell = table.GetCell(num);
			if (cell.GetFormula1() != null)
			{
				byte[] tokens = cell.GetFormula1();
				MessageRouter.WritePhased(range, count, align, context, flag, tokens, -1, tokens.Length, firstRow, firstColumn, row, column);
				cell.SetFormula1(tokens);
			}
			if (cell.GetKind() != DataKind.Any && cell.GetKind() != DataKind.Custom)
			{
				continue;
			}
			if (cell.GetFormula2() != null)
			{
				byte[] tokens2 = cell.GetFormula2();
				MessageRouter.WritePhased(range, count, align, context, flag, tokens2, -1, tokens2.Length, firstRow, firstColumn, row, column);
				cell.SetFormula2(tokens2);
			}
		}
	}

	/// <summary>
	/// For each entry with areas, ApplyOverlapToRanges splits the areas into two lists for the
	/// inserted segment. A non-matching entry gets both lists back and one formula update. A
	/// matching entry keeps only the first list, or only the second when the first is empty.
	/// </summary>
	private void InsertSegment(CellRange4 range, int count, WorkbookContext context, bool flag)
	{
		for (int num = 0; num < Count; num++)
		{
			CellTable table = GetRow(num);
			if (table.ranges == null || table.ranges.Count == 0)
			{
				continue;
			}
			table.ReleaseCells();
			bool matches = table.IsCellMatchingKey();
			ArrayList arrayList = new ArrayList();
			ArrayList arrayList2 = new ArrayList();
			SheetRangeHelper.ApplyOverlapToRanges(table.ranges, Owner.GetWorkbook().GetSettings().UseOverlapMode(), range, count, arrayList, arrayList2);
			// These bounds are read before the areas are replaced, and they feed the update for
			// the first list.
			int[] array = table.FindBoundaries();
			int num2 = array[0];
			int num3 = array[1];
			if (!matches)
			{
				table.ranges.Clear();
				table.ranges.AddRange(arrayList);
				table.ranges.AddRange(arrayList2);
				UpdateFormulas(table, range, count, Align.Insert, context, flag, num2, num3, num2, num3);
				continue;
			}
			table.ranges.Clear();
			if (arrayList.Count == 0)
			{
				if (arrayList2.Count == 0)
				{
					continue;
				}
				table.ranges.AddRange(arrayList2);
				array = table.FindBoundaries();
				num2 = array[0];
				num3 = array[1];
				// Bounds are recomputed from the new areas, and the first-column argument is
				// reduced by count.
				UpdateFormulas(table, range, count, Align.Insert, context, flag, num2, num3 - count, num2, num3);
				continue;
			}
			table.ranges.AddRange(arrayList);
			UpdateFormulas(table, range, count, Align.Insert, context, flag, num2, num3, num2, num3);
			if (arrayList2.Count == 0)
			{
				continue;
			}
			// When both lists are non-empty, a copy of the entry with the second list's areas
			// added is inserted before the original.
			CellTable copy = new CellTable(this);
			copy.CopyFrom(table);
			table = copy;
			InnerList.Insert(num, table);
			table.ranges.AddRange(arrayList2);
			array = table.FindBoundaries();
			num2 = array[0];
			num3 = array[1];
			UpdateFormulas(table, range, count, Align.Insert, context, flag, num2, num3 - count, num2, num3);
			// Skips past the original, now one slot further on, so it is not processed twice.
			num++;
		}
	}

	/// <summary>
	/// Entries with a flagged cell or a non-matching key only have each area reduced. A single
	/// remaining piece replaces the area; otherwise the area is removed and any pieces are appended
	/// past rangeCount, so they are not revisited. Other entries are split down to one area, and
	/// that area is reduced before every formula is rewritten.
	/// </summary>
	private void RemoveSegment(CellRange4 range, int count, WorkbookContext context, bool flag)
	{
		for (int num = 0; num < Count; num++)
		{
			CellTable table = GetRow(num);
			if (table.ranges == null || table.ranges.Count == 0)
			{
				continue;
			}
			int rangeCount = table.ranges.Count;
			bool changed = false;
			table.ReleaseCells();
			if (table.IsAnyCellFlagged() || !table.IsCellMatchingKey())
			{
				for (int j = 0; j < rangeCount; j++)
				{
					CellRange4 current = (CellRange4)table.ranges[j];
					ArrayList remaining = SheetRangeHelper.SubtractRangeWithMode(context.GetWorkbook().GetSettings().UseOverlapMode(), range, count, current, out changed);
					if (!changed)
					{
						continue;
					}
					if (remaining.Count == 1)
					{
						table.ranges[j] = remaining[0];
					}
					else
					{
						table.ranges.RemoveAt(j--);
						rangeCount--;
						table.ranges.AddRange(remaining);
					}
				}
				continue;
			}
			if (rangeCount > 1)
			{
				CopyRow(table);
			}
			CellRange4 first = (CellRange4)table.ranges[0];
			ArrayList parts = SheetRangeHelper.ExcludeColumnRanges(range, first, out changed);
			if (changed && parts != null && parts.Count > 1)
			{
				RebuildRow(table, parts);
			}
			// Read again because CopyRow or RebuildRow may have changed the first area.
			first = (CellRange4)table.ranges[0];
			int firstRow = first.FirstRow;
			int firstColumn = first.FirstColumn;
			// row and column default to the old top-left and change only when the subtraction
			// altered the area.
			int row = firstRow;
			int column = firstColumn;
			parts = SheetRangeHelper.SubtractRangeWithMode(context.GetWorkbook().GetSettings().UseOverlapMode(), range, count, first, out changed);
			if (changed)
			{
				table.ranges = parts;
				int[] bounds = table.FindBoundaries();
				row = bounds[0];
				column = bounds[1];
			}
			for (int i = 0; i < table.CellCount(); i++)
			{
				Cell3 cell = table.GetCell(i);
				if (cell.GetFormula1() != null)
				{
					byte[] tokens = cell.GetFormula1();
					MessageRouter.WritePhased(range, count, Align.Delete, context, flag, tokens, -1, tokens.Length, firstRow, firstColumn, row, column);
					cell.SetFormula1(tokens);
				}
				if (cell.GetKind() != DataKind.Any && cell.GetKind() != DataKind.Custom)
				{
					continue;
				}
				if (cell.GetFormula2() != null)
				{
					byte[] tokens2 = cell.GetFormula2();
					MessageRouter.WritePhased(range, count, Align.Delete, context, flag, tokens2, -1, tokens2.Length, firstRow, firstColumn, row, column);
					cell.SetFormula2(tokens2);
				}
			}
		}
	}

	/// <summary>
	/// Applies a row shift (start, count) to every entry's areas. An area ending just above start,
	/// with a positive count, is stretched to end at start + count - 1; for example, rows 3–5 with
	/// start 6 and count 2 become rows 3–7. Other areas go through AdjustRowBounds, which may mark
	/// them removed. The second formula is rewritten only when the first is present.
	/// </summary>
	internal void ExpandSpan(int start, int count)
	{
		for (int num = 0; num < Count; num++)
		{
			CellTable table = GetRow(num);
			if (table.ranges == null || table.ranges.Count == 0)
			{
				continue;
			}
			table.ReleaseCells();
			if (table.ranges.Count > 1 && table.IsCellMatchingKey())
			{
				CopyRow(table);
			}
			CellRange4 first = (CellRange4)table.ranges[0];
			// Read after any split, so this is the top row of the entry's first area before the
			// shift.
			int firstRow = first.FirstRow;
			for (int num2 = table.RangeCount() - 1; num2 >= 0; num2--)
			{
				CellRange4 range = (CellRange4)table.ranges[num2];
				bool removed = false;
				if (count > 0 && start == range.LastRow + 1)
				{
					range.LastRow = start + count - 1;
				}
				else
				{
					range = SheetRangeHelper.AdjustRowBounds(range, start, count, ref removed);
				}
				if (removed)
				{
					table.ranges.RemoveAt(num2);
				}
				else
				{
					table.ranges[num2] = range;
				}
			}
			// Removes an entry that has no areas left, then steps the index back so the next entry
			// is not skipped.
			if (table.RangeCount() == 0)
			{
				RemoveAt(num);
				num--;
				continue;
			}
			int[] bounds = table.FindBoundaries();
			int row = bounds[0];
			foreach (Cell3 cell in table.CellList())
			{
				byte[] tokens = cell.GetFormula1();
				if (tokens == null)
				{
					continue;
				}
				MessageRouter.WriteSessionPayload(Owner, true, start, count, firstRow, row, -1, tokens.Length - 1, tokens);
				cell.SetFormula1(tokens);
				if (cell.GetFormula2() != null)
				{
					tokens = cell.GetFormula2();
					MessageRouter.WriteSessionPayload(Owner, true, start, count, firstRow, row, -1, tokens.Length - 1, tokens);
					cell.SetFormula2(tokens);
				}
			}
		}
	}

	/// <summary>
	/// Column counterpart of ExpandSpan, using AdjustColumnBounds and WriteSessionChecked. Here the
	/// second formula is rewritten even when the first is null.
	/// </summary>
	internal void ShrinkSpan(int start, int count)
	{
		for (int num = 0; num < Count; num++)
		{
			CellTable table = GetRow(num);
			if (table.ranges == null || table.ranges.Count == 0)
			{
				continue;
			}
			table.ReleaseCells();
			if (table.ranges.Count > 1 && table.IsCellMatchingKey())
			{
				CopyRow(table);
			}
			CellRange4 first = (CellRange4)table.ranges[0];
			int firstColumn = first.FirstColumn;
			for (int num2 = table.RangeCount() - 1; num2 >= 0; num2--)
			{
				CellRange4 range = (CellRange4)table.ranges[num2];
				bool removed = false;
				if (count > 0 && start == range.LastColumn + 1)
				{
					range.LastColumn = start + count - 1;
				}
				else
				{
					range = SheetRangeHelper.AdjustColumnBounds(range, start, count, ref removed);
				}
				if (removed)
				{
					table.ranges.RemoveAt(num2);
				}
				else
				{
					table.ranges[num2] = range;
				}
			}
			if (table.RangeCount() == 0)
			{
				RemoveAt(num);
				num--;
				continue;
			}
			int[] bounds = table.FindBoundaries();
			int column = bounds[1];
			foreach (Cell3 cell in table.CellList())
			{
				byte[] tokens = cell.GetFormula1();
				if (tokens != null)
				{
					MessageRouter.WriteSessionChecked(Owner, true, start, count, firstColumn, column, -1, tokens.Length - 1, tokens);
					cell.SetFormula1(tokens);
				}
				if (cell.GetFormula2() != null)
				{
					tokens = cell.GetFormula2();
					MessageRouter.WriteSessionChecked(Owner, true, start, count, firstColumn, column, -1, tokens.Length - 1, tokens);
					cell.SetFormula2(tokens);
				}
			}
		}
	}

	/// <summary>
	/// Drops entries with no areas, null cells and cells missing needed formulas, then drops any
	/// entry left with no cells. Between and NotBetween cells are normalized and must keep formula
	/// 1. With Style 0 and kind Any or Custom, they also need formula 2. Equal, NotEqual and
	/// GreaterThan cells are kept as they are. Any other operator has its condition rebuilt. The
	/// method always returns true.
	/// </summary>
	internal bool Validate()
	{
		for (int i = 0; i < Count; i++)
		{
			CellTable table = GetRow(i);
			if (table.RangeCount() == 0)
			{
				RemoveAt(i--);
				continue;
			}
			for (int num = 0; num < table.CellCount(); num++)
			{
				Cell3 cell = table.GetCell(num);
				if (cell == null)
				{
					table.RemoveCell(num--);
					continue;
				}
				RecordKind2 kind = cell.GetOperator();
				switch (kind)
				{
				case RecordKind2.Between:
				case RecordKind2.NotBetween:
					break;
				case RecordKind2.Equal:
				case RecordKind2.NotEqual:
				case RecordKind2.GreaterThan:
					continue;
				default:
					cell.SetCondition(cell.BuildCondition());
					continue;
				}
				cell.NormalizeFormulas();
				if (cell.GetFormula1() == null)
				{
					table.RemoveCell(num--);
					continue;
				}
				if ((int)cell.Style != 0)
				{
					continue;
				}
				if (cell.Kind != DataKind.Any && cell.Kind != DataKind.Custom)
				{
					continue;
				}
				if (cell.GetFormula2() == null)
				{
					table.RemoveCell(num--);
				}
			}
			if (table.CellCount() == 0)
			{
				RemoveAt(i--);
			}
		}
		return true;
	}

	/// <summary>
	/// Calls Clone on every entry in order.
	/// </summary>
	internal void ResetRows()
	{
		if (Count <= 0)
		{
			return;
		}
		for (int i = 0; i < Count; i++)
		{
			CellTable table = GetRow(i);
			table.Clone();
		}
	}

	/// <summary>
	/// Returns true at the first entry reporting HasUnstoredCells, and false for an empty list.
	/// </summary>
	internal bool AnyPending()
	{
		if (Count <= 0)
		{
			return false;
		}
		for (int i = 0; i < Count; i++)
		{
			CellTable table = GetRow(i);
			if (table.HasUnstoredCells())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true at the first entry reporting HasPendingCells, and false for an empty list.
	/// </summary>
	internal bool AnyDirty()
	{
		if (Count <= 0)
		{
			return false;
		}
		for (int i = 0; i < Count; i++)
		{
			CellTable table = GetRow(i);
			if (table.HasPendingCells())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true at the first entry reporting HasCellsWithValue, and false for an empty list.
	/// </summary>
	internal bool AnyRemovable()
	{
		if (Count <= 0)
		{
			return false;
		}
		for (int i = 0; i < Count; i++)
		{
			CellTable table = GetRow(i);
			if (table.HasCellsWithValue())
			{
				return true;
			}
		}
		return false;
	}
}
