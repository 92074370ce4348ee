internal partial class FixedMath
{
    /// <summary>
    /// Multiplies two 16.16 fixed-point numbers on their magnitudes and then reapplies the sign, so
    /// rounding is the same on both sides of zero.
    /// </summary>
    internal static int MultiplyFixed(int left, int right)
    {
        int sign;
        if (left < 0)
        {
            left = -left;
            sign = -1;
        }
        else
        {
            sign = 1;
        }
        if (right < 0)
        {
            right = -right;
            sign = -sign;
        }
        // Adding 32768, half of 1 << 16, before the shift rounds to nearest; e.g. 1.5 (98304)
        // times 2.0 (131072) gives 196608, which is 3.0.
        int result = (int)((long)left * (long)right + 32768L >> 16);
        if (sign > 0)
        {
            return result;
        }
        return -result;
    }

    /// <summary>
    /// Divides 16.16 values on their magnitudes; a zero divisor gives int.MaxValue with the
    /// combined sign instead of throwing.
    /// </summary>
    internal static int DivideFixed(int left, int right)
    {
        int sign;
        if (left >= 0)
        {
            sign = 1;
        }
        else
        {
            left = -left;
            sign = -1;
        }
        if (right < 0)
        {
            right = -right;
            sign = -sign;
        }
        uint quotient;
        if (right == 0)
        {
            quotient = 2147483647u;
        }
        else
        {
            // The dividend is shifted up by 16 and half the divisor is added so the result rounds;
            // 1.0 / 3.0 gives (4294967296 + 98304) / 196608 = 21845.
            quotient = (uint)((((long)left << 16) + (long)(right >> 1)) / (long)right);
        }
        if (sign < 0)
        {
            return -(int)quotient;
        }
        return (int)quotient;
    }

    /// <summary>
    /// These helpers clear the low six bits: Down truncates (100 to 64, -1 to -64), Nearest adds 32
    /// first (100 to 128), Up adds 63 (65 to 128).
    /// </summary>
    internal static int AlignDown64(int value)
    {
        return value & -64;
    }

    internal static int AlignNearest64(int value)
    {
        return value + 32 & -64;
    }

    internal static int AlignUp64(int value)
    {
        return value + 63 & -64;
    }
}
