/*
 * Static helpers for arrays: element-wise equality for char, byte and float arrays, hex formatting
 * of a byte range, binary search over a sorted int range, and in-place filling and swapping of
 * bytes. Each method works only on its arguments and shares no state.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class ArrayUtilities
{
    private ArrayUtilities()
    {
    }

    public static bool CharArraysEqual(char[] A_0, char[] A_1)
    {
        // Differing lengths return false before any element is read; a null argument throws.
        if (A_0.Length != A_1.Length)
            return false;
        for (int n = 0; n < A_0.Length; n++)
        {
            if (A_0[n] != A_1[n])
                return false;
        }
        return true;
    }

    public static bool ByteArraysEqual(byte[] A_0, byte[] A_1)
    {
        if (A_0.Length != A_1.Length)
            return false;
        for (int n = 0; n < A_0.Length; n++)
        {
            if (A_0[n] != A_1[n])
                return false;
        }
        return true;
    }

    public static bool FloatArraysEqual(float[] A_0, float[] A_1)
    {
        if (A_0.Length != A_1.Length)
            return false;
        for (int n = 0; n < A_0.Length; n++)
        {
            // Since != is used, a NaN element never matches, so such an array is unequal even to
            // itself.
            if (A_0[n] != A_1[n])
                return false;
        }
        return true;
    }

    public static string ToHexString(byte[] A_0)
    {
        return ToHexSubstring(A_0, 0, A_0.Length);
    }

    public static string ToHexSubstring(byte[] A_0, int A_1, int A_2)
    {
        StringBuilder stringBuilder = new StringBuilder();
        int index = 17;
        // One formatted piece per byte from index A_1; a count of zero or less yields an empty
        // string.
        while (A_2 > 0)
        {
            stringBuilder.AppendFormat(RecordTableEnumerator.b("Z̺", index), (object) A_0[A_1]);
            ++A_1;
            --A_2;
        }
        return stringBuilder.ToString();
    }

    public static int BinarySearch(int[] A_0, int A_1, int A_2, int A_3)
    {
        int num1 = A_1;
        int num2 = A_1 + A_2 - 1;
        while (num1 <= num2)
        {
            int num3 = num1 + num2 >> 1;
            int num4 = A_0[num3];
            if (num4 == A_3)
                return num3;
            if (num4 < A_3)
                num1 = num3 + 1;
            else
                num2 = num3 - 1;
        }
        // A miss returns the complement of the insertion point: searching 5 in {1,3,7} ends with
        // num1 = 2 and returns -3.
        return ~num1;
    }

    public static void FillBytes(byte[] A_0, byte A_1, int A_2, int A_3)
    {
        for (int num = 0; num < A_3; num++)
        {
            A_0[num + A_2] = A_1;
        }
    }

    public static bool ByteArraysEqualUpTo(byte[] A_0, byte[] A_1, int A_2)
    {
        for (int n = 0; n < A_2; n++)
        {
            if (A_0[n] != A_1[n])
                return false;
        }
        return true;
    }

    public static void SwapBytes(ref byte A_0, ref byte A_1)
    {
        byte num = A_0;
        A_0 = A_1;
        A_1 = num;
    }
}
