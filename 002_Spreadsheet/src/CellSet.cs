using System.Collections;
internal class CellSet
{
	private ArrayList keys = new ArrayList();

	internal void Add(int A_0, int A_1)
	{
		uint key = CellKey.Pack(A_0, A_1);
		if (!keys.Contains(key))
		{
			keys.Add(key);
		}
	}

	internal void Remove(int A_0, int A_1)
	{
		uint v = CellKey.Pack(A_0, A_1);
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

	internal bool Contains(int A_0, int A_1)
	{
		uint v = CellKey.Pack(A_0, A_1);
		return keys.Contains(v);
	}

	internal bool IsCellLocked(int row, int column) { return Contains(row, column); }
	internal bool IsCellReadOnly(int row, int column) { return Contains(row, column); }
	internal bool ago(int row, int column) { return Contains(row, column); }
	internal void LockCell(int row, int column) { Add(row, column); }
	internal void UnlockCell(int row, int column) { Remove(row, column); }
}
