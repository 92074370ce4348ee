/*
 * Works out the tick values of a chart axis and narrows them until their labels fit.
 * LayoutSegments drives the work: it first adjusts the scale for an all-zero range and for a
 * series where agws() is true. ResolveBounds then picks the start, end, step and direction, and
 * CollectTickValues fills the shared values list from those. MeasureLabelOffset sums the label
 * extents, and LayoutSegments raises the step until they fit the available length. Finally it
 * writes the highest and lowest ticks back onto the scale. The remaining helpers round bounds and
 * inspect format tokens.
 */
using System;

internal partial struct AxisLayout
{
	/// <summary>
	/// Builds a list of ints, one per record and in record order, by passing each record's
	/// __n5feceb66ffc86f38d952786c() result and flag to ConvertToInt; an element that is not a
	/// CellRecord3 makes the cast throw InvalidCastException.
	/// </summary>
	internal static System.Collections.ArrayList CollectChildLists(System.Collections.ArrayList records, bool flag)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int i = 0; i < records.Count; i++)
		{
			int item = AxisLayout.ConvertToInt(((CellRecord3)records[i]).__n5feceb66ffc86f38d952786c(), flag);
			arrayList.Add(item);
		}
		return arrayList;
	}

	internal static void LayoutSegments(RenderContext context, AxisScale scale, double maxValue, double minValue, System.Collections.ArrayList values, TokenKind kind, System.Drawing.Rectangle bounds, bool isHorizontal, DataSeries series)
	{
		double originalMaximum = maxValue;
		double originalMinimum = minValue;
		scale.arts();
		// A range of exactly zero to zero would give no ticks, so the top is forced to 10 and the
		// bottom to 1 before the bounds are resolved.
		if (maxValue == minValue && maxValue == 0.0)
		{
			scale.artt(10.0);
			maxValue = 10.0;
			originalMaximum = 10.0;
			scale.__nef2d127de37b942baad06145(1.0);
		}
		bool autoMaximum = scale.__n59e19706d51d39f66711c265();
		bool autoMinimum = scale.__n670671cd97404156226e5079();
		double step = 0.0;
		int mode = 1;
		bool isPercent = series.agws();
		if (isPercent)
		{
			if (maxValue == 100.0 && scale.__n59e19706d51d39f66711c265())
			{
				scale.artt(100.0);
			}
			if (minValue >= 1.0 && scale.__n670671cd97404156226e5079())
			{
				scale.__nef2d127de37b942baad06145(1.0);
			}
		}
		double maximum = 0.0;
		double minimum = 0.0;
		AxisLayout.ResolveBounds(ref maximum, ref minimum, ref minValue, ref maxValue, ref step, ref mode, scale, isHorizontal);
		AxisLayout.CollectTickValues(scale, mode, step, minimum, maximum, values, originalMaximum, originalMinimum, autoMaximum, autoMinimum, isPercent);
		int required = AxisLayout.MeasureLabelOffset(context, scale, isHorizontal, series, bounds);
		int available;
		// The length the labels must fit comes from aldw() when arts().alea() is true (agtn for
		// horizontal, agtp for vertical), otherwise from the bounds width or height.
		if (scale.arts().alea())
		{
			if (isHorizontal)
			{
				available = (int)scale.arts().aldw().agtn();
			}
			else
			{
				available = (int)scale.arts().aldw().agtp();
			}
		}
		else if (isHorizontal)
		{
			available = bounds.Width;
		}
		else
		{
			available = bounds.Height;
		}
		// Each pass raises the step by one and rebuilds the ticks. It stops once the labels fit,
		// once three or fewer ticks remain, or when the available length is zero, so a zero-length
		// axis never loops.
		while (scale.__n35135aaa6cc23891b40cb3f3() && values.Count > 3 && required > available && available != 0)
		{
			step++;
			AxisLayout.CollectTickValues(scale, mode, step, minimum, maximum, values, originalMaximum, originalMinimum, autoMaximum, autoMinimum, isPercent);
			required = AxisLayout.MeasureLabelOffset(context, scale, isHorizontal, series, bounds);
		}
		// The lists are built in descending order, so values[0] is the highest tick and goes to
		// artt, and the last entry is the lowest and goes to __nef2d127de37b942baad06145.
		if (values.Count >= 2)
		{
			scale.artt(scale.artm((double)values[0]));
			scale.__nef2d127de37b942baad06145(scale.artm((double)values[values.Count - 1]));
			if (scale.__n35135aaa6cc23891b40cb3f3())
			{
				scale.artn(scale.artm(step));
			}
			if (scale.__n624b60c58c9d8bfb6ff1886c())
			{
				scale.__ne7f6c011776e8db7cd330b54(scale.__n8527a891e224136950ff32ca());
			}
		}
	}

	private static void ResolveBounds(ref double maximum, ref double minimum, ref double minValue, ref double maxValue, ref double step, ref int mode, AxisScale scale, bool isHorizontal)
	{
		double lower;
		double upper;
		// When __n35135aaa6cc23891b40cb3f3() is false the step comes from the scale and the top
		// becomes the truncated maximum plus one step, so 7.6 with step 2 gives 9.
		step = 1.0;
		if (scale.__n35135aaa6cc23891b40cb3f3())
		{
			lower = AxisLayout.CeilingToStep(minValue);
			upper = AxisLayout.FloorToStep(maxValue);
		}
		else
		{
			step = scale.artr(scale.__n8527a891e224136950ff32ca());
			lower = (int)minValue;
			upper = (int)maxValue + step;
		}
		minimum = lower;
		maximum = upper;
		// The two scale flags choose the sweep: mode 1 walks down from a maximum and mode 2 walks
		// up from a minimum. Both flags true with non-negative bounds pins the minimum to zero, so
		// a lower bound of 3 still starts the axis at 0.
		if (scale.__n59e19706d51d39f66711c265() && scale.__n670671cd97404156226e5079())
		{
			if (lower >= 0.0 && upper >= 0.0)
			{
				scale.__nef2d127de37b942baad06145(scale.artm(0.0));
				mode = 2;
				minimum = 0.0;
			}
			else
			{
				scale.__nef2d127de37b942baad06145(scale.artm(lower));
				mode = 2;
				minimum = lower;
			}
			return;
		}
		if (!scale.__n59e19706d51d39f66711c265() && scale.__n670671cd97404156226e5079())
		{
			mode = 1;
			maximum = scale.artr(scale.__nb17ef6d19c7a5b1ee83b907c());
			maxValue = maximum;
			return;
		}
		if (scale.__n59e19706d51d39f66711c265() && !scale.__n670671cd97404156226e5079())
		{
			mode = 2;
			minimum = scale.artr(scale.__nf5ca38f748a1d6eaf726b8a4());
			minValue = minimum;
			return;
		}
		mode = 2;
		minimum = scale.artr(scale.__nf5ca38f748a1d6eaf726b8a4());
		maximum = scale.artr(scale.__nb17ef6d19c7a5b1ee83b907c());
		minValue = scale.artr(scale.__nf5ca38f748a1d6eaf726b8a4());
		maxValue = scale.artr(scale.__nb17ef6d19c7a5b1ee83b907c());
	}

	private static void CollectTickValues(AxisScale scale, int mode, double step, double minimum, double maximum, System.Collections.ArrayList values, double originalMaximum, double originalMinimum, bool autoMaximum, bool autoMinimum, bool isPercent)
	{
		// The list is cleared on every call, which lets LayoutSegments reuse it on each retry with
		// a larger step.
		values.Clear();
		if (mode == 1)
		{
			double value = maximum;
			// Values below arua() are replaced by arua() when __n670671cd97404156226e5079() is
			// false, so the lowest ticks can repeat that limit.
			while (value >= minimum || DrawingHelper.SubtractRounded(minimum, value) < step)
			{
				if (!scale.__n670671cd97404156226e5079() && value < scale.arua())
				{
					values.Add(scale.arua());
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
			double value = minimum;
			// The second condition lets the walk pass maximum by less than one step, so the top is
			// always covered: minimum 0, maximum 9, step 2 gives 0,2,4,6,8,10 before reversing.
			while (value <= maximum || value < maximum + step)
			{
				if (!scale.__n59e19706d51d39f66711c265() && value > scale.artz())
				{
					values.Add(scale.artz());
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
		// Any other mode builds the positive run up from zero and reverses it, then appends
		// negatives from minus one step downward, giving one descending list through zero.
		double current = 0.0;
		while (current <= maximum || DrawingHelper.SubtractRounded(current, maximum) < step)
		{
			if (!scale.__n59e19706d51d39f66711c265() && current > scale.artz())
			{
				values.Add(scale.artz());
			}
			else
			{
				values.Add(current);
			}
			current += step;
		}
		values.Reverse();
		current = 0.0 - step;
		while (current >= minimum || DrawingHelper.SubtractRounded(minimum, current) < step)
		{
			if (!scale.__n670671cd97404156226e5079() && current < scale.arua())
			{
				values.Add(scale.arua());
			}
			else
			{
				values.Add(current);
			}
			current -= step;
		}
	}

	/// <summary>
	/// Rounds away from zero using Math.Ceiling on the magnitude: 2.3 gives 3 and -2.3 gives -3.
	/// </summary>
	private static int CeilingMagnitude(double value)
	{
		int result;
		if (value < 0.0)
		{
			result = -(int)System.Math.Ceiling(-value);
		}
		else
		{
			result = (int)System.Math.Ceiling(value);
		}
		return result;
	}

	private static int MeasureLabelOffset(RenderContext context, AxisScale scale, bool isHorizontal, DataSeries series, System.Drawing.Rectangle bounds)
	{
		// With AlignmentMode5.C no label space is needed, so the overlap check in LayoutSegments
		// always passes.
		if (scale.__n6f4b6612125fb3a0daecd279() == AlignmentMode5.C)
		{
			return 0;
		}
		Worksheet3 sheet = scale.arts();
		CellRange5 range = scale.artx();
		DataPoint point = series.agwb().hik(0);
		string format = point != null ? point.__n4523540f1504cd17100c4835() : "";
		bool flag = point != null && point.__n4ec9599fc203d176a301536c();
		bool useFormat = false;
		if (range.__n4e07408562bedb8b60ce05c1() && point != null)
		{
			useFormat = true;
		}
		int total = 0;
		for (int index = 0; index < scale.arsx.Count; index++)
		{
			double value = scale.artm((double)scale.arsx[index]);
			// When agws() is true the value is divided by 100 before formatting, and the format
			// string is replaced by the one returned from RecordTableEnumerator.b.
			if (series.agws())
			{
				value /= 100.0;
				format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
			}
			string text;
			if (useFormat)
			{
				text = FormatHelper.yax(sheet.__n3d914f9348c9cc0ff8a79716(), value, format, flag);
			}
			else
			{
				text = ChartRenderer.ums(scale, value);
			}
			System.Drawing.Size area = new System.Drawing.Size(bounds.Width, bounds.Height);
			System.Drawing.Size size = TextMeasurer2.agss(scale.arts().__n5feceb66ffc86f38d952786c(), text, range.__nef2d127de37b942baad06145(), range.__n5feceb66ffc86f38d952786c(), area, TextAlignment.Center, TextAlignment.Center);
			// Edge labels count half their extent and lose 1, and inner labels lose 2. Three
			// labels 20 wide horizontally give 9 + 18 + 9 = 36.
			bool isEdge = index == 0 || index == scale.arsx.Count - 1;
			if (isHorizontal)
			{
				total += isEdge ? size.Width / 2 : size.Width;
			}
			else
			{
				total += isEdge ? size.Height / 2 : size.Height;
			}
			if (isEdge)
			{
				total--;
			}
			else
			{
				total -= 2;
			}
		}
		return (int)(total + 0.5);
	}

	private static double FloorToStep(double value)
	{
		// A positive value whose ToFloorInt result differs from it is bumped by one, so if
		// ToFloorInt(4.2) is 4 the upper bound becomes 5. A negative value returns the negated
		// ToFloorInt of its magnitude.
		if (value < 0.0)
		{
			double floor = DrawingHelper.ToFloorInt(System.Math.Abs(value));
			return -floor;
		}
		double result = DrawingHelper.ToFloorInt(value);
		if (result != value)
		{
			result += 1.0;
		}
		return result;
	}

	private static double CeilingToStep(double value)
	{
		// The mirror of FloorToStep for lower bounds: a negative value with a fractional part has
		// its magnitude bumped, so -4.2 gives -5, while a positive value returns its ToFloorInt
		// result.
		if (value < 0.0)
		{
			double magnitude = System.Math.Abs(value);
			double result = DrawingHelper.ToFloorInt(magnitude);
			if (result != magnitude)
			{
				result += 1.0;
			}
			return -result;
		}
		double floor = DrawingHelper.ToFloorInt(value);
		return floor;
	}

	private static bool ContainsNoDelimiters(Worksheet3 format)
	{
		// Any Separator, Terminator or Delimiter token returns false at once. Otherwise the second
		// pass returns true only if some token's __n4a44dc15364204a80fe80e90() holds, so an empty
		// token list gives false.
		for (int i = 0; i < format.__n4523540f1504cd17100c4835().Count; i++)
		{
			FormatToken token = format.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(i);
			if (token.__n8527a891e224136950ff32ca() == TokenKind.Separator)
			{
				return false;
			}
			if (token.__n8527a891e224136950ff32ca() == TokenKind.Terminator)
			{
				return false;
			}
			if (token.__n8527a891e224136950ff32ca() == TokenKind.Delimiter)
			{
				return false;
			}
		}
		for (int j = 0; j < format.__n4523540f1504cd17100c4835().Count; j++)
		{
			FormatToken token = format.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(j);
			if (token.__n4a44dc15364204a80fe80e90())
			{
				return true;
			}
		}
		return false;
	}
}
