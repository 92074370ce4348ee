/*
 * Holds the BoolValue areas of one Worksheet2, each area carrying a list of CellBounds ranges.
 * Adding bounds first carves them out of the areas already listed, and any area left with no
 * ranges is dropped. The move and rebase methods take the matching parts of a source collection's
 * ranges and place them at new positions: as new areas when the source is another collection, or
 * merged back into the same area's list. RebuildFromBounds shifts every area's ranges, may split
 * an area in two, and then rewrites its formula bytes through UpdateFormulas. savedIndex is shared
 * state: CopyFrom copies it, RestoreState clears it, and any value other than -1 makes HasOverlap
 * true.
 */
using System;
using System.Collections;

/// <summary>
/// Collection of cell ranges
/// </summary>
internal class RecordCollection5 : System.Collections.CollectionBase
{
	private Worksheet2 owner;

	internal Worksheet2 Owner
	{
		get
		{
			return owner;
		}
	}

	/// <summary>
	/// -1 means no saved index; any other value makes HasOverlap return true.
	/// </summary>
	private int savedIndex = -1;

	internal RecordCollection5(Worksheet2 sheet)
	{
		owner = sheet;
	}

	/// <summary>
	/// Appends the area as it is, without carving its ranges out of the other areas as AddAreaParts
	/// does, and returns its index.
	/// </summary>
	internal int AddArea(BoolValue area)
	{
		InnerList.Add(area);
		return Count - 1;
	}

	/// <summary>
	/// Adds a new empty area.
	/// </summary>
	public int AddNewArea()
	{
		BoolValue area = new BoolValue(this);
		InnerList.Add(area);
		return Count - 1;
	}

	/// <summary>
	/// Each range of the incoming area is first removed from every area already listed, so those
	/// cells end up belonging only to the new area. The area is not in the list yet during that
	/// step, so its own ranges are left intact. An area with no ranges skips that step and is
	/// simply appended.
	/// </summary>
	public int AddAreaParts(BoolValue area)
	{
		int result;
		if (area.GetRanges().Count == 0)
		{
			InnerList.Add(area);
			result = Count - 1;
		}
		else
		{
			for (int i = 0; i < area.GetRanges().Count; i++)
			{
				CellBounds current = (CellBounds)area.GetRanges()[i];
				AddBoundsToArea(current);
			}
			InnerList.Add(area);
			result = Count - 1;
		}
		return result;
	}

	public BoolValue this[int index]
	{
		get
		{
			return (BoolValue)InnerList[index];
		}
	}

	public void ShiftAreas(int first, int second)
	{
		foreach (BoolValue item in this)
		{
			item.SetPosition(first, second);
		}
	}

	/// <summary>
	/// After RemoveAt the index is stepped back, so the area that slides into slot i is still
	/// checked. For areas A, B, C where B becomes empty: at i=1 B is removed, i drops to 0 and then
	/// returns to 1, and C is examined.
	/// </summary>
	public void AddBoundsToArea(CellBounds bounds)
	{
		for (int i = 0; i < Count; i++)
		{
			BoolValue area = this[i];
			area.ExcludeBounds(bounds);
			if (area.GetRanges().Count <= 0)
			{
				RemoveAt(i--);
			}
		}
	}

	/// <summary>
	/// Works like AddBoundsToArea, except that the area passed as keep stays in the list even when
	/// it has no ranges left.
	/// </summary>
	internal void ExcludeBounds(CellBounds bounds, BoolValue keep)
	{
		for (int i = 0; i < Count; i++)
		{
			BoolValue area = this[i];
			area.ExcludeBounds(bounds);
			if (area != keep && area.GetRanges().Count <= 0)
			{
				RemoveAt(i--);
			}
		}
	}

