/*
 * Generates the tick values for a value axis, estimates how much room the axis labels need, and
 * rounds a range value up to a step and bound with few significant digits. BuildAxisTicks fills a
 * caller-supplied ArrayList, stepping by the major unit from the range limits and then optionally
 * adding or dropping end ticks so the data sits inside the range. Lists from every mode are stored
 * from the top value down. NormalizeRange handles sign and values up to one, then delegates digit
 * rounding to SplitMantissaExponent, which works on the value's current-culture string form.
 */
#pragma warning disable 109
using System;
using System.Drawing;
internal partial class LayoutEngine2
{
	/// <summary>
	/// Mode 1 steps down from maximum, mode 2 steps up from minimum, and any other mode steps
	/// outward from zero in both directions. The trim flags control whether an end tick may be
	/// added or removed according to how far the data extremes are from the last generated tick.
	/// </summary>
	private static void BuildAxisTicks(ValueAxis axis, int mode, double majorUnit, double minimum, double maximum, System.Collections.ArrayList ticks, double dataMaximum, double dataMinimum, bool trimTop, bool trimBottom, bool alwaysTrim)
	{
		ChartModel chart = axis.opx();
		bool adjustAtZero = IsCarriageOrTab(chart.__n6b51d431df5d7f141cbececc()) && axis.zalnenor();
		bool flag = IsDelimiterToken(axis.opx());
		System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		// The list is cleared first, so any list the caller passes in is overwritten rather than
		// appended to.
		ticks.Clear();
		if (mode == 1)
		{
			double value = maximum;
			// Each generated value is re-rounded to this digit count before it is stored, so error
			// from repeated subtraction does not build up across steps.
			int digits = MathUtil.awzx(majorUnit);
			while (value >= minimum || MathUtil.awzx(minimum, value) < majorUnit || (minimum == majorUnit && value > 0.0) || minimum == value)
			{
				value = MathUtil.awzr(value, digits);
				// Unless that axis flag is set, a value below the axis bound is replaced by the
				// bound itself.
				if (axis.__n670671cd97404156226e5079() || !(value < axis.__nf5ca38f748a1d6eaf726b8a4()))
				{
					ticks.Add(value);
				}
				else
				{
					ticks.Add(axis.__nf5ca38f748a1d6eaf726b8a4());
				}
				value -= majorUnit;
			}
			if (trimBottom)
			{
				double last = 2.147483647E+09;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (MathUtil.awzx(dataMinimum, last) > majorUnit && (last != 0.0 || adjustAtZero))
				{
					last += majorUnit;
					// The end tick is removed when the data spans at most the threshold fraction
					// of the distance from maximum to the tick one unit further in.
					if ((dataMinimum - maximum) / (last - maximum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMinimum - maximum) / (last - maximum) > 0.9523809523809523 && (last != 0.0 || adjustAtZero))
				{
					ticks.Add(MathUtil.awzr(last - majorUnit, digits));
				}
			}
		}
		else if (mode == 2)
		{
			double value = minimum;
			int digits = MathUtil.awzx(majorUnit);
			while (value <= maximum || value < maximum + majorUnit || (value == majorUnit && maximum > 0.0) || value == maximum)
			{
				value = MathUtil.awzr(value, digits);
				if (axis.__n59e19706d51d39f66711c265() || !(value > axis.__nb17ef6d19c7a5b1ee83b907c()))
				{
					ticks.Add(value);
				}
				else
				{
					ticks.Add(axis.__nb17ef6d19c7a5b1ee83b907c());
				}
				value += majorUnit;
			}
			if (trimTop)
			{
				double last = -2.147483648E+09;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (MathUtil.awzx(last, dataMaximum) > majorUnit && (last != 0.0 || adjustAtZero))
				{
					last -= majorUnit;
					if ((dataMaximum - minimum) / (last - minimum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMaximum - minimum) / (last - minimum) > 0.9523809523809523 && (last != 0.0 || adjustAtZero))
				{
					ticks.Add(MathUtil.awzr(last + majorUnit, digits));
				}
			}
			// Ticks were built upward, so reversing puts the top value first to match mode 1.
			ticks.Reverse();
		}
		else
		{
			double value = 0.0;
			int digits = MathUtil.awzx(majorUnit);
			while (value <= maximum || MathUtil.awzx(value, maximum) < majorUnit || (value == majorUnit && maximum > 0.0) || value == maximum)
			{
				value = MathUtil.awzr(value, digits);
				if (axis.__n59e19706d51d39f66711c265() || !(value > axis.__nb17ef6d19c7a5b1ee83b907c()))
				{
					ticks.Add(value);
				}
				else
				{
					ticks.Add(axis.__nb17ef6d19c7a5b1ee83b907c());
				}
				value += majorUnit;
			}
			if (trimTop)
			{
				double last = -2.147483648E+09;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (last - dataMaximum > majorUnit)
				{
					last -= majorUnit;
					if ((dataMaximum - dataMinimum) / (last - dataMinimum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMaximum - dataMinimum) / (last - dataMinimum) > 0.9523809523809523)
				{
					ticks.Add(MathUtil.awzr(last + majorUnit, digits));
				}
			}
			ticks.Reverse();
			// The negative side starts one unit below zero, so zero is stored only once and these
			// values follow the reversed positive ticks in descending order.
			value = 0.0 - majorUnit;
			while (value >= minimum || MathUtil.awzx(minimum, value) < majorUnit || (minimum == majorUnit && value > 0.0) || minimum == value)
			{
				value = MathUtil.awzr(value, digits);
				if (axis.__n670671cd97404156226e5079() || !(value < axis.__nf5ca38f748a1d6eaf726b8a4()))
				{
					ticks.Add(value);
				}
				else
				{
					ticks.Add(axis.__nf5ca38f748a1d6eaf726b8a4());
				}
				value -= majorUnit;
			}
			if (trimBottom)
			{
				double last = 2.147483647E+09;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (dataMinimum - last > majorUnit)
				{
					last += majorUnit;
					if ((dataMinimum - dataMaximum) / (last - dataMaximum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMinimum - dataMaximum) / (last - dataMaximum) > 0.9523809523809523)
				{
					ticks.Add(MathUtil.awzr(last - majorUnit, digits));
				}
			}
		}
		// With fewer than two ticks, the final trimming is skipped.
		if (ticks.Count < 2)
		{
			return;
		}
		// The top tick is dropped only if it lies at least a full unit above the data, is nonzero,
		// and at least three ticks exist, so two always remain.
		if ((alwaysTrim || flag) && (double)ticks[0] >= dataMaximum + majorUnit && (double)ticks[0] != 0.0 && trimTop && ticks.Count >= 3)
		{
			ticks.RemoveAt(0);
		}
		if ((alwaysTrim || flag) && (double)ticks[ticks.Count - 1] <= MathUtil.awzx(dataMinimum, majorUnit) && (double)ticks[ticks.Count - 1] != 0.0 && trimBottom && ticks.Count >= 3)
		{
			ticks.RemoveAt(ticks.Count - 1);
		}
	}
	/// <summary>
	/// Returns 0 when the axis item kind is None. Otherwise the longest formatted label is
	/// multiplied by the number of gaps between axis values.
	/// </summary>
	internal static int EstimateAxisLength(RenderContext context, ValueAxis axis, bool horizontal, DataSeries series, Rectangle bounds)
	{
		if (axis.__n6f4b6612125fb3a0daecd279() == ItemKind.None)
		{
			return 0;
		}
		ElementKind2 kind = series.mnn();
		CellStyle5 style = axis.__ne7f6c011776e8db7cd330b54();
		DataPoint3 point = series.mnb().ong(0);
		string styleName = point != null ? point.__n4523540f1504cd17100c4835() : "";
		bool linked = point != null && point.__n4ec9599fc203d176a301536c();
		bool flag = false;
		if (style.__n4e07408562bedb8b60ce05c1() && point != null)
		{
			flag = true;
		}
		string text = "";
		int num = 0;
		while (num < axis.opc.Count)
		{
			double value = Convert.ToDouble(axis.opc[num]);
			if (IsDelimiter(kind))
			{
				// For this series kind, values are divided by 100 and a fixed format name replaces
				// the point's format.
				value /= 100.0;
				styleName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("煀時", 6);
			}
			// Each value is scaled by a power of ten taken from an axis setting before it is
			// formatted.
			value *= Math.Pow(10.0, (int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
			string text2;
			if (flag)
			{
				text2 = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), value, styleName, linked);
			}
			else
			{
				text2 = DashPainter.FormatCellValue(axis, value);
			}
			// The widest label is chosen by character count, not by measured size.
			if (text2.Length > text.Length)
			{
				text = text2;
			}
			num++;
		}
		Size empty = new Size(bounds.Width, bounds.Height);
		Size size = TextMeasurer.mkb(axis.opx().__n5feceb66ffc86f38d952786c(), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), empty, TextAlignment.Center, TextAlignment.Center);
		float num2 = 0f;
		if (horizontal)
		{
			// Example: a measured label 30 wide with 5 axis values gives 30 * 4 = 120.
			num2 = size.Width * (axis.opc.Count - 1);
		}
		else
		{
			num2 = size.Height * (axis.opc.Count - 1);
		}
		return (int)(num2 + 0.5);
	}
	/// <summary>
	/// The sign is removed before rounding and restored on both outputs afterwards. Zero returns 0
	/// for both.
	/// </summary>
	private static void NormalizeRange(double value, out double unit, out double rounded)
	{
		bool positive = true;
		if (value < 0.0)
		{
			positive = false;
		}
		value = System.Math.Abs(value);
		unit = 0.0;
		rounded = 0.0;
		if (value > 1.0)
		{
			SplitMantissaExponent(value, out unit, out rounded);
		}
		else
		{
			if (value == 0.0)
			{
				return;
			}
			int num = MathUtil.awzx(value);
			// Values up to one are scaled up, rounded, and then divided back by the same power of
			// ten.
			double scaled = value * System.Math.Pow(10.0, num);
			SplitMantissaExponent(scaled, out unit, out rounded);
			unit = unit / System.Math.Pow(10.0, num);
			rounded = rounded / System.Math.Pow(10.0, num);
		}
		if (!positive)
		{
			unit = -unit;
			rounded = -rounded;
		}
	}
	/// <summary>
	/// Returns a step in unit and a rounded-up bound in rounded, both taken from the value's first
	/// two significant digits.
	/// </summary>
	private static void SplitMantissaExponent(double value, out double unit, out double rounded)
	{
		char c = System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		value = System.Math.Abs(value);
		unit = 1.0;
		rounded = 1.0;
		string text = value.ToString();
		string text2 = "";
		// Exponent-form text is split on 'E', and the suffix is kept to reattach later.
		if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("݁", 7)) > 0)
		{
			string[] array = text.Split(new char[]
			{
				'E'
			});
			text = array[0];
			text2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("݁", 7) + array[1];
		}
		int num = int.Parse(text[0].ToString());
		int num2 = 0;
		if (text.Length > 1)
		{
			if (text[1] == c)
			{
				num2 = int.Parse(text[2].ToString());
			}
			else
			{
				num2 = int.Parse(text[1].ToString());
			}
		}
		// Leading 1 rounds the second digit up to the next even number with step 2 (13 → 14). Five
		// or more rounds up to the next ten with step 10 (73 → 80). Otherwise it rounds up to the
		// next five with step 5 (23 → 30, 20 → 25).
		if (num == 1)
		{
			int num3 = num2 / 2;
			num3++;
			num2 = num3 * 2;
			unit = 2.0;
		}
		else if (num >= 5)
		{
			num++;
			unit = 10.0;
			num2 = 0;
		}
		else
		{
			if (num2 % 5 > 0)
			{
				num++;
				num2 = 0;
			}
			else
			{
				num2 = 5;
			}
			unit = 5.0;
		}
		int length = text.Length;
		int separatorIndex = text.IndexOf(c, 0);
		if (separatorIndex > 0)
		{
			length = separatorIndex;
		}
		// The integer-part digit count sets the scale. For 230 the length is 3, giving unit 5 * 10
		// = 50 and rounded 30 * 10 = 300. For 7.5, 10^-1 gives unit 1 and rounded 8.
		unit = unit * System.Math.Pow(10.0, length - 2);
		rounded = (num * 10 + num2) * System.Math.Pow(10.0, length - 2);
		if (text2 != "")
		{
			// The exponent suffix is appended to the string form and parsed back.
			unit = System.Convert.ToDouble(unit.ToString() + text2);
			rounded = System.Convert.ToDouble(rounded.ToString() + text2);
		}
	}
}
