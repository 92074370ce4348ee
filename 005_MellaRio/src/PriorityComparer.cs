/*
 * Orders ScoredItem objects by ascending bbfk(), returning -1, 0 or 1; arguments of any other type
 * fail the cast.
 */
using System.Collections;

internal class PriorityComparer : IComparer
{
	public int Compare(object first, object second)
	{
		ScoredItem left = (ScoredItem)first;
		ScoredItem right = (ScoredItem)second;
		if (left.bbfk() >= right.bbfk())
		{
			if (left.bbfk() <= right.bbfk())
			{
				return 0;
			}
			else
			{
				return 1;
			}
		}
		else
		{
			return -1;
		}
	}
}
