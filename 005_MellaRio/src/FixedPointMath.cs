internal partial class FixedPointMath
{
  /// <summary>
  /// Works on magnitudes and applies the sign afterwards, so rounding is symmetric for negative
  /// inputs; adding 32768 before dropping 16 fraction bits rounds to nearest, e.g. 0x18000 (1.5)
  /// times 0x20000 (2.0) gives 0x30000.
  /// </summary>
  internal static int MultiplyFixed(int left, int right)
  {
    int sign = 1;
    if (left < 0)
    {
      left = -left;
      sign = -1;
    }
    if (right < 0)
    {
      right = -right;
      sign = -sign;
    }
    int result = (int) ((long) left * (long) right + 32768L >> 16);
    return sign > 0 ? result : -result;
  }

  internal static int DivideFixed(int dividend, int divisor)
  {
    int sign = 1;
    if (dividend < 0)
    {
      dividend = -dividend;
      sign = -1;
    }
    if (divisor < 0)
    {
      divisor = -divisor;
      sign = -sign;
    }
    // Adding half the divisor rounds the quotient to nearest; a zero divisor yields 2147483647
    // carrying the combined sign.
    uint result = divisor != 0 ? (uint) ((((long) dividend << 16) + (long) (divisor >> 1)) / (long) divisor) : 2147483647U;
    return sign < 0 ? -(int) result : (int) result;
  }

  internal static int AlignDown64(int value) => value & -64 /*0xFFFFFFC0*/;

  /// <summary>
  /// Rounds to the nearest multiple of 64, e.g. 95 gives 64 and 96 gives 128.
  /// </summary>
  internal static int AlignNearest64(int value) => value + 32 /*0x20*/ & -64 /*0xFFFFFFC0*/;

  internal static int AlignUp64(int value) => value + 63 /*0x3F*/ & -64 /*0xFFFFFFC0*/;
}