	/// <summary>
	/// Returns the first area that has a range containing the cell. If that range is a single cell,
	/// the area itself is returned; otherwise a new area is returned that is copied from it and
	/// limited to this one cell. When no range matches, a new area holding just the cell is
	/// returned. Neither new area is added to this collection.
	/// </summary>
	public BoolValue FindOrCreateArea(int column, int row)
	{
		CellBounds cell = default(CellBounds);
		cell.Left = column;
		cell.Right = column;
		cell.Top = row;
		cell.Bottom = row;
		for (int num = 0; num < Count; num++)
		{
			BoolValue area = this[num];
			for (int i = 0; i < area.GetRanges().Count; i++)
			{
				CellBounds range = (CellBounds)area.GetRanges()[i];
				if (column < range.Left || column > range.Right)
				{
					continue;
				}
				if (row < range.Top || row > range.Bottom)
				{
					continue;
				}
				if (range.Left == range.Right && range.Top == range.Bottom)
				{
					return area;
				}
				BoolValue part = new BoolValue(this);
				part.CopyPart(area, cell, Owner, null);
				return part;
			}
		}
		BoolValue created = new BoolValue(this);
		created.GetRanges().Add(cell);
		return created;
	}

	/// <summary>
	/// Each source area is cloned into a new BoolValue owned by this collection and appended after
	/// any areas already present.
	/// </summary>
	internal void CopyFrom(RecordCollection5 source)
	{
		for (int i = 0; i < source.Count; i++)
		{
			BoolValue area = source[i];
			BoolValue copy = new BoolValue(this);
			copy.CloneFrom(area);
			AddArea(copy);
		}
		savedIndex = source.savedIndex;
	}

	/// <summary>
	/// Calls GetPosition on each area and discards the outputs; the move and rebase methods call
	/// this before they start.
	/// </summary>
	private void RefreshAreas()
	{
		foreach (BoolValue item in this)
		{
			item.GetPosition(out int first, out int second);
		}
	}

	internal void MoveAreasDown(RecordCollection5 source, int start, int target, int length, RenderState state)
	{
		RefreshAreas();
		for (int i = 0; i < source.Count; i++)
		{
			BoolValue area = source[i];
			// The count is read once, so ranges merged into this same list when this == source are
			// not visited again in this pass.
			int count = area.GetRanges().Count;
			for (int j = 0; j < count; j++)
			{
				CellBounds range = (CellBounds)area.GetRanges()[j];
				object part = CellRangeZalnenor.SplitRangeByRow(range, start, length);
				if (part != null)
				{
					CellBounds value = (CellBounds)part;
					CellBounds moved = default(CellBounds);
					// Only the columns are relocated, and the width is kept: a part with Left 2
					// and Right 4 and a target of 7 becomes Left 7, Right 9. The rows are
					// unchanged.
					moved.Left = target;
					moved.Top = value.Top;
					moved.Right = value.Right - value.Left + moved.Left;
					moved.Bottom = value.Bottom;
					if (this != source)
					{
						BoolValue copy = new BoolValue(this);
						copy.CopyPart(area, moved, owner, state);
						InnerList.Add(copy);
					}
					else
					{
						CellRangeZalnenor.MergeRangeIntoList(area.GetRanges(), moved);
					}
				}
			}
		}
	}

	/// <summary>
	/// Mirrors MoveAreasDown, but relocates rows instead: a part with Top 3 and Bottom 5 and a
	/// target of 10 becomes Top 10, Bottom 12.
	/// </summary>
	internal void MoveAreasRight(RecordCollection5 source, int start, int target, int length, RenderState state)
	{
		RefreshAreas();
		for (int i = 0; i < source.Count; i++)
		{
			BoolValue area = source[i];
			int count = area.GetRanges().Count;
			for (int j = 0; j < count; j++)
			{
				CellBounds range = (CellBounds)area.GetRanges()[j];
				object part = CellRangeZalnenor.SplitRangeByColumn(range, start, length);
				if (part != null)
				{
					CellBounds value = (CellBounds)part;
					CellBounds moved = default(CellBounds);
					moved.Left = value.Left;
					moved.Right = value.Right;
					moved.Top = target;
					moved.Bottom = value.Bottom - value.Top + target;
					if (this != source)
					{
						BoolValue copy = new BoolValue(this);
						copy.CopyPart(area, moved, owner, state);
						InnerList.Add(copy);
					}
					else
					{
						CellRangeZalnenor.MergeRangeIntoList(area.GetRanges(), moved);
					}
				}
			}
		}
	}

