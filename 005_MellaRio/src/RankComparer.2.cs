/*
 * Orders RankedItem objects in ascending order of the integer returned by ajul.
 */
using System.Collections;

internal partial class RankComparer : IComparer
{
	int IComparer.Compare(object x, object y)
	{
		int rankX = ((RankedItem)x).ajul();
		int rankY = ((RankedItem)y).ajul();
		return rankX - rankY;
	}
}
