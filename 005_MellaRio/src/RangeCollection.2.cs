/*
 * Keeps an ordered list of CellAddress entries, each a book index with a first and last sheet, and
 * hands out list positions as reference indices. Lookups scan the list in order and match on the
 * book and both sheets, and several of them append a new entry when nothing matches and return its
 * position. Other methods rewrite sheet bounds in place for one book when sheets are inserted,
 * removed, moved or renumbered. Sheet -1 is treated as 65535 in single-sheet lookups, and
 * ShrinkAfterRemoval sets both bounds of a range to 65535.
 */
using System;
using Spire.License;
using System.Web;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using LanvoDex;

internal partial class RangeCollection : CollectionBase
{
	/// <summary>
	/// Moves every entry of the book to the front and keeps their relative order, so positions held
	/// elsewhere can change. For example, books [2,1,2] with bookIndex 2: index 0 stays and front
	/// becomes 1, index 1 is skipped, and index 2 is removed and inserted at 1, giving [2,2,1].
	/// </summary>
	internal void MoveKeyToFront(int bookIndex)
	{
		int front = 0;
		for (int index = 0; index < base.Count; index++)
		{
			CellAddress address = (CellAddress)base.InnerList[index];
			if (address.BookIndex != bookIndex)
			{
				continue;
			}
			// An entry already at front needs no move. After a move, the item now at index was
			// already examined, so the loop can go on.
			if (index > front)
			{
				base.InnerList.RemoveAt(index);
				base.InnerList.Insert(front, address);
			}
			front++;
		}
	}

	/// <summary>
	/// Each entry adds three items, so entry i lands at offsets 3i to 3i+2 from where the append
	/// began.
	/// </summary>
	internal void ExportValues(ArrayList values)
	{
		for (int i = 0; i < base.Count; i++)
		{
			CellAddress address = (CellAddress)base.InnerList[i];
			values.Add(address.BookIndex);
			values.Add(address.FirstSheet);
			values.Add(address.LastSheet);
		}
	}

	public CellAddress this[int index]
	{
		get
		{
			// A position at or past the end gives null. A negative index still throws from
			// ArrayList.
			if (index >= base.InnerList.Count)
			{
				return null;
			}
			return (CellAddress)base.InnerList[index];
		}
	}

	internal void CopyFrom(RangeCollection source)
	{
		base.InnerList.Clear();
		for (int i = 0; i < source.Count; i++)
		{
			CellAddress address = source[i];
			// New CellAddress objects are built, so later in-place bound edits on one collection
			// do not reach the other.
			CellAddress value = new CellAddress(address.BookIndex, address.FirstSheet, address.LastSheet);
			base.InnerList.Add(value);
		}
	}

	internal int FindOrAddIndex(ushort bookIndex, ushort firstSheet, ushort lastSheet)
	{
		for (int index = 0; index < base.Count; index++)
		{
			CellAddress address = (CellAddress)base.InnerList[index];
			if (address.BookIndex == bookIndex && address.FirstSheet == firstSheet && address.LastSheet == lastSheet)
			{
				return index;
			}
		}
		CellAddress value = new CellAddress(bookIndex, firstSheet, lastSheet);
		base.InnerList.Add(value);
		return base.InnerList.Count - 1;
	}

	internal int AddEntry(ushort bookIndex, ushort firstSheet, ushort lastSheet)
	{
		CellAddress value = new CellAddress(bookIndex, firstSheet, lastSheet);
		base.InnerList.Add(value);
		return base.Count - 1;
	}

	/// <summary>
	/// Ranges holding the removed sheet get both bounds set to 65535. Ranges wholly after it move
	/// down by one. With sheet 2 removed, 1-3 becomes 65535-65535, 4-6 becomes 3-5, and 0-1 stays
	/// as it is.
	/// </summary>
	internal void ShrinkAfterRemoval(ushort removedSheet, int bookIndex)
	{
		for (int index = 0; index < base.Count; index++)
		{
			CellAddress address = (CellAddress)base.InnerList[index];
			if (address.BookIndex != bookIndex)
			{
				continue;
			}
			if (removedSheet >= address.FirstSheet && removedSheet <= address.LastSheet)
			{
				address.FirstSheet = 65535;
				address.LastSheet = 65535;
			}
			else if (removedSheet < address.FirstSheet && removedSheet < address.LastSheet && address.FirstSheet < 65534 && address.LastSheet < 65534)
			{
				address.FirstSheet--;
				address.LastSheet--;
			}
		}
	}

