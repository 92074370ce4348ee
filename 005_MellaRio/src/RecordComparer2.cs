/*
 * Orders BIFF field attributes first by the value of ᜄ(). On a tie, those for which ᜂ() is false
 * come before those for which it is true, and only among the latter are ties broken by ᜁ(). Both
 * Compare overloads apply the same rule.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class RecordComparer2 : IComparer, IComparer<BiffFieldAttribute>
{
	public int Compare(object x, object y)
	{
		BiffFieldAttribute first = (BiffFieldAttribute)x;
		BiffFieldAttribute second = (BiffFieldAttribute)y;
		int result = first.ᜄ().CompareTo(second.ᜄ());
		if (result != 0)
		{
			return result;
		}
		if (first.ᜂ())
		{
			if (!second.ᜂ())
			{
				return 1;
			}
			return first.ᜁ().CompareTo(second.ᜁ());
		}
		if (second.ᜂ())
		{
			return -1;
		}
		// Here both have ᜂ() false and equal ᜄ(), so result is 0.
		return result;
	}

	public int CompareRecords(BiffFieldAttribute first, BiffFieldAttribute second)
	{
		int result = first.ᜄ().CompareTo(second.ᜄ());
		if (result != 0)
		{
			return result;
		}
		if (first.ᜂ())
		{
			if (!second.ᜂ())
			{
				return 1;
			}
			return first.ᜁ().CompareTo(second.ᜁ());
		}
		if (second.ᜂ())
		{
			return -1;
		}
		return result;
	}

	int IComparer<BiffFieldAttribute>.Compare(BiffFieldAttribute first, BiffFieldAttribute second)
	{
		return this.CompareRecords(first, second);
	}
}
