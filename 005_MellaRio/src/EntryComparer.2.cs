/*
 * Orders cell ranges by first column, then by first row; the non-generic Compare reports every
 * pair as equal.
 */
using System.Collections;

#nullable disable
internal partial class EntryComparer : IComparer
{
	public int Compare(object A_0, object A_1) => 0;

	public int CompareRanges(CellRange2 left, CellRange2 right)
	{
		if (left.FirstColumn < right.FirstColumn)
			return -1;
		if (left.FirstColumn > right.FirstColumn)
			return 1;
		if (left.FirstRow < right.FirstRow)
			return -1;
		return left.FirstRow <= right.FirstRow ? 0 : 1;
	}
}
