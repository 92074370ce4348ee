/// <summary>
/// Orders CellRecord11 objects by descending xvc() value: a larger value sorts first, and equal
/// values return 0.
/// </summary>
internal class ByKeyComparer : System.Collections.IComparer
{
	int System.Collections.IComparer.Compare(object x, object y)
	{
		CellRecord11 first = (CellRecord11)x;
		CellRecord11 second = (CellRecord11)y;
		if (first.xvc() > second.xvc())
		{
			return -1;
		}
		if (first.xvc() >= second.xvc())
		{
			return 0;
		}
		return 1;
	}
}
