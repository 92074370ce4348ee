/*
 * Orders strings by length, then equal lengths ordinally after uppercasing, so "ab" precedes "ABC"
 * and ties with "AB".
 */
using System;
using System.Collections;

/// <summary>
/// Very basic string comparer.
/// </summary>
internal class StringLengthComparer:IComparer
{
	int IComparer.Compare(object first, object second)
	{
		string thisString = first as string;
		string toString = second as string;

		int result = thisString.Length.CompareTo(toString.Length);
		if(result == 0)
			return String.CompareOrdinal(thisString.ToUpper(), toString.ToUpper());
		else
			return result;			
	}

}
