/*
 * Adjusts an axis tick step and classifies token kinds. ComputeBoundedStep lays a grid of the
 * current step over the data range to find the axis bounds. The grid is anchored at maxValue,
 * minValue or zero depending on mode. It then counts the intervals and moves the step one place
 * along a 1-2-5 ladder: up through NormalizeMantissa when there are too many, down through
 * DenormalizeMantissa otherwise. The token predicates are membership tests on TokenKind values.
 */
using System;
using MellaRio.Charts;
using System.Globalization;

internal partial struct ChartLayoutHelper
{
	/// <summary>
	/// Moves a magnitude one step up the 1-2-5 ladder and keeps its sign. A leading digit of 1 or 5
	/// doubles the value (0.1 to 0.2, 5 to 10). Any other leading digit multiplies it by 2.5 (2 to
	/// 5, 20 to 50). Zero returns unchanged.
	/// </summary>
	private static void NormalizeMantissa(ref double value)
	{
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		bool positive = true;
		if (value < 0)
		{
			positive = false;
		}
		value = Math.Abs(value);
		int digit = 1;
		if (value > 1)
		{
			// For values above 1 the first character of the current-culture text is the leading
			// digit. A value of exactly 1 keeps the default digit 1.
			string text = value.ToString();
			digit = int.Parse(text[0].ToString());
		}
		else if (value == 0)
		{
			value = 0;
			return;
		}
		if (value < 1)
		{
			string text = value.ToString();
			for (int i = 0; i < text.Length; i++)
			{
				// Skips leading zeros and the culture's decimal separator to reach the first
				// significant digit, so 0.05 gives 5.
				if (text[i] != '0' && text[i] != separator)
				{
					digit = int.Parse(text[i].ToString());
					break;
				}
			}
		}
		if (digit == 1 || digit == 5)
		{
			value = 2 * value;
		}
		else
		{
			value = value * 5 / 2;
		}
		if (!positive)
		{
			value = -value;
		}
	}

	/// <summary>
	/// Inverse of NormalizeMantissa on the ladder. A leading 1 or 2 halves the value (2 to 1, 10 to
	/// 5), and any other digit multiplies it by 0.4 (5 to 2).
	/// </summary>
	private static void DenormalizeMantissa(ref double value)
	{
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		bool positive = true;
		if (value < 0)
		{
			positive = false;
		}
		value = Math.Abs(value);
		int digit = 1;
		if (value > 1)
		{
			string text = value.ToString();
			digit = int.Parse(text[0].ToString());
		}
		else if (value == 0)
		{
			value = 0;
			return;
		}
		if (value < 1)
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
		if (digit == 1 || digit == 2)
		{
			value = value / 2;
		}
		else
		{
			value = value * 2 / 5;
		}
		if (!positive)
		{
			value = -value;
		}
	}

	internal static bool IsTerminatorToken(TokenKind kind)
	{
		switch (kind)
		{
			case TokenKind.Default2:
			case TokenKind.Default5:
			case TokenKind.Default8:
			case TokenKind.Text1:
			case TokenKind.Text6:
			case (TokenKind)20:
			case (TokenKind)23:
			case (TokenKind)26:
			case (TokenKind)30:
			case TokenKind.Other1:
			case TokenKind.Other7:
			case TokenKind.Other10:
			case (TokenKind)52:
			case (TokenKind)55:
			{
				return true;
			}
		}
		return false;
	}

	internal static bool IsSeparatorToken(TokenKind kind)
	{
		switch (kind)
		{
			case TokenKind.Text2:
			case TokenKind.Text3:
			case (TokenKind)60:
			case (TokenKind)61:
			case (TokenKind)62:
			case (TokenKind)63:
			case TokenKind.Extra:
			{
				return true;
			}
		}
		return false;
	}

