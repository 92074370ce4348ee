/*
 * Keeps an ordered, duplicate-free worklist of cells. Cells enter through TrackEntity or through
 * Defer, ProcessDeferred grows the list with every dependent it can reach, and TakeNext then hands
 * the cells out in insertion order. Reset and ReleaseAll empty the list and rewind the read
 * position.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

internal class CalcQueue
{
	private Hashtable trackedKeys = new Hashtable(8);

	internal Hashtable Deferred = new Hashtable(8);

	private ArrayList tracked = new ArrayList(8);

	private int nextIndex;

	public void Reset()
	{
		trackedKeys.Clear();
		tracked.Clear();
		nextIndex = 0;
	}

	public void ReleaseAll()
	{
		// Unlike Reset, this also clears the dependents of each tracked cell before the list is
		// emptied.
		if (tracked.Count > 0)
		{
			foreach (object item in tracked)
			{
				((Cell)item).ClearDependents();
			}
		}
		trackedKeys.Clear();
		tracked.Clear();
		nextIndex = 0;
	}

	public bool IsTracked(Cell cell)
	{
		return trackedKeys.Contains((ulong)((long)cell.GetWorksheet().method_8().method_127() << 34) + ((ulong)cell.GetRow() << 14) + (ulong)cell.GetColumn());
	}

	public void TrackEntity(Cell cell)
	{
		// Packs the worksheet value, row and column into one key: the worksheet value is shifted
		// 34 bits, the row 14 bits, and the column is added unshifted. For example, row 3, column
		// 2 gives 49152 + 2 = 49154, plus the worksheet part.
		ulong num = ((ulong)((long)cell.GetWorksheet().method_8().method_127() << 34) + ((ulong)cell.GetRow() << 14) + (ulong)cell.GetColumn());
		if (!trackedKeys.Contains(num))
		{
			trackedKeys[num] = 0;
			tracked.Add(cell);
			cell.SetFormulaState(0);
		}
	}

	public void Defer(Cell cell)
	{
		Deferred[cell] = 0;
	}

	public Cell TakeNext()
	{
		// Null means the worklist is used up.
		if (trackedKeys.Count == 0 || nextIndex == tracked.Count)
		{
			return null;
		}
		Cell result = (Cell)tracked[nextIndex];
		nextIndex++;
		return result;
	}

	[SpecialName]
	public int GetTrackedCount()
	{
		return trackedKeys.Count;
	}

	[SpecialName]
	public int PendingCount()
	{
		// Counts cells that were tracked but not yet returned by TakeNext.
		return trackedKeys.Count - nextIndex;
	}

	public void ProcessDeferred()
	{
		if (Deferred.Count > 0)
		{
			IEnumerator enumerator = Deferred.Keys.GetEnumerator();
			while (enumerator.MoveNext())
			{
				Cell deferredCell = (Cell)enumerator.Current;
				deferredCell.SetFormulaState(0);
				TrackEntity(deferredCell);
			}
		}
		// trackedKeys.Count is read again on every pass, so dependents that TrackEntity appends
		// are visited too. The duplicate check keeps this loop finite.
		for (int i = 0; i < trackedKeys.Count; i++)
		{
			Cell obj = (Cell)tracked[i];
			IEnumerator enumerator = obj.GetDependentsEnumerator();
			if (enumerator != null)
			{
				while (enumerator.MoveNext())
				{
					TrackEntity((Cell)enumerator.Current);
				}
			}
			ArrayList arrayList = obj.GetDependents();
			if (arrayList.Count <= 0)
			{
				continue;
			}
			foreach (Cell item in arrayList)
			{
				TrackEntity(item);
			}
		}
	}
}
