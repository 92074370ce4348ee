/*
 * Sorts float arrays largest first in place, and classifies sparkline point arrays by a per-point
 * flag based on a case-insensitive text comparison with RecordTableEnumerator.b.
 */
using System;

internal struct SortUtil
{
    internal static void SortSingles(float[] A_0)
    {
        int num = A_0.Length;
        // This is a selection sort: each pass swaps the largest remaining value into index i, and
        // arrays of length 0 or 1 are left unchanged.
        for (int i = 0; i < num - 1; i++)
        {
            int maxIndex = i;
            for (int j = i + 1; j < num; j++)
            {
                if (A_0[j] > A_0[maxIndex])
                    maxIndex = j;
            }
            float num2 = A_0[maxIndex];
            A_0[maxIndex] = A_0[i];
            A_0[i] = num2;
        }
    }

    internal static bool IsMatch(SparklinePoint A_0)
    {
        return string.Equals(A_0.ToString(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), StringComparison.InvariantCultureIgnoreCase);
    }

    internal static MatchResult CollectMatches(SparklinePoint[] A_0)
    {
        // The result stays -1 for an empty array or for mixed flags.
        MatchResult result = (MatchResult)(-1);
        int num = A_0.Length;
        if (num <= 0)
            return result;

        int[] array = new int[num];
        for (int i = 0; i < num; i++)
        {
            SparklinePoint dataPoint = A_0[i];
            if (string.Equals(dataPoint.ToString(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), StringComparison.InvariantCultureIgnoreCase))
                array[i] = 1;
            else if (Convert.ToInt32(dataPoint.ajze) < 0)
                array[i] = 0;
            else
                array[i] = 1;
        }

        // A product of 1 means every flag is 1, and a sum of 0 means every flag is 0; for example,
        // flags 1,0 give product 0 and sum 1, so the result stays -1.
        int product = 1;
        for (int i = 0; i < array.Length; i++)
            product *= array[i];
        if (product == 1)
            result = (MatchResult)1;

        int sum = 0;
        for (int i = 0; i < array.Length; i++)
            sum += array[i];
        if (sum == 0)
            result = (MatchResult)0;

        return result;
    }
}
