/*
 * Computes the tick values for a chart axis and fits their labels into the space available.
 * DrawSeriesLine adjusts the range, then calls ComputeBounds for the bounds, step and mode, and
 * BuildTickValues to fill the caller's values list. It then measures the labels with
 * MeasureLabelExtent and rebuilds the ticks with a larger step while the labels overflow. Finally
 * it writes the first and last ticks back to the axis. ContainsDigitPlaceholder scans format
 * tokens and FlattenNodes converts a node list to integers.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ArrangeLayoutHelper
{
	/// <summary>
	/// Each element is cast to CellValue2, so any other element type throws InvalidCastException;
	/// the result keeps the count and order of nodes, and flag is passed through to ConvertToInt.
	/// </summary>
	internal static ArrayList FlattenNodes(IList nodes, bool flag)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < nodes.Count; i++)
		{
			int value = ConvertToInt(((CellValue2)nodes[i]).__n5feceb66ffc86f38d952786c(), flag);
			arrayList.Add(value);
		}
		return arrayList;
	}

	internal static void DrawSeriesLine(RenderContext context, AxisRange axis, double maxValue, double minValue, ArrayList values, TokenKind kind, Rectangle bounds, bool vertical, ChartData chart)
	{
		double originalMax = maxValue;
		double originalMin = minValue;
		axis.oyr();
		// An all-zero range gets 10 as its maximum, and the two axis setters receive 10.0 and 1.0;
		// originalMax is also set to 10 so BuildTickValues sees the substituted value.
		if (maxValue == minValue && maxValue == 0.0)
		{
			axis.__n4e07408562bedb8b60ce05c1(10.0);
			maxValue = 10.0;
			originalMax = 10.0;
			axis.__nef2d127de37b942baad06145(1.0);
		}
		// These flags are read before ComputeBounds runs and are passed unchanged to every
		// BuildTickValues call.
		bool isAutoMax = axis.__n59e19706d51d39f66711c265();
		bool isAutoMin = axis.__n670671cd97404156226e5079();
		double preciseScale = 0.0;
		int operatorStep = 1;
		bool isPercent = chart.mvg();
		if (isPercent)
		{
			if (maxValue == 100.0 && axis.__n59e19706d51d39f66711c265())
			{
				axis.__n4e07408562bedb8b60ce05c1(100.0);
			}
			if (minValue >= 1.0 && axis.__n670671cd97404156226e5079())
			{
				axis.__nef2d127de37b942baad06145(1.0);
			}
		}
		double upperBound = 0.0;
		double lowerBound = 0.0;
		// ComputeBounds fills the bounds, the step (preciseScale) and the mode (operatorStep), and
		// may overwrite minValue and maxValue with values read from the axis.
		ComputeBounds(ref upperBound, ref lowerBound, ref minValue, ref maxValue, ref preciseScale, ref operatorStep, axis, vertical);
		BuildTickValues(axis, operatorStep, preciseScale, lowerBound, upperBound, values, originalMax, originalMin, isAutoMax, isAutoMin, isPercent);
		int labelExtent = MeasureLabelExtent(context, axis, vertical, chart, bounds);
		int available;
		if (axis.oyr().ahbo())
		{
			available = (vertical ? ((int)axis.oyr().ahbn().hlh()) : ((int)axis.oyr().ahbn().hlj()));
		}
		else
		{
			available = (vertical ? bounds.Width : bounds.Height);
		}
		// Each pass adds 1 to the step and rebuilds the ticks, but only while there are more than
		// three ticks and the labels exceed a nonzero available length.
		while (axis.__n35135aaa6cc23891b40cb3f3() && values.Count > 3 && labelExtent > available && available != 0)
		{
			preciseScale += 1.0;
			BuildTickValues(axis, operatorStep, preciseScale, lowerBound, upperBound, values, originalMax, originalMin, isAutoMax, isAutoMin, isPercent);
			labelExtent = MeasureLabelExtent(context, axis, vertical, chart, bounds);
		}
		// With fewer than two ticks the axis endpoints are left as they were.
		if (values.Count < 2)
		{
			return;
		}
		// When the step is positive, each mode of BuildTickValues produces a descending list, so
		// values[0] is the highest tick and the last entry the lowest.
		axis.__n4e07408562bedb8b60ce05c1(MathHelper.ayie((double)values[0]));
		axis.__nef2d127de37b942baad06145(MathHelper.ayie((double)values[values.Count - 1]));
		if (axis.__n35135aaa6cc23891b40cb3f3())
		{
			axis.oym(MathHelper.ayie(preciseScale));
		}
		if (axis.__n624b60c58c9d8bfb6ff1886c())
		{
			axis.oyq(axis.__n8527a891e224136950ff32ca());
		}
	}

	/// <summary>
	/// Every path assigns mode, either 1 or 2. Without the __n35135aaa6cc23891b40cb3f3 flag,
	/// truncation toward zero is used: min 3.7, max 42.2 and step 5 give low 3 and high 47.
	/// </summary>
	private static void ComputeBounds(ref double upper, ref double lower, ref double minValue, ref double maxValue, ref double step, ref int mode, AxisRange axis, bool vertical)
	{
		step = 1.0;
		double low;
		double high;
		if (axis.__n35135aaa6cc23891b40cb3f3())
		{
			low = ComputeLogScale(minValue);
			high = NormalizeMagnitude(maxValue);
		}
		else
		{
			step = MathHelper.ayid(axis.__n8527a891e224136950ff32ca());
			low = (int)minValue;
			high = (int)maxValue + step;
		}
		lower = low;
		upper = high;
		bool isAutoMax = axis.__n59e19706d51d39f66711c265();
		bool isAutoMin = axis.__n670671cd97404156226e5079();
		if (isAutoMax && isAutoMin)
		{
			// When both flags are set and the range is non-negative, the lower bound drops to
			// zero: low 3 becomes 0.
			if (low >= 0.0 && high >= 0.0)
			{
				axis.__nef2d127de37b942baad06145(MathHelper.ayie(0.0));
				mode = 2;
				lower = 0.0;
				return;
			}
			axis.__nef2d127de37b942baad06145(MathHelper.ayie(low));
			mode = 2;
			lower = low;
			return;
		}
		// With only isAutoMin set, mode 1 is used and the upper bound is read from the axis,
		// replacing maxValue.
		if (isAutoMin)
		{
			mode = 1;
			upper = MathHelper.ayid(axis.__nb17ef6d19c7a5b1ee83b907c());
			maxValue = upper;
			return;
		}
		if (isAutoMax)
		{
			mode = 2;
			lower = MathHelper.ayid(axis.__nf5ca38f748a1d6eaf726b8a4());
			minValue = lower;
			return;
		}
		mode = 2;
		lower = MathHelper.ayid(axis.__nf5ca38f748a1d6eaf726b8a4());
		upper = MathHelper.ayid(axis.__nb17ef6d19c7a5b1ee83b907c());
		minValue = MathHelper.ayid(axis.__nf5ca38f748a1d6eaf726b8a4());
		maxValue = MathHelper.ayid(axis.__nb17ef6d19c7a5b1ee83b907c());
	}

	private static void BuildTickValues(AxisRange axis, int mode, double step, double lower, double upper, ArrayList values, double originalMax, double originalMin, bool isAutoMax, bool isAutoMin, bool isPercent)
	{
		// The list is cleared first, so each call replaces the ticks from the previous call.
		values.Clear();
		if (mode == 1)
		{
			double value = upper;
			while (value >= lower || MathHelper.ayif(lower, value) < step)
			{
				if (!axis.__n670671cd97404156226e5079() && value < axis.ozb())
				{
					values.Add(axis.ozb());
				}
				else
				{
					values.Add(value);
				}
				value -= step;
			}
			return;
		}
		if (mode == 2)
		{
			double value = lower;
			// The "< upper + step" test can add one tick past upper: lower 0, upper 47 and step 5
			// give 0 to 50, eleven values, which are then reversed.
			while (value <= upper || value < upper + step)
			{
				if (!axis.__n59e19706d51d39f66711c265() && value > axis.oza())
				{
					values.Add(axis.oza());
				}
				else
				{
					values.Add(value);
				}
				value += step;
			}
			values.Reverse();
			return;
		}
		// This mode builds the ticks from zero upward, reverses them, and then appends the
		// negatives from -step downward, giving one descending list across zero.
		double current = 0.0;
		while (current <= upper || MathHelper.ayif(current, upper) < step)
		{
			if (!axis.__n59e19706d51d39f66711c265() && current > axis.oza())
			{
				values.Add(axis.oza());
			}
			else
			{
				values.Add(current);
			}
			current += step;
		}
		values.Reverse();
		current = 0.0 - step;
		while (current >= lower || MathHelper.ayif(lower, current) < step)
		{
			if (!axis.__n670671cd97404156226e5079() && current < axis.ozb())
			{
				values.Add(axis.ozb());
			}
			else
			{
				values.Add(current);
			}
			current -= step;
		}
	}

	/// <summary>
	/// Rounds the magnitude up and restores the sign: 2.1 gives 3, -2.1 gives -3 and 0 gives 0.
	/// </summary>
	private static int RoundUpAwayFromZero(double value)
	{
		if (value >= 0.0)
		{
			return (int)Math.Ceiling(value);
		}
		return -(int)Math.Ceiling(0.0 - value);
	}

	private static int MeasureLabelExtent(RenderContext context, AxisRange axis, bool vertical, ChartData chart, Rectangle bounds)
	{
		int formatKey = 19;
		if (axis.__n6f4b6612125fb3a0daecd279() == AlignmentMode5.None)
		{
			return 0;
		}
		DataRange2 range = axis.oyx();
		DataPoint2 point = chart.muo().owb(0);
		string format = point != null ? point.__n4523540f1504cd17100c4835() : "";
		bool linked = point != null && point.__n4ec9599fc203d176a301536c();
		bool useFormat = false;
		if (range.__n4e07408562bedb8b60ce05c1() && point != null)
		{
			useFormat = true;
		}
		int extent = 0;
		// Labels are measured from axis.oxx and not from the values list. Each label adds its
		// width (vertical) or height, and edge labels count half. The result is reduced by 1 per
		// edge label and 2 per inner one: three 20-wide labels give 9 + 18 + 9 = 36.
		for (int i = 0; i < axis.oxx.Count; i++)
		{
			double value = MathHelper.ayie((double)axis.oxx[i]);
			// When chart.mvg() is true, each value is divided by 100 and the format is replaced.
			if (chart.mvg())
			{
				value /= 100.0;
				format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", formatKey);
			}
			string text;
			if (useFormat)
			{
				text = FormatService.bbhn(axis.oyr().__n3d914f9348c9cc0ff8a79716(), (object)value, format, linked);
			}
			else
			{
				text = Arithmetic.ayix(axis, (object)value);
			}
			Size size = TextMeasurer.MeasureRotatedSizedLayout(axis.oyr().__n5feceb66ffc86f38d952786c(), text, range.__nef2d127de37b942baad06145(), range.__n5feceb66ffc86f38d952786c(), new Size(bounds.Width, bounds.Height), TextAlignment.Center, TextAlignment.Center);
			bool isEdge = i == 0 || i == axis.oxx.Count - 1;
			if (vertical)
			{
				extent += isEdge ? (size.Width / 2) : size.Width;
			}
			else
			{
				extent += isEdge ? (size.Height / 2) : size.Height;
			}
			if (isEdge)
			{
				extent--;
			}
			else
			{
				extent -= 2;
			}
		}
		return (int)((double)extent + 0.5);
	}

	/// <summary>
	/// MathHelper.ayib is applied to the magnitude. Non-negative inputs get 1 added when the result
	/// differs from the input, while negative inputs are returned negated without that adjustment.
	/// </summary>
	private static double NormalizeMagnitude(double value)
	{
		bool flag = true;
		if (value < 0.0)
		{
			flag = false;
		}
		value = Math.Abs(value);
		if (!flag)
		{
			return 0.0 - MathHelper.ayib(value);
		}
		double num = MathHelper.ayib(value);
		if (num != value)
		{
			num += 1.0;
		}
		return num;
	}

	/// <summary>
	/// This mirrors NormalizeMagnitude, but here only negative inputs receive the +1 adjustment
	/// before negation.
	/// </summary>
	private static double ComputeLogScale(double value)
	{
		bool flag = true;
		if (value < 0.0)
		{
			flag = false;
		}
		value = Math.Abs(value);
		if (flag)
		{
			return MathHelper.ayib(value);
		}
		double num = MathHelper.ayib(value);
		if (num != value)
		{
			num += 1.0;
		}
		return 0.0 - num;
	}

	private static bool ContainsDigitPlaceholder(LayoutContext context)
	{
		// Any Hour, Second or Minute token makes the result false, whatever other tokens exist. An
		// empty token list also gives false.
		for (int i = 0; i < context.__n4523540f1504cd17100c4835().Count; i++)
		{
			FormatToken token = context.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(i);
			if (token.__n8527a891e224136950ff32ca() == TokenKind.Hour || token.__n8527a891e224136950ff32ca() == TokenKind.Second || token.__n8527a891e224136950ff32ca() == TokenKind.Minute)
			{
				return false;
			}
		}
		for (int i = 0; i < context.__n4523540f1504cd17100c4835().Count; i++)
		{
			FormatToken token = context.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(i);
			if (token.__n4a44dc15364204a80fe80e90())
			{
				return true;
			}
		}
		return false;
	}
}
