/*
 * Moves a number one step up or down a ladder of round values (1, 2, 5, 10, 20, …) while keeping
 * its sign, and tests token kinds for membership in fixed sets. NextNiceValue and
 * PreviousNiceValue both find the first significant digit in the current-culture string form of
 * the magnitude and choose a scale factor from it. The kind predicates are plain switch-based set
 * tests. The percent-stacked set holds, for each kind in the stacked set, the kind numbered one
 * higher.
 */
using System;
using System.Globalization;

internal partial class ChartLayoutHelper
{
	private static void NextNiceValue(ref double value)
	{
		// The separator comes from the current culture because ToString below formats with it.
		// Skipping it lets the scan reach the first significant digit.
		char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		bool isPositive = true;
		if (value < 0.0)
		{
			isPositive = false;
		}
		value = Math.Abs(value);
		// Defaults to 1, which also covers a magnitude of exactly 1.0, since none of the branches
		// below matches it. 1.0 therefore becomes 2.0.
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
		else if (value < 1.0)
		{
			string text = value.ToString();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] != '0' && text[i] != decimalSeparator)
				{
					leadingDigit = int.Parse(text[i].ToString());
					break;
				}
			}
		}
		// A leading 1 or 5 doubles the value (1→2, 50→100). Other digits, such as 2, scale by 2.5
		// (20→50).
		if (leadingDigit == 1 || leadingDigit == 5)
		{
			value = 2.0 * value;
		}
		else
		{
			value = value * 5.0 / 2.0;
		}
		if (!isPositive)
		{
			value = -value;
		}
	}

	private static void PreviousNiceValue(ref double value)
	{
		char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		bool isPositive = true;
		if (value < 0.0)
		{
			isPositive = false;
		}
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
		else if (value < 1.0)
		{
			string text = value.ToString();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] != '0' && text[i] != decimalSeparator)
				{
					leadingDigit = int.Parse(text[i].ToString());
					break;
				}
			}
		}
		// A leading 1 or 2 halves the value (20→10, 1→0.5). Other digits scale by 0.4 (50→20).
		if (leadingDigit == 1 || leadingDigit == 2)
		{
			value = value / 2.0;
		}
		else
		{
			value = value * 2.0 / 5.0;
		}
		if (!isPositive)
		{
			value = -value;
		}
	}

	/// <summary>
	/// True for fourteen kinds, each numbered one above a kind accepted by IsStackedKind.
	/// </summary>
	internal static bool IsPercentStackedKind(TokenKind kind)
	{
		switch (kind)
		{
		case TokenKind.Kind2:
		case TokenKind.Kind5:
		case TokenKind.Kind8:
		case TokenKind.Kind11:
		case TokenKind.Kind16:
		case TokenKind.Kind20:
		case TokenKind.Kind23:
		case TokenKind.Kind26:
		case TokenKind.Kind30:
		case TokenKind.Kind33:
		case TokenKind.Kind39:
		case TokenKind.Kind42:
		case TokenKind.Kind52:
		case TokenKind.Kind55:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Accepts the two kinds of IsCoreKind plus Kind60 through Kind64.
	/// </summary>
	internal static bool IsCoreOrExtendedKind(TokenKind kind)
	{
		switch (kind)
		{
		case TokenKind.Kind12:
		case TokenKind.Kind13:
		case TokenKind.Kind60:
		case TokenKind.Kind61:
		case TokenKind.Kind62:
		case TokenKind.Kind63:
		case TokenKind.Kind64:
			return true;
		default:
			return false;
		}
	}

	private static bool IsStackedKind(TokenKind kind)
	{
		switch (kind)
		{
		case TokenKind.Kind1:
		case TokenKind.Kind4:
		case TokenKind.Kind7:
		case TokenKind.Kind10:
		case TokenKind.Kind15:
		case TokenKind.Kind19:
		case TokenKind.Kind22:
		case TokenKind.Kind25:
		case TokenKind.Kind29:
		case TokenKind.Kind32:
		case TokenKind.Kind38:
		case TokenKind.Kind41:
		case TokenKind.Kind51:
		case TokenKind.Kind54:
			return true;
		default:
			return false;
		}
	}

	private static bool IsCoreKind(TokenKind kind)
	{
		if (kind == TokenKind.Kind13 || kind == TokenKind.Kind12)
		{
			return true;
		}
		return false;
	}

	private static bool IsTrailingKind(TokenKind kind)
	{
		if (kind == TokenKind.Kind57 || kind == TokenKind.Kind58 || kind == TokenKind.Kind59)
		{
			return true;
		}
		return false;
	}
}