	private static bool IsOperatorToken(TokenKind kind)
	{
		switch (kind)
		{
			case TokenKind.Default1:
			case TokenKind.Default4:
			case TokenKind.Default7:
			case TokenKind.Text:
			case TokenKind.Text5:
			case (TokenKind)19:
			case (TokenKind)22:
			case (TokenKind)25:
			case (TokenKind)29:
			case TokenKind.Other:
			case TokenKind.Other6:
			case TokenKind.Other9:
			case (TokenKind)51:
			case (TokenKind)54:
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Every kind it accepts is also accepted by IsSeparatorToken. ComputeBoundedStep applies it to
	/// the chart's kind to pick the interval limit.
	/// </summary>
	private static bool IsOpeningBracket(TokenKind kind)
	{
		if (kind == TokenKind.Text3 || kind == TokenKind.Text2)
		{
			return true;
		}
		return false;
	}

	private static bool IsPunctuationRange(TokenKind kind)
	{
		if (kind == (TokenKind)57 || kind == (TokenKind)58 || kind == (TokenKind)59)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Both kinds it accepts are also in IsOperatorToken's set.
	/// </summary>
	private static bool IsQuoteToken(TokenKind kind)
	{
		if (kind == TokenKind.Default1 || kind == TokenKind.Default4)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only step is written back. minimum and maximum are local and are used only to count
	/// intervals.
	/// </summary>
	internal static void ComputeBoundedStep(AxisLayoutInfo axis, double minValue, double maxValue, ref double step, int mode, double upperLimit, double lowerLimit, bool firstFlag, bool secondFlag)
	{
		double minimum = minValue;
		double maximum = maxValue;
		// Each grid point is rounded to the decimal places of step.
		int decimals = MathHelper.GetDecimalPlaces(step);
		if (mode == 1)
		{
			double current = maxValue;
			if (axis.IsMinAuto())
			{
				// Walks down from maxValue and stops once current is a full step below minValue.
				// This leaves minimum as the largest grid point at or below minValue; for example
				// max 10, min 3 and step 2 give 2.
				while (current >= minValue || minValue - current < step)
				{
					current = MathHelper.Round(current, decimals);
					minimum = current;
					current = MathHelper.Subtract(current, step);
				}
				// Adds one more step of padding when lowerLimit is within a step of minimum and
				// close to it relative to the span. For example max 10, minimum 2 and lowerLimit
				// 2.2 give a ratio of 0.975, so minimum becomes 0.
				if (!(MathHelper.Subtract(lowerLimit, minimum) > step) && (lowerLimit - maxValue) / (minimum - maxValue) > 0.9523809523809523 && minimum != 0)
				{
					minimum = MathHelper.Round(minimum - step, decimals);
				}
			}
			else
			{
				minimum = axis.GetMinValue();
			}
		}
		else if (mode == 2)
		{
			double current = minValue;
			if (axis.IsMaxAuto())
			{
				// Mirror of the downward walk: maximum becomes the smallest grid point at or above
				// maxValue.
				while (current <= maxValue || current < maxValue + step)
				{
					current = MathHelper.Round(current, decimals);
					maximum = current;
					current = MathHelper.Add(current, step);
				}
				if (!(MathHelper.Subtract(maximum, upperLimit) > step) && (upperLimit - minValue) / (maximum - minValue) > 0.9523809523809523 && maximum != 0)
				{
					maximum = MathHelper.Round(maximum + step, decimals);
				}
			}
			else
			{
				maximum = axis.GetMaxValue();
			}
		}
		else
		{
			// Grid anchored at zero. If minValue is a full step or more above zero the loop never
			// runs and minimum stays minValue. Likewise, maximum stays maxValue when it is a full
			// step or more below zero.
			double current = 0;
			if (axis.IsMinAuto())
			{
				while (current >= minValue || minValue - current < step)
				{
					current = MathHelper.Round(current, decimals);
					minimum = current;
					current = MathHelper.Subtract(current, step);
				}
				if (!(MathHelper.Subtract(lowerLimit, minimum) > step) && (lowerLimit - maxValue) / (minimum - maxValue) > 0.9523809523809523 && minimum != 0)
				{
					minimum = MathHelper.Round(minimum - step, decimals);
				}
			}
			else
			{
				minimum = axis.GetMinValue();
			}
			current = 0;
			if (axis.IsMaxAuto())
			{
				while (current <= maxValue || current < maxValue + step)
				{
					current = MathHelper.Round(current, decimals);
					maximum = current;
					current = MathHelper.Add(current, step);
				}
				if (!(MathHelper.Subtract(maximum, upperLimit) > step) && (upperLimit - minValue) / (maximum - minValue) > 0.9523809523809523 && maximum != 0)
				{
					maximum = MathHelper.Round(maximum + step, decimals);
				}
			}
			else
			{
				maximum = axis.GetMaxValue();
			}
		}
		double originalStep = step;
		double count = (maximum - minimum) / step;
		int limit;
		if (IsOpeningBracket(axis.GetChart().GetKind()))
		{
			limit = 10;
		}
		else
		{
			limit = 11;
		}
		// The step is coarsened when there are too many intervals, or exactly the limit with the
		// chart's CrossValue at minimum.
		if (count > limit || (axis.GetChart().CrossValue == minimum && count == limit))
		{
			NormalizeMantissa(ref step);
			return;
		}
		DenormalizeMantissa(ref step);
		// A finer step that gives more than ten intervals is undone. For example, with a span of
		// 10, step 1 becomes 0.5; since 10 > 5, step returns to 1.
		if (maximum - minimum > 10 * step)
		{
			step = originalStep;
		}
	}
}