	/// <summary>
	/// When skip is true, nothing is done. Otherwise each range's overlap with from is moved by the
	/// offset from from to to. For example, from.Left 2, to.Left 5 and a part spanning columns 3–4
	/// gives columns 6–7.
	/// </summary>
	internal void RebaseAreas(RecordCollection5 source, CellBounds from, CellBounds to, RenderState state, bool skip)
	{
		if (skip)
		{
			return;
		}
		RefreshAreas();
		for (int i = 0; i < source.Count; i++)
		{
			BoolValue area = source[i];
			int count = area.GetRanges().Count;
			for (int j = 0; j < count; j++)
			{
				CellBounds range = (CellBounds)area.GetRanges()[j];
				object part = CellRangeZalnenor.IntersectRangesOrNull(range, from);
				if (part == null)
				{
					continue;
				}
				CellBounds value = (CellBounds)part;
				CellBounds moved = default(CellBounds);
				moved.Left = value.Left - from.Left + to.Left;
				moved.Top = value.Top - from.Top + to.Top;
				moved.Right = value.Right - value.Left + moved.Left;
				moved.Bottom = value.Bottom - value.Top + moved.Top;
				if (this != source)
				{
					BoolValue copy = new BoolValue(this);
					copy.CopyPart(area, moved, owner, state);
					InnerList.Add(copy);
				}
				else
				{
					CellRangeZalnenor.MergeRangeIntoList(area.GetRanges(), moved);
				}
			}
		}
	}

	/// <summary>
	/// For each area that has ranges, the shift helper chosen by kind sorts the shifted ranges into
	/// inside and outside. An area that is not shiftable keeps all of them and updates its formulas
	/// at its old position.
	/// </summary>
	internal void RebuildFromBounds(CellBounds bounds, int amount, ItemKind kind, Worksheet2 sheet, bool flag)
	{
		Workbook2 book = owner.GetWorkbook();
		for (int i = 0; i < Count; i++)
		{
			BoolValue area = this[i];
			if (area.GetRanges() == null || area.GetRanges().Count == 0)
			{
				continue;
			}
			area.GetPosition(out int first, out int second);
			bool shiftable = area.IsShiftable();
			ArrayList inside = new ArrayList();
			ArrayList outside = new ArrayList();
			switch (kind)
			{
			case ItemKind.ShiftLeft:
				CellRangeZalnenor.ApplyShiftToList(area.GetRanges(), book.GetSettings().IsExtendedFormat(), bounds, amount, inside, outside);
				break;
			case ItemKind.ShiftDown:
				CellRangeZalnenor.ApplyColumnShiftToList(area.GetRanges(), book.GetSettings().IsExtendedFormat(), bounds, amount, inside, outside);
				break;
			case ItemKind.ShiftUp:
				CellRangeZalnenor.ApplyShiftToRowList(area.GetRanges(), book.GetSettings().IsExtendedFormat(), bounds, amount, inside, outside);
				break;
			case ItemKind.ShiftRight:
				CellRangeZalnenor.ApplyRowShiftToList(area.GetRanges(), book.GetSettings().IsExtendedFormat(), bounds, amount, inside, outside);
				break;
			}
			if (!shiftable)
			{
				area.GetRanges().Clear();
				area.GetRanges().AddRange(inside);
				area.GetRanges().AddRange(outside);
				UpdateFormulas(false, area, bounds, amount, kind, sheet, flag, first, second);
				continue;
			}
			// A shiftable area keeps the inside ranges, and its formulas are updated without
			// shifting.
			area.GetRanges().Clear();
			if (inside.Count != 0)
			{
				area.GetRanges().AddRange(inside);
				UpdateFormulas(false, area, bounds, amount, kind, sheet, flag, first, second);
			}
			if (outside.Count == 0)
			{
				continue;
			}
			if (inside.Count != 0)
			{
				// When both lists are filled, a copy carrying the area's settings is inserted at i
				// and takes the outside ranges, while the original moves to i+1 and keeps the
				// inside ranges. The i++ stops the loop from processing the original a second
				// time.
				BoolValue copy = new BoolValue(this);
				copy.CopySettings(area);
				area = copy;
				InnerList.Insert(i, area);
				i++;
			}
			area.GetRanges().AddRange(outside);
			// The formula position is taken from the outside area's origin and is then moved by
			// the shift.
			int[] origin = area.GetOrigin();
			first = origin[0];
			second = origin[1];
			UpdateFormulas(true, area, bounds, amount, kind, sheet, flag, first, second);
		}
	}

