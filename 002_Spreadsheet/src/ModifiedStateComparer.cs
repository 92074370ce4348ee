/*
 * Orders DataFormatCondition objects by ascending priority, so priority 2 sorts before 5, and
 * throws for any other type.
 */
using System;
using System.Collections;

internal class ModifiedStateComparer:IComparer
{
	// Methods
	public int Compare(object left, object right)
	{
		if (!(left is DataFormatCondition))
		{
			throw new Exception();
		}
		if (!(right is DataFormatCondition))
		{
			throw new Exception();
		}
		return (((DataFormatCondition)left).GetPriority() - ((DataFormatCondition)right).GetPriority());
	}
}
