/*
 * Resolves an index for a table cell by trying several sources in turn, and gathers child entries
 * from a bucket into one list.
 */
using System.Collections;

internal partial class BlockTable : IEnumerable
{
	internal int IndexOf2(Cell2 cell, int row, int column)
	{
		// The cell's own trf wins unless it is -1. After that come a row entry that passes ajci,
		// then a per-column lookup.
		if (cell != null && cell.trf != -1)
		{
			return cell.trf;
		}
		Row2 rowEntry = nodes.viw(row, true, false);
		if (rowEntry != null && rowEntry.ajci())
		{
			return rowEntry.ajby();
		}
		int index = blocks.apyd(column);
		// When apyd finds no index for the column, apxw gives the answer directly.
		if (index == -1)
		{
			return blocks.apxw(column);
		}
		Cursor cursor = blocks.apxy(index);
		if (cursor.xby())
		{
			return cursor.xbv();
		}
		// -1 here means every source failed.
		return -1;
	}

	internal ArrayList CollectChildren()
	{
		ArrayList result = new ArrayList();
		if (bucket.lgo != null)
		{
			Hashtable table = bucket.lgo.axie;
			if (table != null && table.Count > 0)
			{
				IDictionaryEnumerator enumerator = table.GetEnumerator();
				while (enumerator.MoveNext())
				{
					spr5832 entry = (spr5832)enumerator.Value;
					if (entry != null)
					{
						Bounds2 bounds = ValueFormatter.amew(entry.oxx);
						result.Add(bounds);
					}
				}
			}
		}
		if (bucket.lfy != null)
		{
			ArrayList children = bucket.lfy.tbt();
			result.AddRange((ICollection)children);
		}
		// With neither source adding anything, the result is null rather than an empty list, so
		// callers must check for null.
		if (result.Count == 0)
		{
			return null;
		}
		return result;
	}
}
