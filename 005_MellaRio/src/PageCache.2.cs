/*
 * Tracks who owns fixed 1024-wide pages of an integer address space. TryStoreRange claims every
 * page that a range touches for an owner id. It records that owner's page count and first page,
 * and it counts the stored indices on each page. FindFreeAddress scans upward for a free run and
 * claims it, and ReleaseRange frees an owner's pages by walking forward from its recorded first
 * page. Owner lookups return 0 for a free page, so owner id 0 looks the same as no owner. A
 * separate table adds up values per key.
 */
using System;
using System.Collections.Generic;

internal partial class PageCache
{
    public const int PageSize = 1024;

    private int highestIndex;
    private Dictionary<int, int> pageOwners = new Dictionary<int, int>();
    private Dictionary<int, int> pageUsage = new Dictionary<int, int>();
    private Dictionary<int, KeyValuePair<int, int>> entries = new Dictionary<int, KeyValuePair<int, int>>();
    private Dictionary<int, int> counters = new Dictionary<int, int>();

    public int HighestIndex
    {
        get { return this.highestIndex; }
    }

    public static int AlignToPage(int A_0)
    {
        // For example, 2500 % 1024 is 452, which gives page start 2048. A negative input rounds
        // toward zero, so -1 gives 0.
        int remainder = A_0 % PageSize;
        return A_0 - remainder;
    }

    public bool HasPage(int A_0)
    {
        return this.pageOwners.ContainsKey(AlignToPage(A_0));
    }

    public bool IsRangeFree(int A_0, int A_1)
    {
        int page = AlignToPage(A_0);
        bool free = true;
        int count = 0;
        // The loop stops at the first owned page. A count of zero or less returns true.
        while (count < A_1 && free)
        {
            free = !this.pageOwners.ContainsKey(page);
            count++;
            page += PageSize;
        }
        return free;
    }

    public int ReadPageValue(int A_0)
    {
        int value;
        this.pageOwners.TryGetValue(AlignToPage(A_0), out value);
        return value;
    }

    public bool TryStoreRange(int A_0, int A_1, int A_2)
    {
        int first = A_0;
        A_0 = AlignToPage(A_0);
        // highestIndex is raised even when the claim fails below.
        this.highestIndex = Math.Max(this.highestIndex, A_1);
        int lastPage = AlignToPage(A_1);
        int pageCount = (lastPage - A_0) / PageSize + 1;

        if (!this.IsRangeFree(A_0, pageCount))
        {
            // If any page is taken, nothing changes. The call succeeds only when every page in the
            // range already belongs to A_2.
            return this.IsOwnedBy(A_0, lastPage, A_2);
        }

        KeyValuePair<int, int> entry;
        if (this.entries.TryGetValue(A_2, out entry))
        {
            // For an owner that already has an entry, its page count grows and its first page
            // stays the same. The ceiling equals pageCount here: one page gives ceil(1/1024)=1.
            int pages = entry.Key + (int) Math.Ceiling((lastPage - A_0 + 1) / (double) PageSize);
            this.entries[A_2] = new KeyValuePair<int, int>(pages, entry.Value);
        }
        else
        {
            this.entries.Add(A_2, new KeyValuePair<int, int>(pageCount, A_0));
        }

        for (int page = A_0; page <= A_1; page += PageSize)
        {
            this.pageOwners.Add(page, A_2);
        }

        // Usage is counted per index. For example, storing 1000..1100 adds 24 to page 0 and 77 to
        // page 1024.
        for (int index = first; index <= A_1; index++)
        {
            this.IncrementUsage(index);
        }
        return true;
    }

    private void IncrementUsage(int A_0)
    {
        int page = AlignToPage(A_0);
        int count;
        if (this.pageUsage.TryGetValue(page, out count))
        {
            count++;
        }
        else
        {
            count = 1;
        }
        this.pageUsage[page] = count;
    }

    private bool IsOwnedBy(int A_0, int A_1, int A_2)
    {
        bool owned = true;
        for (int page = A_0; page <= A_1 && owned; page += PageSize)
        {
            owned = this.ReadPageValue(page) == A_2;
        }
        return owned;
    }

    private void RemovePage(int A_0)
    {
        this.pageOwners.Remove(AlignToPage(A_0));
    }

    public void RemoveValueRun(int A_0, int A_1)
    {
        // Only consecutive pages with this owner are removed. Entries and usage counts stay as
        // they are.
        while (this.ReadPageValue(A_0) == A_1)
        {
            this.RemovePage(A_0);
            A_0 += PageSize;
        }
    }

    public void ReleaseRange(int A_0)
    {
        KeyValuePair<int, int> entry;
        if (this.entries.TryGetValue(A_0, out entry))
        {
            this.RemoveValueRun(entry.Value, A_0);
        }
    }

    public int FindFreeAddress(int A_0, int A_1)
    {
        // Page 0 is never chosen. A size of 3000 needs ceil(3000/1024)=3 free pages.
        int address = PageSize;
        int pageCount = (int) Math.Ceiling(A_0 / (double) PageSize);
        while (!this.IsRangeFree(address, pageCount))
        {
            address += PageSize;
        }
        // The claimed end is address + A_0 inclusive. If the store is refused,
        // InvalidOperationException is thrown.
        if (!this.TryStoreRange(address, address + A_0, A_1))
        {
            throw new InvalidOperationException();
        }
        return address;
    }

    public int GetEntryStart(int A_0)
    {
        KeyValuePair<int, int> entry;
        if (!this.entries.TryGetValue(A_0, out entry))
        {
            return 0;
        }
        // The result is the recorded page count times PageSize, not the first page. An unknown
        // owner gives 0.
        return entry.Key * PageSize;
    }

    public int GetPageTag(int A_0)
    {
        int value;
        // This returns the page's stored-index count, or 0 if the page is untouched.
        this.pageUsage.TryGetValue(AlignToPage(A_0), out value);
        return value;
    }

    public void AddToCounter(int A_0, int A_1)
    {
        int num;
        if (!this.counters.TryGetValue(A_0, out num))
        {
            num = 0;
        }
        this.counters[A_0] = num + A_1;
    }

    public int GetCounter(int A_0)
    {
        int value;
        this.counters.TryGetValue(A_0, out value);
        return value;
    }
}
