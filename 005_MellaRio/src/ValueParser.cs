/*
 * Converts XML attribute and element text into numbers, booleans and dates, using lenient
 * fallbacks for malformed numbers. Each numeric parser tries an invariant-culture TryParse first.
 * If that fails, ParseWithModulo takes the first run of digits and folds it into the target range.
 * Blank date text yields a fixed 1900-01-01 value.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml;

internal partial class ValueParser
{
	internal static byte ParseByte(string value)
	{
		byte result;
		if (byte.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, NumberFormatInfo.InvariantInfo, out result))
		{
			return result;
		}
		// Example: "300px" fails TryParse, the digits 300 exceed 255, and 300 % 255 gives 45. Only
		// digits are taken, so a sign is dropped: "-5" yields 5.
		return (byte)ValueParser.ParseWithModulo(value, 255.0);
	}

	internal static short ParseShort(string value)
	{
		short result;
		if (short.TryParse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out result))
		{
			return result;
		}
		// Overflow also lands here. "40000" fails as a short, and 40000 % 32767 gives 7233.
		return (short)ValueParser.ParseWithModulo(value, 32767.0);
	}

	internal static int ParseInt(string value)
	{
		int result;
		if (int.TryParse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out result))
		{
			return result;
		}
		return (int)ValueParser.ParseWithModulo(value, 2147483647.0);
	}

	internal static long ParseLong(string value)
	{
		long result;
		if (long.TryParse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out result))
		{
			return result;
		}
		return (long)ValueParser.ParseWithModulo(value, 9.2233720368547758E+18);
	}

	[CLSCompliant(false)]
	internal static ushort ParseUShort(string value)
	{
		ushort result;
		if (ushort.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, NumberFormatInfo.InvariantInfo, out result))
		{
			return result;
		}
		return (ushort)ValueParser.ParseWithModulo(value, 65535.0);
	}

	[CLSCompliant(false)]
	internal static uint ParseUInt(string value)
	{
		uint result;
		if (uint.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, NumberFormatInfo.InvariantInfo, out result))
		{
			return result;
		}
		return (uint)ValueParser.ParseWithModulo(value, 4294967295.0);
	}

	internal static string TrimValue(string value)
	{
		// Strips only space, tab, line feed and carriage return. A null value throws.
		return value.Trim(ValueParser.TrimChars);
	}

	internal static float ParseFloat(string value)
	{
		value = ValueParser.TrimValue(value);
		// INF and -INF are the XML Schema spellings of infinity, and they are matched before
		// numeric parsing.
		if (value == "-INF")
		{
			return float.NegativeInfinity;
		}
		if (value == "INF")
		{
			return float.PositiveInfinity;
		}
		float num;
		if (!float.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, NumberFormatInfo.InvariantInfo, out num))
		{
			num = (float)ValueParser.ParseWithModulo(value, 3.4028234663852886E+38);
		}
		// A zero parsed from text that starts with '-' is returned as positive zero, so "-0" gives
		// 0 rather than negative zero.
		if (num == 0f && value.Length > 0 && value[0] == '-')
		{
			return 0f;
		}
		return num;
	}

	internal static double ParseDouble(string value)
	{
		value = ValueParser.TrimValue(value);
		if (value == "-INF")
		{
			return double.NegativeInfinity;
		}
		if (value == "INF")
		{
			return double.PositiveInfinity;
		}
		double num;
		if (!double.TryParse(value, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out num))
		{
			num = ValueParser.ParseWithModulo(value, double.MaxValue);
		}
		if (num == 0.0 && value.Length > 0 && value[0] == '-')
		{
			return 0.0;
		}
		return num;
	}

	internal static bool ParseBool(string value)
	{
		value = ValueParser.TrimValue(value);
		// Only an exact "0" or "false" after trimming gives false. Any other text, including "" or
		// "yes", gives true.
		return value == "1" || value == "true" || !(value == "0" || value == "false");
	}

	internal static double ParseWithModulo(string value, double modulus)
	{
		Match match = ValueParser.NumberPattern.Match(value);
		double num = 0.0;
		// match.Value is parsed with the current culture. Values at or below modulus pass through
		// unchanged, and text with no digits gives 0.
		if (match.Success && double.TryParse(match.Value, out num) && num > modulus)
		{
			num %= modulus;
		}
		return num;
	}

	internal static DateTimeOffset ParseDateTimeOffset(string value)
	{
		// The null check comes first because IsBlank reads the string. Blank input maps to
		// midnight 1900-01-01 at offset zero, and any other text goes to XmlConvert, which throws
		// on an invalid format.
		if (string.IsNullOrEmpty(value) || ValueParser.IsBlank(value))
		{
			return new DateTimeOffset(1900, 1, 1, 0, 0, 0, TimeSpan.Zero);
		}
		return XmlConvert.ToDateTimeOffset(value);
	}

	private static bool IsBlank(string value)
	{
		for (int i = 0; i < value.Length; i++)
		{
			if (!char.IsWhiteSpace(value[i]))
			{
				return false;
			}
		}
		return true;
	}

	internal static DateTime ParseDateTime(string value, XmlDateTimeSerializationMode mode)
	{
		if (string.IsNullOrEmpty(value) || ValueParser.IsBlank(value))
		{
			return new DateTime(1900, 1, 1, 0, 0, 0);
		}
		return XmlConvert.ToDateTime(value, mode);
	}

	internal static readonly char[] TrimChars = new char[]
	{
		' ',
		'\t',
		'\n',
		'\r'
	};

	internal static Regex NumberPattern = new Regex("[\\d]+", RegexOptions.IgnorePatternWhitespace);
}
