/*
 * Walks a worksheet row by row: GetStyleSheet moves to the next Row2 and swaps in its cell
 * enumerator, then GetTheme yields that row's cells; both return null once exhausted.
 */
using System.Collections;

internal class RowIterator : IResourceLookup
{
	private IEnumerator rowEnumerator;

	private IEnumerator cellEnumerator;

	internal RowIterator(Worksheet4 worksheet)
	{
		rowEnumerator = worksheet.method_10().method_7().GetEnumerator();
	}

	public Row2 GetStyleSheet()
	{
		if (rowEnumerator != null && rowEnumerator.MoveNext())
		{
			Row2 row = (Row2)rowEnumerator.Current;
			cellEnumerator = row.method_13();
			return row;
		}
		return null;
	}

	public Cell GetTheme()
	{
		// Null before the first GetStyleSheet call, since no cell enumerator exists yet.
		if (cellEnumerator != null && cellEnumerator.MoveNext())
		{
			return (Cell)cellEnumerator.Current;
		}
		return null;
	}
}