	/// <summary>
	/// When shift is true, the reference position moves by amount in the direction of kind. For
	/// example, first 4 with ShiftRight and an amount of 2 gives 6, and ShiftUp subtracts from
	/// second. WritePhased receives the whole byte span along with both the moved and the original
	/// positions, and the array is assigned back afterwards.
	/// </summary>
	private void UpdateFormulas(bool shift, BoolValue area, CellBounds bounds, int amount, ItemKind kind, Worksheet2 sheet, bool flag, int first, int second)
	{
		int num = first;
		int num2 = second;
		if (shift)
		{
			switch (kind)
			{
			case ItemKind.ShiftDown:
				num2 += amount;
				break;
			case ItemKind.ShiftLeft:
				num -= amount;
				break;
			case ItemKind.ShiftRight:
				num += amount;
				break;
			case ItemKind.ShiftUp:
				num2 -= amount;
				break;
			}
		}
		if (area.FirstFormula != null)
		{
			byte[] firstFormula = area.FirstFormula;
			BinaryCodecHelper.WritePhased(bounds, amount, kind, sheet, flag, firstFormula, 0, firstFormula.Length - 1, num, num2, first, second);
			area.FirstFormula = firstFormula;
		}
		// Only the Between and NotBetween kinds have their second formula rewritten.
		if (area.GetValueKind() != ValueKind.Between && area.GetValueKind() != ValueKind.NotBetween)
		{
			return;
		}
		if (area.SecondFormula != null)
		{
			byte[] secondFormula = area.SecondFormula;
			BinaryCodecHelper.WritePhased(bounds, amount, kind, sheet, flag, secondFormula, 0, secondFormula.Length - 1, num, num2, first, second);
			area.SecondFormula = secondFormula;
		}
	}

	/// <summary>
	/// An amount of zero does nothing; otherwise every area applies the change against the owner.
	/// </summary>
	internal void ApplyToAll(int index, int amount)
	{
		if (amount != 0)
		{
			foreach (BoolValue item in this)
			{
				item.ApplyChange(index, amount, owner);
			}
		}
	}

	/// <summary>
	/// An amount of zero does nothing; otherwise every area updates itself against the owner.
	/// </summary>
	internal void UpdateAreas(int index, int amount)
	{
		if (amount != 0)
		{
			foreach (BoolValue item in this)
			{
				item.UpdateArea(index, amount, owner);
			}
		}
	}

	internal int SavedIndex
	{
		get
		{
			return savedIndex;
		}
		set
		{
			savedIndex = value;
		}
	}

	/// <summary>
	/// Apart from a saved index, this is true only when the owner's active cell lies inside a range
	/// of an enabled area of the List kind.
	/// </summary>
	internal bool HasOverlap
	{
		get
		{
			if (savedIndex != -1)
			{
				return true;
			}
			if (Count == 0)
			{
				return false;
			}
			string text = owner.GetActiveCellName();
			DateConverter.ParseCellName(text, out int column, out int row);
			foreach (BoolValue item in this)
			{
				if (item.GetCellKind() != CellKind3.List || !item.IsEnabled())
				{
					continue;
				}
				ArrayList arrayList = item.GetRanges();
				if (arrayList == null || arrayList.Count == 0)
				{
					continue;
				}
				foreach (CellBounds range in arrayList)
				{
					if (column >= range.Left && column <= range.Right && row >= range.Top && row <= range.Bottom)
					{
						return true;
					}
				}
			}
			return false;
		}
	}

	internal void RestoreState(byte[] data)
	{
		// Reads a 32-bit index at byte offset 10 in machine byte order; it throws if data is
		// shorter than 14 bytes.
		int index = BitConverter.ToInt32(data, 10);
		if (index != -1)
		{
			// Removes that record from the owner's records and resets the saved index.
			owner.GetRecords().RemoveAt(index);
			savedIndex = -1;
		}
	}

	/// <summary>
	/// Returns true as soon as any area reports IsValid, calling GetPosition on each area checked
	/// up to that point. Returns false when the collection is empty or when no area is valid.
	/// </summary>
	internal bool AllAreasValid()
	{
		for (int num = 0; num < Count; num++)
		{
			this[num].GetPosition(out int first, out int second);
			if (this[num].IsValid())
			{
				return true;
			}
		}
		return false;
	}
}