	/// <summary>
	/// Bounds in [fromSheet, toSheet) move up one, and then a single-sheet entry for fromSheet is
	/// appended. With fromSheet 2 and toSheet 5, 2-4 becomes 3-5, 1-3 becomes 1-4, and 5-6 is
	/// unchanged.
	/// </summary>
	internal void ExtendRange(int bookIndex, int fromSheet, int toSheet)
	{
		for (int i = 0; i < base.Count; i++)
		{
			CellAddress address = (CellAddress)base.InnerList[i];
			if (address.BookIndex != bookIndex)
			{
				continue;
			}
			if (address.FirstSheet < toSheet && address.FirstSheet >= fromSheet)
			{
				address.FirstSheet++;
			}
			if (address.LastSheet < toSheet && address.LastSheet >= fromSheet)
			{
				address.LastSheet++;
			}
		}
		CellAddress value = new CellAddress((ushort)bookIndex, (ushort)fromSheet, (ushort)fromSheet);
		base.InnerList.Add(value);
	}

	/// <summary>
	/// Shifts the book's bounds for a sheet moved from oldSheet to newSheet. For a range 2-5:
	/// moving sheet 3 to 7 gives 2-4, and moving sheet 0 to 3 gives 1-5.
	/// </summary>
	internal void AdjustRange(int bookIndex, int oldSheet, int newSheet)
	{
		for (int i = 0; i < base.Count; i++)
		{
			CellAddress address = (CellAddress)base.InnerList[i];
			if (address.BookIndex != bookIndex)
			{
				continue;
			}
			if (oldSheet == address.FirstSheet)
			{
				if (oldSheet == address.LastSheet)
				{
					address.FirstSheet = (ushort)newSheet;
					address.LastSheet = (ushort)newSheet;
				}
				else if (newSheet < address.LastSheet)
				{
					address.FirstSheet = (ushort)newSheet;
				}
				else
				{
					address.LastSheet--;
				}
			}
			else if (oldSheet < address.FirstSheet)
			{
				if (newSheet >= address.FirstSheet)
				{
					address.FirstSheet--;
					if (newSheet >= address.LastSheet)
					{
						address.LastSheet--;
					}
				}
			}
			else if (oldSheet < address.LastSheet)
			{
				if (newSheet >= address.LastSheet)
				{
					address.LastSheet--;
				}
				else if (newSheet <= address.FirstSheet)
				{
					address.FirstSheet++;
				}
			}
			else if (oldSheet == address.LastSheet)
			{
				if (newSheet > address.FirstSheet)
				{
					address.LastSheet = (ushort)newSheet;
				}
				else
				{
					address.FirstSheet++;
				}
			}
			else if (newSheet <= address.LastSheet)
			{
				address.LastSheet++;
				if (newSheet <= address.FirstSheet)
				{
					address.FirstSheet++;
				}
			}
		}
	}

	internal int FindOrAddEntry(int bookIndex, int firstSheet, int lastSheet)
	{
		for (int index = 0; index < base.Count; index++)
		{
			CellAddress address = (CellAddress)base.InnerList[index];
			if (address.BookIndex == bookIndex && address.FirstSheet == firstSheet && address.LastSheet == lastSheet)
			{
				return index;
			}
		}
		CellAddress value = new CellAddress((ushort)bookIndex, (ushort)firstSheet, (ushort)lastSheet);
		base.InnerList.Add(value);
		return base.Count - 1;
	}

	internal int GetOrCreate(bool create, int bookIndex, int sheet)
	{
		// FindOrCreateIndex already appends for sheet -1 or 65535, so create only matters for
		// other sheets.
		int index = FindOrCreateIndex(bookIndex, sheet);
		if (create && index == -1)
		{
			CellAddress address = new CellAddress((ushort)bookIndex, (ushort)sheet, (ushort)sheet);
			base.InnerList.Add(address);
			return base.Count - 1;
		}
		return index;
	}

