/*
 * Orders items ascending by the low 14 bits of their id; subtraction cannot overflow here.
 */
using System.Collections;

internal class ItemIdComparer : IComparer
{
	int IComparer.Compare(object x, object y)
	{
		int first = ((IndexedItem)x).GetId() & 16383;
		int second = ((IndexedItem)y).GetId() & 16383;
		return first - second;
	}
}
