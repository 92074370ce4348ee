/*
 * Holds Pair entries keyed by their ayac kind, searched linearly so the first match wins. SetValue
 * updates a matching entry in place or appends one, keeping one entry per kind; AddPair appends
 * without checking for duplicates.
 */
using System.Collections;

internal class PairList : CollectionBase
{
	internal int AddPair(Pair pair)
	{
		InnerList.Add(pair);
		// Returns the new entry's index, which is the count before adding, so the first pair gets
		// 0.
		return InnerList.Count - 1;
	}

	internal void SetValue(CacheKind kind, object value)
	{
		if (InnerList.Count > 0)
		{
			foreach (Pair existing in InnerList)
			{
				if (existing.ayac == kind)
				{
					existing.ayad = value;
					return;
				}
			}
		}
		Pair pair = new Pair();
		pair.ayac = kind;
		pair.ayad = value;
		InnerList.Add(pair);
	}

	internal object GetValue(CacheKind kind)
	{
		if (InnerList.Count > 0)
		{
			foreach (Pair pair in InnerList)
			{
				if (pair.ayac == kind)
				{
					return pair.ayad;
				}
			}
		}
		return null;
	}

	internal Pair FindPair(CacheKind kind)
	{
		if (InnerList.Count > 0)
		{
			foreach (Pair pair in InnerList)
			{
				if (pair.ayac == kind)
				{
					return pair;
				}
			}
		}
		return null;
	}

	internal void AddRange(PairList other)
	{
		foreach (Pair pair in other)
		{
			SetValue(pair.ayac, pair.ayad);
		}
	}
}
