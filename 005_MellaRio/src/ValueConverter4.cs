internal partial class ValueConverter4
{
	/// <summary>
	/// Unboxing needs the exact boxed type, so only long, int and short succeed; anything else,
	/// such as a boxed byte, throws InvalidCastException.
	/// </summary>
	internal static long ToLong(object value)
	{
		if (value is long)
		{
			return (long)value;
		}
		if (value is int)
		{
			return (int)value;
		}
		return (short)value;
	}

	/// <summary>
	/// Only a boxed double unboxes here; a boxed float or int throws.
	/// </summary>
	internal static double ToDouble(object value)
	{
		return (double)value;
	}

	internal static int ToInt(object value)
	{
		return (int)value;
	}

	internal static short ToShort(object value)
	{
		return (short)value;
	}

	internal static bool ToBool(object value)
	{
		return (bool)value;
	}

	/// <summary>
	/// bool.Parse ignores case and surrounding white space, and throws FormatException for anything
	/// but true or false.
	/// </summary>
	internal static bool ParseBool(string value)
	{
		return bool.Parse(value);
	}

	/// <summary>
	/// Truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
	/// </summary>
	internal static int ToInt(double value)
	{
		return (int)value;
	}

	internal static int ToInt(byte value)
	{
		return (int)value;
	}

	internal static int ToInt(sbyte value)
	{
		return (int)value;
	}

	internal static int ToInt(short value)
	{
		return (int)value;
	}

	internal static int ToInt(ushort value)
	{
		return (int)value;
	}

	internal static int ToInt(uint value)
	{
		return (int)value;
	}

	internal static int ToInt(ulong value)
	{
		return (int)value;
	}

	internal static int ToInt(long value)
	{
		return (int)value;
	}

	internal static double ToDouble(decimal value)
	{
		return (double)value;
	}

	internal static short ToShort(int value)
	{
		return (short)value;
	}

	internal static string ToText(int value)
	{
		return value.ToString();
	}

	/// <summary>
	/// Formats with the current culture, so the decimal separator can differ by locale.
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