	/// <summary>
	/// Only single-sheet entries match. -1 comes back only for a missing sheet other than -1 or
	/// 65535.
	/// </summary>
	internal int FindOrCreateIndex(int bookIndex, int sheet)
	{
		if (sheet == -1)
		{
			sheet = 65535;
		}
		for (int index = 0; index < base.Count; index++)
		{
			CellAddress address = (CellAddress)base.InnerList[index];
			if (bookIndex == address.BookIndex && sheet == address.FirstSheet && sheet == address.LastSheet)
			{
				return index;
			}
		}
		if (sheet == 65535)
		{
			CellAddress value = new CellAddress((ushort)bookIndex, (ushort)sheet, (ushort)sheet);
			base.InnerList.Add(value);
			return base.Count - 1;
		}
		return -1;
	}

	internal int[] FindAllIndices(int bookIndex, int sheet)
	{
		if (sheet == -1)
		{
			sheet = 65535;
		}
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < base.Count; i++)
		{
			CellAddress address = (CellAddress)base.InnerList[i];
			if (address.BookIndex == bookIndex && sheet == address.FirstSheet && sheet == address.LastSheet)
			{
				arrayList.Add(i);
			}
		}
		// The result is never empty. It is {-1}, or the position of a newly appended 65535 entry.
		if (arrayList.Count == 0)
		{
			if (sheet != 65535)
			{
				int[] notFound = new int[1];
				notFound[0] = -1;
				return notFound;
			}
			CellAddress value = new CellAddress((ushort)bookIndex, (ushort)sheet, (ushort)sheet);
			int[] added = new int[1];
			added[0] = base.InnerList.Add(value);
			return added;
		}
		int[] indices = new int[arrayList.Count];
		for (int j = 0; j < indices.Length; j++)
		{
			indices[j] = (int)arrayList[j];
		}
		return indices;
	}

	internal int IndexOfEntry(int bookIndex, int firstSheet, int lastSheet)
	{
		for (int index = 0; index < base.Count; index++)
		{
			CellAddress address = (CellAddress)base.InnerList[index];
			if (address.BookIndex == bookIndex && firstSheet == address.FirstSheet && lastSheet == address.LastSheet)
			{
				return index;
			}
		}
		return -1;
	}

	internal int FindOrInsertEntry(int bookIndex, int firstSheet, int lastSheet, bool create)
	{
		for (int index = 0; index < base.Count; index++)
		{
			CellAddress address = (CellAddress)base.InnerList[index];
			if (address.BookIndex == bookIndex && firstSheet == address.FirstSheet && lastSheet == address.LastSheet)
			{
				return index;
			}
		}
		// AddEntry appends without searching again; the loop above has already ruled out a match.
		if (create)
		{
			return AddEntry((ushort)bookIndex, (ushort)firstSheet, (ushort)lastSheet);
		}
		return -1;
	}

	internal int GetKeyAt(int index)
	{
		// Past the end the indexer returns null, so reading BookIndex throws
		// NullReferenceException.
		return this[index].BookIndex;
	}

	internal int GetValueAt(int index)
	{
		return this[index].FirstSheet;
	}

	internal void RemapEntries(int bookIndex, Hashtable sheetMap)
	{
		for (int index = 0; index < base.Count; index++)
		{
			CellAddress address = (CellAddress)base.InnerList[index];
			if (address.BookIndex != bookIndex)
			{
				continue;
			}
			int firstSheet = address.FirstSheet;
			int lastSheet = address.LastSheet;
			// Keys are looked up as boxed int and values are unboxed with an int cast, so the map
			// must hold int keys and values. A bound with no entry keeps its value.
			if (sheetMap[firstSheet] != null)
			{
				address.FirstSheet = (ushort)(int)sheetMap[firstSheet];
			}
			if (sheetMap[lastSheet] != null)
			{
				address.LastSheet = (ushort)(int)sheetMap[lastSheet];
			}
		}
	}

	internal int ResolveSingleValue(SheetContext3 context, int index)
	{
		CellAddress address = this[index];
		// Yields the sheet only for a single-sheet entry of the context's book. Anything else
		// gives -1.
		if (context.GetBookIndex() == address.BookIndex && address.FirstSheet == address.LastSheet)
		{
			return address.FirstSheet;
		}
		return -1;
	}
}
