/*
 * Moves a double one step up or down a 1-2-5 ladder of magnitudes while keeping its sign, and
 * classifies ElementKind2 values by matching their underlying integers against fixed sets. The
 * scaling methods read the leading significant digit from the number's current-culture text form.
 */
using System;
using System.Globalization;

internal partial class LayoutEngine2
{
	/// <summary>
	/// Steps the magnitude up the 1-2-5 ladder: 1 becomes 2, 2 becomes 5, 5 becomes 10, and 0.05
	/// becomes 0.1. Zero returns unchanged.
	/// </summary>
	private static void ScaleUpToUnit(ref double value)
	{
		char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		bool isNegative = value < 0.0;
		value = Math.Abs(value);
		// Stays 1 when the value is exactly 1.0, so 1.0 doubles to 2.0.
		int leadingDigit = 1;
		if (value > 1.0)
		{
			string text = value.ToString();
			leadingDigit = int.Parse(text[0].ToString());
		}
		else if (value == 0.0)
		{
			value = 0.0;
			return;
		}
		if (value < 1.0)
		{
			string text = value.ToString();
			// Skips zeros and the culture's decimal separator to reach the first significant
			// digit, so 0.25 gives 2.
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '0' || text[i] == decimalSeparator)
				{
					continue;
				}
				leadingDigit = int.Parse(text[i].ToString());
				break;
			}
		}
		if (leadingDigit == 1 || leadingDigit == 5)
		{
			value = 2.0 * value;
		}
		else
		{
			// Any other leading digit is multiplied by 2.5, so 2 becomes 5.
			value = value * 5.0 / 2.0;
		}
		if (isNegative)
		{
			value = -value;
		}
	}

	/// <summary>
	/// Reverse step of ScaleUpToUnit: 10 becomes 5, 5 becomes 2, and 2 becomes 1. A leading 1 or 2
	/// halves the value, and any other digit multiplies it by 0.4.
	/// </summary>
	private static void ScaleDownToUnit(ref double value)
	{
		char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		bool isNegative = value < 0.0;
		value = Math.Abs(value);
		int leadingDigit = 1;
		if (value > 1.0)
		{
			string text = value.ToString();
			leadingDigit = int.Parse(text[0].ToString());
		}
		else if (value == 0.0)
		{
			value = 0.0;
			return;
		}
		if (value < 1.0)
		{
			string text = value.ToString();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '0' || text[i] == decimalSeparator)
				{
					continue;
				}
				leadingDigit = int.Parse(text[i].ToString());
				break;
			}
		}
		if (leadingDigit == 1 || leadingDigit == 2)
		{
			value = value / 2.0;
		}
		else
		{
			value = value * 2.0 / 5.0;
		}
		if (isNegative)
		{
			value = -value;
		}
	}

	internal static bool IsDelimiter(ElementKind2 kind)
	{
		// Tests the kind's integer value against a fixed set, and any unlisted value returns
		// false.
		switch ((int)kind)
		{
		case 2:
		case 5:
		case 8:
		case 11:
		case 16:
		case 20:
		case 23:
		case 26:
		case 30:
		case 33:
		case 39:
		case 42:
		case 52:
		case 55:
			return true;
		default:
			return false;
		}
	}

	internal static bool IsSeparatorKind(ElementKind2 kind)
	{
		switch ((int)kind)
		{
		// These two values are also the whole set that IsCarriageOrTab accepts.
		case 12:
		case 13:
		case 60:
		case 61:
		case 62:
		case 63:
		case 64:
			return true;
		default:
			return false;
		}
	}

	private static bool IsKeywordToken(ElementKind2 kind)
	{
		switch ((int)kind)
		{
		case 1:
		case 4:
		case 7:
		case 10:
		case 15:
		case 19:
		case 22:
		case 25:
		case 29:
		case 32:
		case 38:
		case 41:
		case 51:
		case 54:
			return true;
		default:
			return false;
		}
	}

	private static bool IsCarriageOrTab(ElementKind2 kind)
	{
		switch ((int)kind)
		{
		case 12:
		case 13:
			return true;
		default:
			return false;
		}
	}

	private static bool IsTrailingSymbol(ElementKind2 kind)
	{
		switch ((int)kind)
		{
		case 57:
		case 58:
		case 59:
			return true;
		default:
			return false;
		}
	}
}
