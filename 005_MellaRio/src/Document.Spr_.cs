/*
 * Converts between text and integers, byte arrays, colors and packed version numbers, mostly by
 * passing the work to the NumberText, HexText and ByteText helpers. The class is static in
 * practice, since its only constructor is private. Colors go through a cycle in which ColorToHex
 * and ParseColor both treat an empty color as "auto". FormatVersion and ParseVersion both keep the
 * major part in the high 16 bits and the minor part in the low 16 bits.
 */
using System.Drawing;
using System.Globalization;
using System.Text;

internal class ColorHexFormatter
{
	private ColorHexFormatter()
	{
	}

	internal static string FormatPercentToken(int int_0)
	{
		// Turns a zero-based index into a one-based token, so 0 becomes "%1".
		return string.Format("%{0}", (int_0 + 1));
	}

	internal static string JoinIntegers(int[] int_0)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < int_0.Length; i++)
		{
			stringBuilder.Append(NumberText.ToDecimalString(int_0[i]));
			stringBuilder.Append(',');
		}
		// Removes the trailing comma, so {1, 2} gives "1,2", and an empty array gives an empty
		// string.
		if (stringBuilder.Length > 0)
		{
			stringBuilder.Length--;
		}
		return stringBuilder.ToString();
	}

	internal static string FormatHexFromBytes(byte[] byte_0, int int_0)
	{
		return HexText.BytesToHex(byte_0, int_0, 4, true);
	}

	internal static string IntToHex(int int_0)
	{
		return NumberText.ToHexString(int_0);
	}

	internal static string ObjectToHex(object object_0)
	{
		// A null or any non-int value returns null instead of failing on the cast.
		if (!(object_0 is int))
		{
			return null;
		}
		return NumberText.ToHexString((int)object_0);
	}

	internal static int ParseInteger(string string_0)
	{
		return NumberText.ParseDecimal(string_0);
	}

	internal static int ParseHex(string string_0)
	{
		return NumberText.ParseHexString(string_0);
	}

	internal static int ParseFlexibleHex(string string_0)
	{
		// Eight-character text is parsed directly. Text that HexText.IsLongHex accepts is parsed
		// as a long, and only its low 32 bits are kept.
		if (string_0.Length == 8)
		{
			return ParseHex(string_0);
		}
		if (HexText.IsLongHex(string_0))
		{
			return (int)(NumberText.ParseHexLong(string_0) & 0xFFFFFFFFu);
		}
		return ParseHex(string_0);
	}

	internal static void WriteHexBytes(string string_0, byte[] byte_0, int int_0)
	{
		// Each pair of characters becomes one byte, written from offset int_0 onward. The string
		// must have an even length, or Substring throws on the last character.
		for (int i = 0; i < string_0.Length; i += 2)
		{
			byte_0[int_0++] = (byte)NumberText.ParseHexString(string_0.Substring(i, 2));
		}
	}

	internal static void WriteHexBytesReversed(string string_0, byte[] byte_0, int int_0)
	{
		// Starts at the last target slot so the bytes land in reverse order: "0A0B" at offset 0
		// gives byte_0[1]=0x0A and byte_0[0]=0x0B.
		int_0 = int_0 + string_0.Length / 2 - 1;
		for (int i = 0; i < string_0.Length; i += 2)
		{
			byte_0[int_0--] = (byte)NumberText.ParseHexString(string_0.Substring(i, 2));
		}
	}

	internal static string ColorToHex(Color color_0)
	{
		if (color_0.IsEmpty)
		{
			return "auto";
		}
		// Drops the first two hex characters, which for an eight-digit ARGB string is the alpha
		// byte.
		return NumberText.ToHexString(color_0.ToArgb()).Substring(2);
	}

	internal static Color ParseColor(string string_0)
	{
		if (string.IsNullOrEmpty(string_0))
		{
			return Color.Empty;
		}
		// Lower-casing lets "AUTO" and "Fill Darken(...)" match. The '#' is trimmed from both ends
		// before the six-digit check, and any other text falls through to Color.FromName.
		string_0 = string_0.ToLower();
		if (string_0 == "auto")
		{
			return Color.Empty;
		}
		if (!string_0.StartsWith("fill darken") && !string_0.StartsWith("fill lighten"))
		{
			string_0 = string_0.Trim('#');
			if (IsSixDigitHex(string_0))
			{
				return HexToColor(string_0);
			}
			return Color.FromName(string_0);
		}
		return ParseFillShade(string_0);
	}

	internal static Color ParseFillShade(string string_0)
    {
        int num = 1;
        num = string_0.IndexOf("(") + 1;
        int num2 = string_0.IndexOf(")");
        // Returns White unless both parentheses are found. For "fill darken(128)" the result is
        // alpha 0xEF, red 0xF0, green 0x01 and blue 128. A value outside 0 to 255 makes
        // Color.FromArgb throw.
        if (num > 0 && num2 != -1)
        {
            int num3 = int.Parse(string_0.Substring(num, num2 - num));
            string value = ((!string_0.StartsWith("fill darken")) ? "2" : "1");
            int alpha = int.Parse("ef", NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            int red = int.Parse("f0", NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            int green = int.Parse("0" + value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            int blue = int.Parse(num3.ToString("X2"), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return Color.FromArgb(alpha, red, green, blue);
        }
        return Color.White;
    }

	private static Color HexToColor(string string_0)
	{
		int num = ParseHex(string_0);
		// Masks out each byte, so "ff8000" gives red 255, green 128 and blue 0, with alpha fixed
		// at 255.
		int red = (num & 0xFF0000) >> 16;
		int green = (num & 0xFF00) >> 8;
		int blue = num & 0xFF;
		return Color.FromArgb(red, green, blue);
	}

	private static bool IsSixDigitHex(string string_0)
	{
		if (string_0.Length != 6)
		{
			return false;
		}
		for (int i = 0; i < string_0.Length; i++)
		{
			if (!HexText.IsHexDigit(string_0[i]))
			{
				return false;
			}
		}
		return true;
	}

	internal static string FormatVersion(int int_0)
	{
		int num = int_0 >> 16;
		int num2 = int_0 % 65536;
		string text = NumberText.ToDecimalString(num);
		return $"{text}.{NumberText.FormatMinor(num2)}";
	}

	internal static int ParseVersion(string string_0)
	{
		int result = 0;
		if (HexText.HasText(string_0))
		{
			string[] array = string_0.Split('.');
			int num = NumberText.ParseVersionPart(array[0]);
			int num2 = 0;
			if (array.Length > 1)
			{
				num2 = NumberText.ParseVersionPart(array[1]);
			}
			// "3.1" packs to (3<<16)|1 = 196609. A missing minor part becomes 0, and empty text
			// gives 0.
			result = (num << 16) | num2;
		}
		return result;
	}

	internal static string BytesToLines(byte[] byte_0)
	{
		return ByteText.ToLines(byte_0, "\n");
	}

	internal static int ParseTrailingNumber(string string_0)
	{
		if (!HexText.HasText(string_0))
		{
			// int.MinValue marks input with no text.
			return int.MinValue;
		}
		int i;
		// Walks back over trailing ASCII digits, so "item12" parses "12". Text with no trailing
		// digits passes an empty string on.
		for (i = string_0.Length - 1; i >= 0 && string_0[i] >= '0' && string_0[i] <= '9'; i--)
		{
		}
		return NumberText.ParseIntegerOrDefault(string_0.Substring(i + 1));
	}
}
