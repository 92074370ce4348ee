using System.Collections;

internal partial class SortItemComparer : IComparer
{
	// Methods
	public int Compare(object argument0, object argument1)
	{
		// Entries are ordered by yum and then yuk. Equal keys return 0.
		CellEntry first = ((CellEntry) argument0);
		CellEntry second = ((CellEntry) argument1);
		if (first.yum() > second.yum())
		{
			return 1;
		}
		if (first.yum() != second.yum())
		{
			return -1;
		}
		if (first.yuk() > second.yuk())
		{
			return 1;
		}
		if (first.yuk() != second.yuk())
		{
			return -1;
		}
		return 0;
	}
}
