/*
 * Provides static helpers for a chart layout: two routines that move a step value up or down by
 * its leading digit, a set of predicates over SeriesChartKind values, and ComputeBarBounds.
 * ComputeBarBounds walks axis bounds in step-sized increments and then rescales the step. It calls
 * IsWhitespaceToken to choose an interval limit and calls the two mantissa routines to adjust the
 * step. Only the step leaves it, through its ref parameter.
 */
using System;
using System.Globalization;

internal partial struct LayoutEngine
{
	private static void NormalizeMantissa(ref double value)
	{
		// Parameterless ToString below formats with the current culture, so taking the separator
		// from the same culture lets the digit scan skip it.
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		bool positive = true;
		if (value < 0.0)
		{
			positive = false;
		}
		// The routine works on the magnitude, and the sign saved above is restored at the end.
		value = Math.Abs(value);
		int digit = 1;
		if (value > 1.0)
		{
			// Above 1 the first character is the leading digit, so 250 gives 2. Exactly 1.0 enters
			// neither branch and keeps digit 1.
			string text = value.ToString();
			digit = int.Parse(text[0].ToString());
		}
		else if (value == 0.0)
		{
			value = 0.0;
			return;
		}
		if (value < 1.0)
		{
			string text = value.ToString();
			// Skips leading zeros and the separator to reach the first significant digit, so 0.05
			// gives 5.
			for (int index = 0; index < text.Length; index++)
			{
				if (text[index] == '0' || text[index] == separator)
				{
					continue;
				}
				digit = int.Parse(text[index].ToString());
				break;
			}
		}
		// Leading 1 doubles (1 to 2) and leading 5 doubles (5 to 10). Any other digit multiplies
		// by 2.5, so 2 becomes 5 and 20 becomes 50. Starting from 1, 2 or 5 this climbs 1, 2, 5,
		// 10.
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

	/// <summary>
	/// Finds the leading digit exactly as NormalizeMantissa does, but steps the value downward.
	/// </summary>
	private static void NormalizeMantissaHalf(ref double value)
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
			string text = value.ToString();
			digit = int.Parse(text[0].ToString());
		}
		else if (value == 0.0)
		{
			value = 0.0;
			return;
		}
		if (value < 1.0)
		{
			string text = value.ToString();
			for (int index = 0; index < text.Length; index++)
			{
				if (text[index] == '0' || text[index] == separator)
				{
					continue;
				}
				digit = int.Parse(text[index].ToString());
				break;
			}
		}
		// Leading 1 halves and leading 2 halves (2 to 1). Other digits multiply by 0.4, so 5
		// becomes 2 and 50 becomes 20.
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

