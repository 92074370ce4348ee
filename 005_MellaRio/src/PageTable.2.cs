internal partial class PageTable {
    /// <summary>
    /// Offsets are grouped into 1024-wide pages keyed by their start; the literal 1024.0 in
    /// TryInsertRange and FindFreeStart must stay equal to this.
    /// </summary>
    public const int PageSize = 1024;

    /// <summary>
    /// Page start to the owner that holds that page.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, int> pages = new System.Collections.Generic.Dictionary<int, int>();

    /// <summary>
    /// Page start to how many single offsets TryInsertRange counted inside that page.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, int> counts = new System.Collections.Generic.Dictionary<int, int>();

    /// <summary>
    /// Owner to a pair whose Key starts as the page count of its first range and grows on each
    /// later free insert, and whose Value is that first range's start page.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, System.Collections.Generic.KeyValuePair<int, int>> ranges = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.KeyValuePair<int, int>>();

    /// <summary>
    /// Largest end passed to TryInsertRange, kept even when the insert fails.
    /// </summary>
    private int capacity;

    /// <summary>
    /// Per-key totals used only by AddSize and GetSize.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, int> sizes = new System.Collections.Generic.Dictionary<int, int>();

    [System.Runtime.CompilerServices.SpecialName]
    public int Capacity() {
        return capacity;
    }

    public static int PageStartOf(int offset) {
        // Rounds toward zero: 2500 gives 2500 - 452 = 2048, and since C# % keeps the sign, -100
        // gives 0.
        return offset - offset % PageSize;
    }

    public bool ContainsPage(int offset) {
        int key = PageStartOf(offset);
        return pages.ContainsKey(key);
    }

    public bool IsRangeFree(int offset, int pageCount) {
        int num = PageStartOf(offset);
        bool flag = true;
        int i = 0;
        // Stops at the first held page; a pageCount of zero or less reports free.
        for (; i < pageCount && flag; i++)
        {
            flag = !pages.ContainsKey(num);
            num += PageSize;
        }

        return flag;
    }

    public int GetPageValue(int offset)
    {
        int key = PageStartOf(offset);
        int result;
        // A missing page yields 0, which reads the same as owner 0.
        pages.TryGetValue(key, out result);
        return result;
    }

    public bool TryInsertRange(int start, int end, int owner)
    {
        int firstOffset = start;
        start = PageStartOf(start);
        capacity = System.Math.Max(capacity, end);
        int num = PageStartOf(end);
        bool flag = false;
        // end is inclusive: start 1500 and end 3000 give page starts 1024 and 2048, so (2048 -
        // 1024) / 1024 + 1 = 2 pages.
        int num2 = (num - start) / PageSize + 1;
        if (!IsRangeFree(start, num2))
        {
            // A held range succeeds only if every page already belongs to owner, and then nothing
            // is recorded or counted.
            flag = IsRangeOwnedBy(start, num, owner);
        }
        else
        {
            flag = true;
            if (ranges.TryGetValue(owner, out System.Collections.Generic.KeyValuePair<int, int> keyValuePair))
            {
                // For the example above, (2048 - 1024 + 1) / 1024.0 is about 1.001, which rounds
                // up to 2 pages added to Key.
                int key = keyValuePair.Key + (int)System.Math.Ceiling((num - start + 1) / 1024.0);
                System.Collections.Generic.KeyValuePair<int, int> value = new System.Collections.Generic.KeyValuePair<int, int>(key, keyValuePair.Value);
                ranges[owner] = value;
            }
            else
            {
                ranges.Add(owner, new System.Collections.Generic.KeyValuePair<int, int>(num2, start));
            }

            int page = start;
            while (page <= end)
            {
                // Add cannot hit a duplicate here because IsRangeFree just reported every page
                // free.
                pages.Add(page, owner);
                page += PageSize;
            }

            int num3 = firstOffset;
            // Counts one per offset from the unrounded start, so 1500 to 3000 makes 1501
            // increments.
            while (num3 <= end)
            {
                IncrementCount(num3);
                num3++;
            }
        }

        return flag;
    }

    private void IncrementCount(int offset)
    {
        int value = default(int);
        int key = PageStartOf(offset);
        if (counts.TryGetValue(key, out value))
        {
            value++;
        }
        else
        {
            value = 1;
        }

        counts[key] = value;
    }

    private bool IsRangeOwnedBy(int start, int end, int owner)
    {
        bool result = true;
        int i = start;
        while (i <= end && result)
        {
            result = GetPageValue(i) == owner;
            i += PageSize;
        }

        return result;
    }

    private void RemovePage(int offset)
    {
        int key = PageStartOf(offset);
        pages.Remove(key);
    }

    public void RemoveRange(int start, int owner)
    {
        // Removes consecutive pages until one whose GetPageValue differs from owner; counts and
        // ranges are left unchanged.
        while (GetPageValue(start) == owner)
        {
            RemovePage(start);
            start += PageSize;
        }
    }

    public void ClearFrom(int owner)
    {
        if (ranges.TryGetValue(owner, out System.Collections.Generic.KeyValuePair<int, int> keyValuePair))
        {
            // Starts at the stored start page of the owner's first range; an unknown owner does
            // nothing.
            RemoveRange(keyValuePair.Value, owner);
        }
    }

    public int FindFreeStart(int size, int owner)
    {
        // The scan begins at PageSize, so page 0 is never chosen.
        int num = PageSize;
        // A size of 2500 needs Ceiling(2.44) = 3 free pages.
        int num2 = (int)System.Math.Ceiling(size / 1024.0);
        while (true)
        {
            if (!IsRangeFree(num, num2))
            {
                num += PageSize;
                continue;
            }

            if (TryInsertRange(num, num + size, owner))
            {
                return num;
            }

            // Reached only if TryInsertRange refuses a start the scan judged free.
            throw new System.InvalidOperationException();
        }
    }

    public int GetStartOffset(int owner)
    {
        if (ranges.TryGetValue(owner, out System.Collections.Generic.KeyValuePair<int, int> keyValuePair))
        {
            // Multiplies the pair's Key by PageSize; an unknown owner gets 0.
            return keyValuePair.Key * PageSize;
        }

        return 0;
    }

    public int GetCount(int offset)
    {
        offset = PageStartOf(offset);
        counts.TryGetValue(offset, out int result);
        return result;
    }

    public void AddSize(int key, int amount)
    {
        if (sizes.TryGetValue(key, out int value))
        {
            sizes[key] = value + amount;
        }
        else
        {
            sizes[key] = amount;
        }
    }

    public int GetSize(int key)
    {
        sizes.TryGetValue(key, out int result);
        return result;
    }
}
