/*
 * Steps axis spacing values through a 1-2-5 sequence and classifies token kinds. NormalizeMantissa
 * moves a value up one step and DenormalizeMantissa moves it down. Each picks its factor from the
 * first significant digit of the value's current-culture string and keeps the sign. The remaining
 * methods test a kind against fixed sets.
 */
using System;
using System.Globalization;

internal partial class AxisLayoutEngine
{
	private static void NormalizeMantissa(ref double value)
	{
		// Taken from the current culture because the ToString calls below format with that same
		// culture.
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		bool positive = true;
		if (value < 0.0)
		{
			positive = false;
		}
		value = Math.Abs(value);
		int digit = 1;
		// Exactly 1.0 matches none of the branches, so digit stays at its default of 1.
		if (value > 1.0)
		{
			string leading = value.ToString();
			digit = int.Parse(leading[0].ToString());
		}
		else if (value == 0.0)
		{
			value = 0.0;
			return;
		}
		if (value < 1.0)
		{
			string text = value.ToString();
			// Skips leading zeros and the separator. For 0.05 the text is "0.05", so the digit
			// found is 5.
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] != '0' && text[i] != separator)
				{
					digit = int.Parse(text[i].ToString());
					break;
				}
			}
		}
		// 1 goes to 2, 2 to 5 (times 2.5), and 5 to 10.
		if (digit == 1 || digit == 5)
		{
			value = 2.0 * value;
		}
		else
		{
			value = value * 5.0 / 2.0;
		}
		if (!positive)
		{
			value = -value;
		}
	}

	private static void DenormalizeMantissa(ref double value)
	{
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		bool positive = true;
		if (value < 0.0)
		{
			positive = false;
		}
		value = Math.Abs(value);
		int digit = 1;
		if (value > 1.0)
		{
			string leading = value.ToString();
			digit = int.Parse(leading[0].ToString());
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
				if (text[i] != '0' && text[i] != separator)
				{
					digit = int.Parse(text[i].ToString());
					break;
				}
			}
		}
		// The reverse of NormalizeMantissa: 10 goes to 5, 5 to 2 (times 0.4), and 2 to 1.
		if (digit == 1 || digit == 2)
		{
			value = value / 2.0;
		}
		else
		{
			value = value * 2.0 / 5.0;
		}
		if (!positive)
		{
			value = -value;
		}
	}

	internal static bool IsKeywordChar(TokenKind kind)
	{
		switch (kind)
		{
			case TokenKind.Default2:
			case TokenKind.ᜅ:
			case TokenKind.ᜈ:
			case TokenKind.ᜋ:
			case TokenKind.ᜐ:
			case (TokenKind)20:
			case (TokenKind)23:
			case (TokenKind)26:
			case (TokenKind)30:
			case TokenKind.ᜡ:
			case TokenKind.ᜧ:
			case TokenKind.ᜪ:
			case (TokenKind)52:
			case (TokenKind)55:
				return true;
			default:
				return false;
		}
	}

	internal static bool IsOperatorChar(TokenKind kind)
	{
		switch (kind)
		{
			case TokenKind.Text2:
			case TokenKind.ᜍ:
			case (TokenKind)60:
			case (TokenKind)61:
			case (TokenKind)62:
			case (TokenKind)63:
			case TokenKind.ᝀ:
				return true;
			default:
				return false;
		}
	}

	private static bool IsDelimiterChar(TokenKind kind)
	{
		switch (kind)
		{
			case TokenKind.ᜁ:
			case TokenKind.ᜄ:
			case TokenKind.ᜇ:
			case TokenKind.ᜊ:
			case TokenKind.ᜏ:
			case (TokenKind)19:
			case (TokenKind)22:
			case (TokenKind)25:
			case (TokenKind)29:
			case TokenKind.ᜠ:
			case TokenKind.ᜦ:
			case TokenKind.ᜩ:
			case (TokenKind)51:
			case (TokenKind)54:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Accepts only the two named kinds that IsOperatorChar also accepts.
	/// </summary>
	private static bool IsQuoteChar(TokenKind kind)
	{
		if (kind == TokenKind.ᜍ)
		{
			return true;
		}
		return kind == TokenKind.Text2;
	}

	/// <summary>
	/// None of these three kinds appears in the other sets.
	/// </summary>
	private static bool IsBracketChar(TokenKind kind)
	{
		if (kind == (TokenKind)57)
		{
			return true;
		}
		if (kind == (TokenKind)58)
		{
			return true;
		}
		return kind == (TokenKind)59;
	}
}
