/*
 * Sorts DataSeries by GetOrder ascending, breaking ties by GetIndex ascending.
 */
using System.Collections.Generic;
using System.Collections;
using System.Collections.Generic;

internal partial class ItemOrderComparer : System.Collections.IComparer
{
	public int Compare(object x, object y)
	{
		DataSeries a = (DataSeries)x;
		DataSeries b = (DataSeries)y;
		if (a.GetOrder() > b.GetOrder())
		{
			return 1;
		}
		// Here a's order is not greater, so any difference means it is smaller.
		if (a.GetOrder() != b.GetOrder())
		{
			return -1;
		}
		if (a.GetIndex() < b.GetIndex())
		{
			return -1;
		}
		if (a.GetIndex() > b.GetIndex())
		{
			return 1;
		}
		return 0;
	}
}
