/*
 * Moves an axis tick step up or down a 1-2-5 style sequence, and tests TokenKind values against
 * fixed sets. ComputeAxisTicks walks a grid of the incoming step out from high, low or zero to
 * find local axis bounds, then divides the span by the step to count intervals. It then calls
 * NormalizeToNiceStep to coarsen the step or ShrinkToNiceStep to refine it. Only the step is
 * written back. IsNewlineKey sets the interval limit it uses.
 */
using System;

internal partial struct AxisLayout
{
	/// <summary>
	/// Reads the leading significant digit from the culture-formatted string. Digits 1 and 5 double
	/// the value, and any other digit multiplies it by 2.5, so 1 gives 2, 2 gives 5 and 5 gives 10.
	/// The sign is restored afterwards, and zero stays zero.
	/// </summary>
	private static void NormalizeToNiceStep(ref double value)
	{
		// The separator comes from the current culture because ToString below formats with that
		// culture.
		char separator = Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		bool positive = true;
		int digit;
		string text;

		if (value < 0)
		{
			positive = false;
		}
		value = Math.Abs(value);
		digit = 1;
		if (value > 1)
		{
			text = value.ToString();
			digit = Int32.Parse(text[0].ToString());
		}
		else if (value == 0)
		{
			value = 0;
			return;
		}
		// Values exactly 1 skip both branches and keep digit 1. Below 1, leading zeros and the
		// separator are skipped, so 0.05 yields digit 5.
		if (value < 1)
		{
			text = value.ToString();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '0' || text[i] == separator)
					continue;
				digit = Int32.Parse(text[i].ToString());
				break;
			}
		}
		if (digit == 1 || digit == 5)
			value = 2 * value;
		else
			value = value * 5 / 2;
		if (!positive)
			value = -value;
	}

	/// <summary>
	/// Mirror of NormalizeToNiceStep that steps down the sequence. Digits 1 and 2 halve the value,
	/// and other digits multiply it by 0.4, so 1 gives 0.5, 2 gives 1 and 5 gives 2.
	/// </summary>
	private static void ShrinkToNiceStep(ref double value)
	{
		char separator = Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		bool positive = true;
		int digit;
		string text;

		if (value < 0)
		{
			positive = false;
		}
		value = Math.Abs(value);
		digit = 1;
		if (value > 1)
		{
			text = value.ToString();
			digit = Int32.Parse(text[0].ToString());
		}
		else if (value == 0)
		{
			value = 0;
			return;
		}
		if (value < 1)
		{
			text = value.ToString();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '0' || text[i] == separator)
					continue;
				digit = Int32.Parse(text[i].ToString());
				break;
			}
		}
		if (digit == 1 || digit == 2)
			value = value / 2;
		else
			value = value * 2 / 5;
		if (!positive)
			value = -value;
	}

	/// <summary>
	/// Each kind here is one above a kind listed in IsPrintableKey.
	/// </summary>
	internal static bool IsControlCode(TokenKind kind)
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
				{
					return (true);
				}
		}
		return (false);
	}

	internal static bool IsLineBreakCode(TokenKind kind)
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
				{
					return (true);
				}
		}
		return (false);
	}

	private static bool IsPrintableKey(TokenKind kind)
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
				{
					return (true);
				}
		}
		return (false);
	}

	/// <summary>
	/// This set is a subset of IsLineBreakCode.
	/// </summary>
	private static bool IsNewlineKey(TokenKind kind)
	{
		switch (kind)
		{
			case TokenKind.Kind12:
			case TokenKind.Kind13:
				return (true);
		}
		return (false);
	}

	private static bool IsSeparatorKey(TokenKind kind)
	{
		switch (kind)
		{
			case TokenKind.Kind57:
			case TokenKind.Kind58:
			case TokenKind.Kind59:
				{
					return (true);
				}
		}
		return (false);
	}

	/// <summary>
	/// This set is a subset of IsPrintableKey.
	/// </summary>
	private static bool IsCancelKey(TokenKind kind)
	{
		switch (kind)
		{
			case TokenKind.Kind1:
			case TokenKind.Kind4:
				return (true);
		}
		return (false);
	}

	/// <summary>
	/// Mode 1 anchors the grid at high, mode 2 anchors it at low, and any other mode anchors it at
	/// zero. A bound that is not auto comes from the scale instead.
	/// </summary>
	internal static void ComputeAxisTicks(AxisScale scale, double low, double high, ref double step, int mode, double upperLimit, double lowerLimit, bool firstFlag, bool secondFlag)
	{
		double minimum = low;
		double maximum = high;
		int digits = DrawingHelper.GetDisplayDigitCount(step);
		double value;

		if (mode == 1)
		{
			value = high;
			if (scale.IsMinimumAuto())
			{
				// Stops at the largest grid point not above low. For high=10, low=3 and step=2 it
				// visits 10, 8, 6, 4 and 2, giving a minimum of 2.
				while (value >= low || low - value < step)
				{
					value = DrawingHelper.RoundToSignificantDigits(value, digits);
					minimum = value;
					value = DrawingHelper.SubtractRounded(value, step);
				}
				if (!(DrawingHelper.SubtractRounded(lowerLimit, minimum) > step) || minimum == 0)
				{
					// If lowerLimit lies past about 0.952 of the span from high toward the
					// minimum, the minimum moves one more step out. For example,
					// (2.3-10)/(2-10)=0.9625 moves a minimum of 2 to 0.
					if ((lowerLimit - high) / (minimum - high) > 0.9523809523809523 && minimum != 0)
					{
						minimum = DrawingHelper.RoundToSignificantDigits(minimum - step, digits);
					}
				}
			}
			else
			{
				minimum = scale.GetMinimum();
			}
		}
		else if (mode == 2)
		{
			value = low;
			if (scale.IsMaximumAuto())
			{
				// Stops at the smallest grid point not below high. For low=0, high=7 and step=2
				// this gives 8.
				while (value <= high || value < high + step)
				{
					value = DrawingHelper.RoundToSignificantDigits(value, digits);
					maximum = value;
					value = DrawingHelper.AddRounded(value, step);
				}
				if (!(DrawingHelper.SubtractRounded(maximum, upperLimit) > step) || maximum == 0)
				{
					if ((upperLimit - low) / (maximum - low) > 0.9523809523809523 && maximum != 0)
					{
						maximum = DrawingHelper.RoundToSignificantDigits(maximum + step, digits);
					}
				}
			}
			else
			{
				maximum = scale.GetMaximum();
			}
		}
		else
		{
			value = 0;
			if (scale.IsMinimumAuto())
			{
				// When low is at least one step above zero, the loop never runs and minimum keeps
				// low itself. The maximum loop behaves the same way below zero.
				while (value >= low || low - value < step)
				{
					value = DrawingHelper.RoundToSignificantDigits(value, digits);
					minimum = value;
					value = DrawingHelper.SubtractRounded(value, step);
				}
				if (!(DrawingHelper.SubtractRounded(lowerLimit, minimum) > step) || minimum == 0)
				{
					if ((lowerLimit - high) / (minimum - high) > 0.9523809523809523 && minimum != 0)
					{
						minimum = DrawingHelper.RoundToSignificantDigits(minimum - step, digits);
					}
				}
			}
			else
			{
				minimum = scale.GetMinimum();
			}

			value = 0;
			if (scale.IsMaximumAuto())
			{
				while (value <= high || value < high + step)
				{
					value = DrawingHelper.RoundToSignificantDigits(value, digits);
					maximum = value;
					value = DrawingHelper.AddRounded(value, step);
				}
				if (!(DrawingHelper.SubtractRounded(maximum, upperLimit) > step) || maximum == 0)
				{
					if ((upperLimit - low) / (maximum - low) > 0.9523809523809523 && maximum != 0)
					{
						maximum = DrawingHelper.RoundToSignificantDigits(maximum + step, digits);
					}
				}
			}
			else
			{
				maximum = scale.GetMaximum();
			}
		}

		double originalStep = step;
		double count = (maximum - minimum) / step;
		int limit;
		if (IsNewlineKey(scale.GetOwner().GetKind()))
		{
			limit = 10;
		}
		else
		{
			limit = 11;
		}
		// Too many intervals for the current step, so the step is coarsened.
		if (count > limit)
		{
			NormalizeToNiceStep(ref step);
			return;
		}
		if (scale.GetOwner().BaseValue == minimum && count == limit)
		{
			NormalizeToNiceStep(ref step);
			return;
		}
		// The finer step is kept only if the span fits in 10 of them. For a span of 0–30 with step
		// 5, the shrunk step 2 gives 15 intervals, so the step reverts to 5.
		ShrinkToNiceStep(ref step);
		if (maximum - minimum > 10 * step)
		{
			step = originalStep;
		}
	}
}