	/// <summary>
	/// Each kind accepted here is one more than a kind accepted by IsOperatorToken, for example 2
	/// and 1, or 55 and 54.
	/// </summary>
	internal static bool IsTerminatorToken(SeriesChartKind kind)
	{
		switch (kind)
		{
		case (SeriesChartKind)2:
		case (SeriesChartKind)5:
		case (SeriesChartKind)8:
		case (SeriesChartKind)11:
		case (SeriesChartKind)16:
		case (SeriesChartKind)20:
		case (SeriesChartKind)23:
		case (SeriesChartKind)26:
		case (SeriesChartKind)30:
		case (SeriesChartKind)33:
		case (SeriesChartKind)39:
		case (SeriesChartKind)42:
		case (SeriesChartKind)52:
		case (SeriesChartKind)55:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Includes kinds 12 and 13, the two that IsWhitespaceToken accepts.
	/// </summary>
	internal static bool IsLineBreakToken(SeriesChartKind kind)
	{
		switch (kind)
		{
		case (SeriesChartKind)12:
		case (SeriesChartKind)13:
		case (SeriesChartKind)60:
		case (SeriesChartKind)61:
		case (SeriesChartKind)62:
		case (SeriesChartKind)63:
		case (SeriesChartKind)64:
			return true;
		default:
			return false;
		}
	}

	private static bool IsOperatorToken(SeriesChartKind kind)
	{
		switch (kind)
		{
		case (SeriesChartKind)1:
		case (SeriesChartKind)4:
		case (SeriesChartKind)7:
		case (SeriesChartKind)10:
		case (SeriesChartKind)15:
		case (SeriesChartKind)19:
		case (SeriesChartKind)22:
		case (SeriesChartKind)25:
		case (SeriesChartKind)29:
		case (SeriesChartKind)32:
		case (SeriesChartKind)38:
		case (SeriesChartKind)41:
		case (SeriesChartKind)51:
		case (SeriesChartKind)54:
			return true;
		default:
			return false;
		}
	}

	private static bool IsWhitespaceToken(SeriesChartKind kind)
	{
		return kind == (SeriesChartKind)13 || kind == (SeriesChartKind)12;
	}

	private static bool IsCommentDelimiter(SeriesChartKind kind)
	{
		return kind == (SeriesChartKind)57 || kind == (SeriesChartKind)58 || kind == (SeriesChartKind)59;
	}

	private static bool IsSeparatorToken(SeriesChartKind kind)
	{
		// Both kinds are also accepted by IsOperatorToken.
		return kind == (SeriesChartKind)1 || kind == (SeriesChartKind)4;
	}

	internal static void ComputeBarBounds(DataSeries series, double minimum, double maximum, ref double step, int mode, double dataMaximum, double dataMinimum, bool firstOption, bool secondOption)
	{
		double lower = minimum;
		double upper = maximum;
		int digits = RoundingHelper.aceb(step);
		// Mode 1 recomputes only the lower bound, walking from maximum. Mode 2 recomputes only the
		// upper bound, walking from minimum. Any other mode recomputes both, walking from zero.
		if (mode == 1)
		{
			double position = maximum;
			if (series.__n670671cd97404156226e5079())
			{
				while (position >= minimum || minimum - position < step)
				{
					position = RoundingHelper.acdx(position, digits);
					lower = position;
					position = RoundingHelper.acec(position, step);
				}
				// Lower moves one further step down when dataMinimum is within a step of it and
				// the ratio of dataMinimum to lower, both measured from maximum, exceeds
				// 0.9523809523809523.
				if (!(RoundingHelper.acec(dataMinimum, lower) > step) && lower != 0.0 && (dataMinimum - maximum) / (lower - maximum) > 0.9523809523809523)
				{
					lower = RoundingHelper.acdx(lower - step, digits);
				}
			}
			else
			{
				lower = series.__nf5ca38f748a1d6eaf726b8a4();
			}
		}
		else if (mode == 2)
		{
			double position = minimum;
			if (series.__n59e19706d51d39f66711c265())
			{
				while (position <= maximum || position < maximum + step)
				{
					position = RoundingHelper.acdx(position, digits);
					upper = position;
					position = RoundingHelper.acdx(position, step);
				}
				// Applies the same one-step extension to the upper bound, with the ratio measured
				// from minimum.
				if (!(RoundingHelper.acec(upper, dataMaximum) > step) && upper != 0.0 && (dataMaximum - minimum) / (upper - minimum) > 0.9523809523809523)
				{
					upper = RoundingHelper.acdx(upper + step, digits);
				}
			}
			else
			{
				upper = series.__nb17ef6d19c7a5b1ee83b907c();
			}
		}
		else
		{
			double position = 0.0;
			if (series.__n670671cd97404156226e5079())
			{
				while (position >= minimum || minimum - position < step)
				{
					position = RoundingHelper.acdx(position, digits);
					lower = position;
					position = RoundingHelper.acec(position, step);
				}
				if (!(RoundingHelper.acec(dataMinimum, lower) > step) && lower != 0.0 && (dataMinimum - maximum) / (lower - maximum) > 0.9523809523809523)
				{
					lower = RoundingHelper.acdx(lower - step, digits);
				}
			}
			else
			{
				lower = series.__nf5ca38f748a1d6eaf726b8a4();
			}
			position = 0.0;
			if (series.__n59e19706d51d39f66711c265())
			{
				while (position <= maximum || position < maximum + step)
				{
					position = RoundingHelper.acdx(position, digits);
					upper = position;
					position = RoundingHelper.acdx(position, step);
				}
				if (!(RoundingHelper.acec(upper, dataMaximum) > step) && upper != 0.0 && (dataMaximum - minimum) / (upper - minimum) > 0.9523809523809523)
				{
					upper = RoundingHelper.acdx(upper + step, digits);
				}
			}
			else
			{
				upper = series.__nb17ef6d19c7a5b1ee83b907c();
			}
		}
		// Saved so the shrink below can be undone.
		double originalStep = step;
		double intervals = (upper - lower) / step;
		int maxIntervals = IsWhitespaceToken(series.aovx().__n39fa9ec190eee7b6f4dff110()) ? 10 : 11;
		// With lower 0, upper 120 and step 10 there are 12 intervals, which exceed 11, so step
		// grows to 20 and the method returns.
		if (intervals > maxIntervals || (series.aovx().aijz == lower && intervals == maxIntervals))
		{
			NormalizeMantissa(ref step);
			return;
		}
		NormalizeMantissaHalf(ref step);
		// With lower 0, upper 60 and step 10, step shrinks to 5. Since 60 exceeds 50 (ten steps of
		// 5), step returns to 10.
		if (upper - lower > 10.0 * step)
		{
			step = originalStep;
		}
	}
}
