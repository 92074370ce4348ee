/*
 * Reorders a rectangular block of a grid by the values in one or more key columns (vertical
 * orientation) or key rows (horizontal). The constructor fixes the block and rejects negative
 * origins or non-positive sizes. Each Sort overload checks its keys against the block, builds one
 * comparable entry per row or column, sorts them, and swaps whole rows or columns into that order.
 * Extra keys break ties: SortGroups finds runs that compare equal on the previous key and re-sorts
 * only each run, recursing key by key.
 */
using System;
using System.Collections;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Collections;
using Spire.Spreadsheet.Forms.Utility;


internal class RangeSorter
{
	private bm grid;
	private int startRow;
	private int startColumn;
	private int rowCount;
	private int columnCount;
	/// <summary>
	/// Passed unchanged to every cg built here; this class never reads it otherwise.
	/// </summary>
	private bool compareFlag;

	/// <summary>
	/// Vertical sorts rows by a key column; Horizontal sorts columns by a key row. Any other value
	/// makes the Sort overloads build no entries, so nothing moves.
	/// </summary>
	private SortOrientation orientation = SortOrientation.Vertical;

	public RangeSorter(bm grid, int startRow, int startColumn, int rowCount, int columnCount, SortOrientation orientation, bool compareFlag)
	{
		this.grid = grid;
		this.startRow = startRow;
		this.startColumn = startColumn;
		this.rowCount = rowCount;
		this.columnCount = columnCount;
		this.orientation = orientation;
		this.compareFlag = compareFlag;
		// Runs after every field is set because IsValidRange reads them; later methods can assume
		// rowCount and columnCount are at least 1.
		if (!IsValidRange())
		{
			throw new ArgumentException(HeaderClickEventHandler.b("䑁堃䭅㵇劉⹋", 11));
		}
	}

	public void Sort(int key)
	{
		Sort(key, SortOrder.Ascending);
	}

	/// <summary>
	/// For a vertical sorter over rows 2 to 4, one entry each is built for rows 2, 3 and 4 with the
	/// key column, then SortCells rearranges those rows.
	/// </summary>
	public void Sort(int key, SortOrder order)
	{
		if (!IsValidKey(key))
		{
			throw new ArgumentOutOfRangeException(HeaderClickEventHandler.b("Õ̙È̓Ê̕Ö̙ǾÌ", 16));
		}
		ArrayList cells = new ArrayList();
		if (orientation == SortOrientation.Vertical)
		{
			for (int row = startRow; row < rowCount + startRow; row++)
			{
				cells.Add(new cg(grid, row, key, compareFlag));
			}
		}
		else if (orientation == SortOrientation.Horizontal)
		{
			for (int column = startColumn; column < columnCount + startColumn; column++)
			{
				cells.Add(new cg(grid, column, key, compareFlag));
			}
		}
		SortCells(cells, key, startRow, startColumn, rowCount, columnCount, order);
	}

	/// <summary>
	/// Each key defaults to Ascending, so the length check in the two-array overload always passes.
	/// </summary>
	public void Sort(int[] keys)
	{
		SortOrder[] array = new SortOrder[keys.Length];
		for (int i = 0; i < keys.Length; i++)
		{
			array[i] = SortOrder.Ascending;
		}
		Sort(keys, array);
	}

	/// <summary>
	/// Sorts the whole block by keys[0], then lets SortGroups break ties with the remaining keys.
	/// For keys {3,5} and orders {Ascending, Descending}, rows are ordered by column 3 ascending,
	/// then each run with equal column-3 values is ordered by column 5 descending.
	/// </summary>
	public void Sort(int[] keys, SortOrder[] orders)
	{
		if (keys.Length != orders.Length)
		{
			throw new ArgumentException(HeaderClickEventHandler.b("É̟Ë̕Î̘Û̙Û̖Ö̚Ñ̊Ù̏ΌΫ̕Ο̚Ϟ̔Ν", 19), HeaderClickEventHandler.b("É̟Ë̕Î̘Û̙Û̖Ö̚Ñ̊Ù̏ΌΫ̕Ο̚Ϟ̔Ν", 19));
		}
		// The lengths already match here, so an empty keys array also means an empty orders array.
		if (keys.Length <= 0)
		{
			throw new ArgumentException(HeaderClickEventHandler.b("Ñ̒É̞́Ò́Ì̙Ñ̌Ë̕Ò", 19), HeaderClickEventHandler.b("Ñ̒Í̎Ñ̒Í̎Ñ̒Í̎Ñ̒Í", 19));
		}
		// Every key is checked before anything moves, so a bad later key leaves the grid
		// untouched.
		for (int i = 0; i < keys.Length; i++)
		{
			if (!IsValidKey(keys[i]))
			{
				throw new ArgumentOutOfRangeException(HeaderClickEventHandler.b("Ñ̒Í̎Ñ̒Í̎Ñ̒Í̎Ñ̒Í", 19));
			}
		}
		ArrayList cells = new ArrayList();
		int firstKey = keys[0];
		if (orientation == SortOrientation.Vertical)
		{
			for (int row = startRow; row < rowCount + startRow; row++)
			{
				cells.Add(new cg(grid, row, firstKey, compareFlag));
			}
		}
		else if (orientation == SortOrientation.Horizontal)
		{
			for (int column = startColumn; column < columnCount + startColumn; column++)
			{
				cells.Add(new cg(grid, column, firstKey, compareFlag));
			}
		}
		SortOrder firstOrder = orders[0];
		SortCells(cells, firstKey, startRow, startColumn, rowCount, columnCount, firstOrder);
		// With one key there are no ties left to break.
		if (keys.Length <= 1)
		{
			return;
		}
		int[] nextKeys = new int[keys.Length - 1];
		for (int i = 1; i < keys.Length; i++)
		{
			nextKeys[i - 1] = keys[i];
		}
		SortOrder[] nextOrders = new SortOrder[orders.Length - 1];
		for (int i = 1; i < orders.Length; i++)
		{
			nextOrders[i - 1] = orders[i];
		}
		// keys[0] is passed as the group key, because the first pass made rows or columns with
		// equal values there adjacent.
		SortGroups(nextKeys, keys[0], startRow, startColumn, rowCount, columnCount, nextOrders);
	}

