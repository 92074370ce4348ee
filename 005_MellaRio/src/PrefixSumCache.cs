/*
 * Lazily caches running totals of selector values from index 1 upward, so prefix, range and
 * single-value queries reuse earlier work.
 */
using System;
using System.Collections.Generic;

class PrefixSumCache
{
    private ValueSelector selector;
    private List<int> sums = new List<int>();
    public PrefixSumCache(ValueSelector selector)
    {
        if (selector == null)
        {
            throw new ArgumentNullException("Spreadsheet.Root.TreeGridView+RecordTableEnumerator+__c.sbre");
        }
        this.selector = selector;
        // Slot 0 holds the empty total, so sums[i] totals selector(1) through selector(i).
        sums.Add(0);
    }
    public int PrefixSum(int index)
    {
        int count = sums.Count;
        if (count <= index)
        {
            sums.Capacity = Math.Max(sums.Capacity, index);
            // E.g. with selector(i)=i and only [0] cached, PrefixSum(3) appends 1, 3, 6 and
            // returns 6.
            int sum = sums[count - 1];
            for (int i = count; i <= index; i++)
            {
                sum += selector(i);
                sums.Add(sum);
            }
        }
        return sums[index];
    }
    public int RangeSum(int first, int last)
    {
        if (first > last)
        {
        }
        else
        {
            // The difference of two prefix totals gives selector(first) through selector(last).
            return PrefixSum(last) - PrefixSum(first - 1);
        }
        return 0;
    }
    public int ValueAt(int index)
    {
        return PrefixSum(index) - PrefixSum(index - 1);
    }

    public delegate int ValueSelector(int index);
}
