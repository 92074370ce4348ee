internal partial class FixedPointMath
{
	/// <summary>
	/// Multiplies 16.16 fixed-point magnitudes, then reapplies the sign so rounding is symmetric
	/// about zero.
	/// </summary>
	internal static int FixedMultiply(int left, int right)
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
		// Adding 32768 before the shift rounds to nearest: 0x18000 times 0x20000 gives 0x30000.
		int result = (int)((long)left * (long)right + 32768L >> 16);
		if (sign > 0)
		{
			return result;
		}
		return -result;
	}

	internal static int FixedDivide(int dividend, int divisor)
	{
		uint result;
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
		if (divisor != 0)
		{
			// Adding half the divisor rounds to nearest: 0x30000 over 0x20000 gives 0x18000.
			result = (uint)((((long)dividend << 16) + (long)(divisor >> 1)) / (long)divisor);
		}
		else
		{
			// A zero divisor yields int.MaxValue, with the sign still applied.
			result = 2147483647u;
		}
		if (sign < 0)
		{
			return -(int)result;
		}
		return (int)result;
	}

	internal static int AlignDownTo64(int value)
	{
		return value & -64;
	}

	internal static int RoundTo64(int value)
	{
		// Adds 32 before clearing the low six bits: 95 gives 64, 96 gives 128.
		return value + 32 & -64;
	}

	internal static int CeilingTo64(int value)
	{
		return value + 63 & -64;
	}
}
