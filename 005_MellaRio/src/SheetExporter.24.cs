/*
 * Filters lists of GroupItem objects against a record's payload. The two Collect methods scan
 * positions from the record's start index up to record.Offset and look up a PivotField2 for each
 * position from parts. An item is kept only if it agrees at every position that is checked.
 * CollectByValueAt applies a simpler single-slot test.
 */
using System.Collections;
internal partial class SheetExporter
{
	/// <summary>
	/// A Summary record yields an empty list, and a locked record returns the same items list
	/// instance rather than a copy. For example, with RecordId 2 and Offset 5, positions 2, 3 and 4
	/// are tested.
	/// </summary>
	internal System.Collections.ArrayList CollectMatches(System.Collections.ArrayList items, Record2 record, bool skipExcluded, ArrayPartList parts)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		if (record.Kind == CellFlag.Summary)
		{
			return arrayList;
		}
		if (record.IsLocked())
		{
			return items;
		}
		for (int num2 = 0; num2 < items.Count; num2++)
		{
			GroupItem groupItem = (GroupItem)items[num2];
			bool flag = true;
			int num = record.RecordId;
			// In Outline layout with skipExcluded set, scanning starts at position 0 instead of
			// RecordId.
			if (parts.aqsu() == LayoutMode.Outline && skipExcluded)
			{
				num = 0;
			}
			for (int num3 = num; num3 < record.Offset; num3++)
			{
				if (skipExcluded && num3 == atpr)
				{
					continue;
				}
				PivotField2 cell = parts.aqsu(num3);
				// Positions whose payload value falls outside the field's range, whose qmy() is
				// negative, or whose referenced cell reports ofj() place no constraint on the
				// item.
				if (record.Payload[num3] >= cell.qmr().qlt())
				{
					continue;
				}
				if (cell.qmy() < 0)
				{
					continue;
				}
				CellRef cellRef = cell.qmr().qlu(record.Payload[num3]);
				if (cellRef.ofj())
				{
					continue;
				}
				// For outlined fields with aqnq, the item passes if it shares its drl slot value
				// with any item in record.Items. A null slot on either side ends that search as no
				// match. A failure clears flag without breaking, so later positions are still
				// scanned, but the item is not added.
				if (cell.qmc.aqnq != null && cell.qmh == LayoutMode.Outline)
				{
					int drl = cell.qmc.aqnq.drl;
					bool flag2 = false;
					for (int num4 = 0; num4 < record.Items.Count; num4++)
					{
						GroupItem otherItem = (GroupItem)record.Items[num4];
						if (groupItem.qlh[drl] == null || otherItem.qlh[drl] == null)
						{
							break;
						}
						if ((int)groupItem.qlh[drl] == (int)otherItem.qlh[drl])
						{
							flag2 = true;
							break;
						}
					}
					if (!flag2)
					{
						flag = false;
					}
					continue;
				}
				// A null slot or a value different from cellRef.off() rejects the item and stops
				// its scan.
				if (groupItem.qlh[cell.qmo] == null || (int)groupItem.qlh[cell.qmo] != cellRef.off())
				{
					flag = false;
					break;
				}
			}
			if (flag)
			{
				arrayList.Add(groupItem);
			}
		}
		return arrayList;
	}
	/// <summary>
	/// Same filtering as CollectMatches, except that startAtZero, not skipExcluded, decides whether
	/// Outline layout starts scanning at position 0.
	/// </summary>
	internal System.Collections.ArrayList CollectMatchesChecked(System.Collections.ArrayList items, Record2 record, bool skipExcluded, ArrayPartList parts, bool startAtZero)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		if (record.Kind == CellFlag.Summary)
		{
			return arrayList;
		}
		if (record.IsLocked())
		{
			return items;
		}
		for (int num2 = 0; num2 < items.Count; num2++)
		{
			GroupItem groupItem = (GroupItem)items[num2];
			bool flag = true;
			int num = record.RecordId;
			if (parts.aqsu() == LayoutMode.Outline && startAtZero)
			{
				num = 0;
			}
			for (int num3 = num; num3 < record.Offset; num3++)
			{
				if (skipExcluded && num3 == atpr)
				{
					continue;
				}
				PivotField2 cell = parts.aqsu(num3);
				if (record.Payload[num3] >= cell.qmr().qlt())
				{
					continue;
				}
				if (cell.qmy() < 0)
				{
					continue;
				}
				CellRef cellRef = cell.qmr().qlu(record.Payload[num3]);
				if (cellRef.ofj())
				{
					continue;
				}
				if (cell.qmc.aqnq != null && cell.qmh == LayoutMode.Outline)
				{
					int drl = cell.qmc.aqnq.drl;
					bool flag2 = false;
					for (int num4 = 0; num4 < record.Items.Count; num4++)
					{
						GroupItem otherItem = (GroupItem)record.Items[num4];
						if (groupItem.qlh[drl] == null || otherItem.qlh[drl] == null)
						{
							break;
						}
						if ((int)groupItem.qlh[drl] == (int)otherItem.qlh[drl])
						{
							flag2 = true;
							break;
						}
					}
					if (!flag2)
					{
						flag = false;
					}
					continue;
				}
				if (groupItem.qlh[cell.qmo] == null || (int)groupItem.qlh[cell.qmo] != cellRef.off())
				{
					flag = false;
					break;
				}
			}
			if (flag)
			{
				arrayList.Add(groupItem);
			}
		}
		return arrayList;
	}
	internal System.Collections.ArrayList CollectByValueAt(System.Collections.ArrayList items, int position, int value)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int num = 0; num < items.Count; num++)
		{
			GroupItem groupItem = (GroupItem)items[num];
			// A position beyond the item's array excludes the item instead of throwing.
			if (position >= groupItem.qlh.Length)
			{
				continue;
			}
			if (groupItem.qlh[position] == null)
			{
				continue;
			}
			if ((int)groupItem.qlh[position] != value)
			{
				continue;
			}
			arrayList.Add(groupItem);
		}
		return arrayList;
	}
}
