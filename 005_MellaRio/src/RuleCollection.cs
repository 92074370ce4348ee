/*
 * Stores CacheEntryKey items in a non-generic list, where Add always appends and AddUnique appends
 * only when IsSameAs matches no entry.
 */
using System.Collections;

internal class RuleCollection : CollectionBase
{
	private bool m_flag = true;

	internal RuleCollection(bool A_0)
	{
		m_flag = A_0;
	}

	internal RuleCollection()
	{
		m_flag = true;
	}

	internal void Add(CacheEntryKey A_0)
	{
		InnerList.Add(A_0);
	}

	/// <summary>
	/// Linear scan costing O(n) per call; null slots are skipped, not compared.
	/// </summary>
	internal void AddUnique(CacheEntryKey A_0)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i] != null && this[i].IsSameAs(A_0))
			{
				return;
			}
		}
		InnerList.Add(A_0);
	}

	public CacheEntryKey this[int A_0]
	{
		get
		{
			return (CacheEntryKey)InnerList[A_0];
		}
	}
}
