using System;
using System.Collections.Generic;

class PrefixSumCache
{
    private ValueSelector selector;
    private List<int> sums = new List<int>();
    public PrefixSumCache(ValueSelector A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("Spreadsheet.Root.TreeGridView+RecordTableEnumerator+__c.sbre");
        }
        selector = A_0;
        sums.Add(0);
    }
    public int PrefixSum(int A_0)
    {
        int num = sums.Count;
        if (num <= A_0)
        {
            sums.Capacity = Math.Max(sums.Capacity, A_0);
            int num2 = 0;
            num2 = sums[num - 1];
            for (int i = num; i <= A_0; i++)
            {
                num2 += selector(i);
                sums.Add(num2);
            }
        }
        return sums[A_0];
    }
    public int RangeSum(int A_0, int A_1)
    {
        if (A_0 > A_1)
        {
        }
        else
        {
            return PrefixSum(A_1) - PrefixSum(A_0 - 1);
        }
        return 0;
    }
    public int ValueAt(int A_0)
    {
        return PrefixSum(A_0) - PrefixSum(A_0 - 1);
    }

    public delegate int ValueSelector(int A_0);
}
