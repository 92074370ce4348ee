/*
 * Orders ColumnSpan objects ascending by aacv, then by aact; arguments of other types throw on the
 * cast.
 */
using System.Collections;

internal class RecordComparer4 : IComparer
{
	public int Compare(object x, object y)
	{
		ColumnSpan first = (ColumnSpan)x;
		ColumnSpan second = (ColumnSpan)y;
		if (first.aacv() > second.aacv())
		{
			return 1;
		}
		// Here first is not greater, so unequal means smaller.
		if (first.aacv() != second.aacv())
		{
			return -1;
		}
		if (first.aact() < second.aact())
		{
			return -1;
		}
		if (first.aact() > second.aact())
		{
			return 1;
		}
		return 0;
	}
}