	/// <summary>
	/// Start (0,0) with 0 rows fails, as does any negative origin.
	/// </summary>
	private bool IsValidRange()
	{
		if (startRow < 0)
		{
			return false;
		}
		if (startColumn < 0)
		{
			return false;
		}
		if (rowCount <= 0)
		{
			return false;
		}
		if (columnCount > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// With startColumn 1 and columnCount 4, vertical keys 1 to 4 pass and 5 fails; horizontal keys
	/// are checked against the row span instead.
	/// </summary>
	private bool IsValidKey(int key)
	{
		if (orientation == SortOrientation.Vertical && (key < startColumn || key >= startColumn + columnCount))
		{
			return false;
		}
		if (orientation == SortOrientation.Horizontal && (key < startRow || key >= startRow + rowCount))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Sorts the entries with their own comparison, reverses them for Descending, then places the
	/// i-th entry at firstRow + i (or firstColumn + i).
	/// </summary>
	private void SortCells(ArrayList cells, int key, int firstRow, int firstColumn, int rows, int columns, SortOrder order)
	{
		cells.Sort();
		ArrayList sorted;
		if (order == SortOrder.Descending)
		{
			sorted = new ArrayList();
			// Reversing the ascending result gives descending order: [a, b, c] becomes [c, b, a].
			for (int i = cells.Count - 1; i >= 0; i--)
			{
				sorted.Add(cells[i]);
			}
		}
		else
		{
			sorted = cells;
		}
		if (orientation == SortOrientation.Vertical)
		{
			for (int i = 0; i < sorted.Count; i++)
			{
				cg cell = (cg)sorted[i];
				int targetRow = firstRow + i;
				int currentRow = cell.ᜀ();
				// The placeholder is built for the target position. A later entry that equals it
				// refers to the row the swap just sent away, so its position is reset to
				// currentRow.
				cg placeholder = new cg(grid, targetRow, key, compareFlag);
				if (targetRow == currentRow)
				{
					continue;
				}
				// Only the span from firstColumn to firstColumn + columns - 1 is swapped; cells
				// outside the block stay put.
				SwapRows(targetRow, currentRow, firstColumn, columns);
				cell.ᜁ(targetRow);
				for (int j = i + 1; j < sorted.Count; j++)
				{
					cg other = (cg)sorted[j];
					if (placeholder.Equals(other))
					{
						other.ᜁ(currentRow);
					}
				}
			}
		}
		else if (orientation == SortOrientation.Horizontal)
		{
			// Same placement walk as the vertical case, swapping columns across the block's rows.
			for (int i = 0; i < sorted.Count; i++)
			{
				cg cell = (cg)sorted[i];
				int targetColumn = firstColumn + i;
				int currentColumn = cell.ᜅ();
				cg placeholder = new cg(grid, key, targetColumn, compareFlag);
				if (targetColumn == currentColumn)
				{
					continue;
				}
				SwapColumns(targetColumn, currentColumn, firstRow, rows);
				cell.ᜀ(targetColumn);
				for (int j = i + 1; j < sorted.Count; j++)
				{
					cg other = (cg)sorted[j];
					if (placeholder.Equals(other))
					{
						other.ᜀ(currentColumn);
					}
				}
			}
		}
	}

	/// <summary>
	/// Collects runs of consecutive positions whose values at groupKey compare equal to the run's
	/// first entry. Each run of two or more is re-sorted by keys[0] with orders[0], then split
	/// again by keys[0] with the remaining keys.
	/// </summary>
	private void SortGroups(int[] keys, int groupKey, int firstRow, int firstColumn, int rows, int columns, SortOrder[] orders)
	{
		ArrayList group = new ArrayList();
		if (orientation == SortOrientation.Vertical)
		{
			group.Add(new cg(grid, firstRow, groupKey, compareFlag));
			for (int row = firstRow + 1; row < rows + firstRow; row++)
			{
				cg first = (cg)group[0];
				cg current = new cg(grid, row, groupKey, compareFlag);
				bool same = first.CompareTo(current) == 0;
				if (same)
				{
					group.Add(current);
					// On the last row a matching entry falls through instead of continuing, so a
					// run that reaches the bottom of the block is still sorted.
					if (row != rows + firstRow - 1)
					{
						continue;
					}
				}
				// A run of one needs no tie-breaking.
				if (group.Count > 1)
				{
					first = (cg)group[0];
					// The run starts at its first entry's row. It covers groupSize consecutive
					// rows because the previous pass placed equal values next to each other.
					int groupStart = first.ᜀ();
					int groupSize = group.Count;
					ArrayList cells = new ArrayList();
					for (int r = groupStart; r < groupSize + groupStart; r++)
					{
						cells.Add(new cg(grid, r, keys[0], compareFlag));
					}
					SortCells(cells, keys[0], groupStart, firstColumn, groupSize, columns, orders[0]);
					int[] nextKeys = new int[keys.Length - 1];
					for (int i = 1; i < keys.Length; i++)
					{
						nextKeys[i - 1] = keys[i];
					}
					SortOrder[] nextOrders = new SortOrder[orders.Length - 1];
					for (int i = 1; i < orders.Length; i++)
					{
						nextOrders[i - 1] = orders[i];
					}
					// Recursion stops once no keys remain.
					if (nextKeys.Length > 0)
					{
						SortGroups(nextKeys, keys[0], groupStart, firstColumn, groupSize, columns, nextOrders);
					}
				}
				// The entry that ended the run starts the next one.
				group.Clear();
				group.Add(current);
			}
		}
		else if (orientation == SortOrientation.Horizontal)
		{
			// Mirrors the vertical scan, with the group key as a row and runs along columns.
			group.Add(new cg(grid, groupKey, firstColumn, compareFlag));
			for (int column = firstColumn + 1; column < columns + firstColumn; column++)
			{
				cg first = (cg)group[0];
				cg current = new cg(grid, groupKey, column, compareFlag);
				bool same = first.CompareTo(current) == 0;
				if (same)
				{
					group.Add(current);
					if (column != columns + firstColumn - 1)
					{
						continue;
					}
				}
				if (group.Count > 1)
				{
					first = (cg)group[0];
					int groupStart = first.ᜅ();
					int groupSize = group.Count;
					ArrayList cells = new ArrayList();
					for (int c = groupStart; c < groupSize + groupStart; c++)
					{
						cells.Add(new cg(grid, keys[0], c, compareFlag));
					}
					SortCells(cells, keys[0], firstRow, groupStart, rows, groupSize, orders[0]);
					int[] nextKeys = new int[keys.Length - 1];
					for (int i = 1; i < keys.Length; i++)
					{
						nextKeys[i - 1] = keys[i];
					}
					SortOrder[] nextOrders = new SortOrder[orders.Length - 1];
					for (int i = 1; i < orders.Length; i++)
					{
						nextOrders[i - 1] = orders[i];
					}
					if (nextKeys.Length > 0)
					{
						SortGroups(nextKeys, keys[0], firstRow, groupStart, rows, groupSize, nextOrders);
					}
				}
				group.Clear();
				group.Add(current);
			}
		}
	}

	/// <summary>
	/// Does nothing when both rows are the same; otherwise swaps each pair of cells across the
	/// given column span.
	/// </summary>
	private void SwapRows(int firstRow, int secondRow, int firstColumn, int columns)
	{
		if (firstRow == secondRow)
		{
			return;
		}
		grid.ᜡ();
		for (int column = firstColumn; column < columns + firstColumn; column++)
		{
			SwapCells(firstRow, column, secondRow, column);
		}
	}

	private void SwapColumns(int firstColumn, int secondColumn, int firstRow, int rows)
	{
		if (firstColumn == secondColumn)
		{
			return;
		}
		grid.ᜡ();
		for (int row = firstRow; row < rows + firstRow; row++)
		{
			SwapCells(row, firstColumn, row, secondColumn);
		}
	}

	/// <summary>
	/// Passes the same two coordinate pairs, in the same order, to each of the six objects taken
	/// from the grid.
	/// </summary>
	private void SwapCells(int firstRow, int firstColumn, int secondRow, int secondColumn)
	{
		grid.ᜡ().ᜀ(firstRow, firstColumn, secondRow, secondColumn);
		grid.ᜦ().ᜀ(firstRow, firstColumn, secondRow, secondColumn);
		grid.ᝂ().ᜀ(firstRow, firstColumn, secondRow, secondColumn);
		grid.ᜊ().ᜀ(firstRow, firstColumn, secondRow, secondColumn);
		((CellObjectCollection)grid.ᜥ()).ᜀ(firstRow, firstColumn, secondRow, secondColumn);
		grid.vr().ᜀ(firstRow, firstColumn, secondRow, secondColumn);
	}
}
