/*
 * Keeps a set of cells as packed uint keys in an ArrayList, so each add, remove or lookup scans
 * the list linearly; the lock, read-only and contains names all test this same membership.
 */
using System.Collections;
internal class CellSet
{
	private ArrayList keys = new ArrayList();

	internal void Add(int row, int column)
	{
		uint key = CellKey.Pack(row, column);
		// This check keeps each cell at most once, and the boxed uint keys compare by value.
		if (!keys.Contains(key))
		{
			keys.Add(key);
		}
	}

	internal void Remove(int row, int column)
	{
		uint v = CellKey.Pack(row, column);
		keys.Remove(v);
	}

	internal bool IsEmpty()
	{
		return keys.Count == 0;
	}

	internal int GetCount()
	{
		return keys.Count;
	}

	internal bool Contains(int row, int column)
	{
		uint v = CellKey.Pack(row, column);
		return keys.Contains(v);
	}

	internal bool IsCellLocked(int row, int column) { return Contains(row, column); }
	internal bool IsCellReadOnly(int row, int column) { return Contains(row, column); }
	internal bool ContainsCell(int row, int column) { return Contains(row, column); }
	internal void LockCell(int row, int column) { Add(row, column); }
	internal void UnlockCell(int row, int column) { Remove(row, column); }
}
