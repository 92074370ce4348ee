internal partial class ValueConverter2
{
	/// <summary>
	/// Unboxing needs the exact type, so only a boxed short, int or long works. Any other boxed
	/// type, byte included, falls through to the final short cast and throws InvalidCastException.
	/// </summary>
	internal static long ToInt64(object value)
	{
		if (value is short)
		{
			return (short)value;
		}
		if (value is int)
		{
			return (int)value;
		}
		if (value is long)
		{
			return (long)value;
		}
		return (short)value;
	}

	/// <summary>
	/// This only unboxes, so a boxed int or float throws instead of being converted.
	/// </summary>
	internal static double ToDouble(object value)
	{
		return (double)value;
	}

	internal static int ToInt32(object value)
	{
		return (int)value;
	}

	internal static short ToInt16(object value)
	{
		return (short)value;
	}

	internal static bool ToBoolean(object value)
	{
		return (bool)value;
	}

	internal static bool ToBoolean(string value)
	{
		return bool.Parse(value);
	}

	/// <summary>
	/// Truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
	/// </summary>
	internal static int ToInt32(double value)
	{
		return (int)value;
	}

	internal static int ToInt32(byte value)
	{
		return value;
	}

	internal static int ToInt32(sbyte value)
	{
		return value;
	}

	internal static int ToInt32(short value)
	{
		return value;
	}

	internal static int ToInt32(ushort value)
	{
		return value;
	}

	/// <summary>
	/// Outside a checked context only the low 32 bits are kept, so 4294967295 gives -1.
	/// </summary>
	internal static int ToInt32(uint value)
	{
		return (int)value;
	}

	internal static int ToInt32(ulong value)
	{
		return (int)value;
	}

	internal static int ToInt32(long value)
	{
		return (int)value;
	}

	internal static double ToDouble(decimal value)
	{
		return (double)value;
	}

	internal static short ToInt16(int value)
	{
		return (short)value;
	}

	internal static string ToText(int value)
	{
		return value.ToString();
	}

	/// <summary>
	/// Formats with the current culture, so 1.5 can come out as "1,5".
	/// </summary>
	internal static string ToText(float value)
	{
		return value.ToString();
	}

	internal static string ToText(double value)
	{
		return value.ToString();
	}
}
