/*
 * Maps 1024-sized pages of an integer index space to region ids. MapRange and AllocateRange claim
 * free pages, recording page owners in pages, per-id page totals and starts in regions, and
 * per-index hits in usage. UnmapRange and ReleaseRegion remove pages again. counts is a per-key
 * tally that the page methods here never touch.
 */
using System;
using System.Collections.Generic;
internal partial class PageTable
{
	public const int PageSize = 1024;

	private int highestIndex;

	private Dictionary<int, int> pages = new Dictionary<int, int>();

	private Dictionary<int, int> usage = new Dictionary<int, int>();

	private Dictionary<int, KeyValuePair<int, int>> regions = new Dictionary<int, KeyValuePair<int, int>>();

	private Dictionary<int, int> counts = new Dictionary<int, int>();

	public int HighestIndex
	{
		get
		{
			return highestIndex;
		}
	}

	/// <summary>
	/// Rounds toward zero to a page boundary: 2500 gives 2048, while -1500 gives -1024 because the
	/// C# remainder keeps the sign.
	/// </summary>
	public static int AlignToPage(int A_0)
	{
		int num = A_0 % 1024;
		int result = A_0 - num;
		return result;
	}

	public bool HasPage(int A_0)
	{
		int key = AlignToPage(A_0);
		return pages.ContainsKey(key);
	}

	public bool IsRangeFree(int A_0, int A_1)
	{
		int key = AlignToPage(A_0);
		bool result = true;
		int num = 0;
		while (num < A_1 && result)
		{
			result = !pages.ContainsKey(key);
			num++;
			key += 1024;
		}
		return result;
	}

	public int GetPageValue(int A_0)
	{
		int num = A_0 % 1024;
		int key = A_0 - num;
		pages.TryGetValue(key, out var value);
		return value;
	}

	public bool MapRange(int A_0, int A_1, int A_2)
	{
		int num = A_0;
		A_0 = AlignToPage(A_0);
		// highestIndex grows even when the mapping then fails.
		highestIndex = Math.Max(highestIndex, A_1);
		int num2 = AlignToPage(A_1);
		bool flag = false;
		int pageCount = (num2 - A_0) / 1024 + 1;
		if (IsRangeFree(A_0, pageCount))
		{
			flag = true;
			if (regions.TryGetValue(A_2, out var value))
			{
				int num3 = value.Key + (int)Math.Ceiling((num2 - A_0 + 1) / 1024.0);
				KeyValuePair<int, int> value2 = new KeyValuePair<int, int>(num3, value.Value);
				regions[A_2] = value2;
			}
			else
			{
				regions.Add(A_2, new KeyValuePair<int, int>(pageCount, A_0));
			}
			for (int i = A_0; i <= A_1; i += 1024)
			{
				pages.Add(i, A_2);
			}
			// Usage is counted per index from the unaligned start, so MapRange(1500, 3000, 7) maps
			// pages 1024 and 2048 to 7 and adds 548 hits to the first page and 953 to the second.
			for (int j = num; j <= A_1; j++)
			{
				IncrementUsage(j);
			}
		}
		else
		{
			// An occupied range succeeds only if every page already belongs to this same id, and
			// nothing is changed in that case.
			flag = IsRangeMappedTo(A_0, num2, A_2);
		}
		return flag;
	}

	private void IncrementUsage(int A_0)
	{
		int key = AlignToPage(A_0);
		if (usage.TryGetValue(key, out var value))
		{
			value++;
		}
		else
		{
			value = 1;
		}
		usage[key] = value;
	}

	private bool IsRangeMappedTo(int A_0, int A_1, int A_2)
	{
		bool result = true;
		for (int i = A_0; i <= A_1 && result; i += 1024)
		{
			result = GetPageValue(i) == A_2;
		}
		return result;
	}

	private void RemovePage(int A_0)
	{
		int key = AlignToPage(A_0);
		pages.Remove(key);
	}

	public void UnmapRange(int A_0, int A_1)
	{
		// Removes consecutive pages from A_0 while they map to A_1; pages with no entry read as 0.
		for (; GetPageValue(A_0) == A_1; A_0 += 1024)
		{
			if (pages.Count == 0)
			{
				break;
			}
			RemovePage(A_0);
		}
	}

	public void ReleaseRegion(int A_0)
	{
		if (regions.TryGetValue(A_0, out var value))
		{
			UnmapRange(value.Value, A_0);
		}
	}

	public int AllocateRange(int A_0, int A_1)
	{
		int i = 1024;
		// Counts the pages needed, rounded up, so 3000 needs 3; the first-fit scan starts at 1024,
		// so page 0 is never handed out.
		int num = (int)Math.Ceiling((double)A_0 / 1024.0);
		while (!IsRangeFree(i, num))
		{
			i += 1024;
		}
		int result = i;
		if (!MapRange(i, i + A_0, A_1))
		{
			throw new InvalidOperationException();
		}
		return result;
	}

	public int GetRegionStart(int A_0)
	{
		if (!regions.TryGetValue(A_0, out var value))
		{
			return 0;
		}
		return value.Key * 1024;
	}

	public int GetUsage(int A_0)
	{
		A_0 = AlignToPage(A_0);
		usage.TryGetValue(A_0, out var value);
		return value;
	}

	public void AddCount(int A_0, int A_1)
	{
		if (!counts.TryGetValue(A_0, out var value))
		{
			value = 0;
		}
		counts[A_0] = value + A_1;
	}

	public int GetCount(int A_0)
	{
		counts.TryGetValue(A_0, out var value);
		return value;
	}
}
