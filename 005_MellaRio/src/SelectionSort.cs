/*
 * Sorts float arrays in descending order in place and classifies records by comparing their string
 * form, case-insensitively, with values from RecordTableEnumerator.b, folding per-record flags
 * into a ScanOutcome.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

struct SelectionSort
{
    internal static void Sort(float[] values)
    {
        int length = values.Length;
        for (int i = 0; i < length - 1; i++)
        {
            // Each pass finds the largest remaining value and swaps it into position i, so the
            // array ends descending; arrays of length 0 or 1 skip the loop.
            int maxIndex = i;
            for (int j = i + 1; j < length; j++)
            {
                if (values[j] > values[maxIndex])
                {
                    maxIndex = j;
                }
            }
            float tempValue = values[maxIndex];
            values[maxIndex] = values[i];
            values[i] = tempValue;
        }
    }

    internal static bool IsMatch(Record record)
    {
        if (string.Equals(record.ToString(), RecordTableEnumerator.b("", 10), StringComparison
            .InvariantCultureIgnoreCase))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    internal static ScanOutcome Evaluate(Record[] records)
    {
        // An empty array returns Mixed, since neither the All nor the None test runs.
        ScanOutcome outcome = ScanOutcome.Mixed;
        int length = records.Length;
        if (length > 0)
        {
            int[] array = new int[length];
            for (int j = 0; j < length; j++)
            {
                Record record = records[j];
                if (string.Equals(record.ToString(), RecordTableEnumerator.b("", 14), StringComparison.InvariantCultureIgnoreCase))
                {
                    array[j] = 1;
                }
                else if (Convert.ToInt32(record.aiuk) >= 0)
                {
                    array[j] = 1;
                }
                else
                {
                    array[j] = 0;
                }
            }
            // Flags are only 0 or 1, so the product is 1 exactly when every record passed and the
            // sum is 0 exactly when none did; flags 1,0,1 fail both tests and keep Mixed.
            int product = 1;
            int sum = 0;
            for (int m = 0; m < array.Length; m++)
            {
                product *= array[m];
            }
            if (product == 1)
            {
                outcome = ScanOutcome.All;
            }
            for (int k = 0; k < array.Length; k++)
            {
                sum += array[k];
            }
            if (sum == 0)
            {
                outcome = ScanOutcome.None;
            }
        }
        return outcome;
    }
}
