/*
 * Works out the tick values of a chart axis scale and coarsens them until their labels fit.
 * RenderCellContent has ComputeCellAnchor settle the range bounds, step and walk mode, has
 * CollectTickValues rebuild the caller's list from them, then compares MeasureStackOffset's label
 * extent with the space available and raises the step by one while the labels overflow. The
 * largest and smallest ticks and the final step are then written back to the scale. Smaller
 * helpers turn label items into date serials, round values outward and inspect a format's tokens.
 */
using System;
using System.Collections;
using System.Drawing;

#nullable disable

internal partial class LayoutCalculator
{
	/// <summary>
	/// Converts each item, which must be a LabelItem, to a boxed int date serial using the 1904
	/// flag, keeping input order.
	/// </summary>
	internal static ArrayList CollectDescendants(IList items, bool isDate1904)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < items.Count; i++)
		{
			int serial = ToDateSerial(((LabelItem)items[i]).__n5feceb66ffc86f38d952786c(), isDate1904);
			arrayList.Add(serial);
		}
		return arrayList;
	}

	internal static void RenderCellContent(RenderContext3 context, AxisScale scale, double maxValue, double minValue, ArrayList values, TokenKind3 tokenKind, Rectangle bounds, bool isVertical, ChartSeries2 series)
	{
		double originalMax = maxValue;
		double originalMin = minValue;
		scale.oen();
		// An all-zero range gets a fixed range so a tick walk has something to span, e.g. 10 down
		// to 1.
		if (maxValue == minValue && maxValue == 0.0)
		{
			scale.__n4e07408562bedb8b60ce05c1(10.0);
			maxValue = 10.0;
			originalMax = 10.0;
			scale.__nef2d127de37b942baad06145(1.0);
		}
		bool isMaxAuto = scale.__n59e19706d51d39f66711c265();
		bool isMinAuto = scale.__n670671cd97404156226e5079();
		double step = 0.0;
		int mode = 1;
		// When series.mco() is set, a range ending exactly at 100 is pinned to 100 and one
		// starting at or above 1 is pinned to 1, if the matching flags are set.
		bool highColor = series.mco();
		if (highColor)
		{
			if (maxValue == 100.0 && scale.__n59e19706d51d39f66711c265())
			{
				scale.__n4e07408562bedb8b60ce05c1(100.0);
			}
			if (minValue >= 1.0 && scale.__n670671cd97404156226e5079())
			{
				scale.__nef2d127de37b942baad06145(1.0);
			}
		}
		double upper = 0.0;
		double lower = 0.0;
		ComputeCellAnchor(ref upper, ref lower, ref minValue, ref maxValue, ref step, ref mode, scale, isVertical);
		CollectTickValues(scale, mode, step, lower, upper, values, originalMax, originalMin, isMaxAuto, isMinAuto, highColor);
		// Label size is in pixels along the axis and is compared to the layout rectangle's extent
		// when one is set, else to bounds.
		int required = MeasureStackOffset(context, scale, isVertical, series, bounds);
		int available = 0;
		if (scale.oen().afno())
		{
			if (isVertical)
			{
				available = (int)scale.oen().afnn().hcg();
			}
			else
			{
				available = (int)scale.oen().afnn().hci();
			}
		}
		else if (isVertical)
		{
			available = bounds.Width;
		}
		else
		{
			available = bounds.Height;
		}
		// Each pass widens the step by one and rebuilds the ticks, stopping at three ticks or
		// fewer, when labels fit, or when no space is known.
		while (scale.__n35135aaa6cc23891b40cb3f3() && values.Count > 3 && required > available && available != 0)
		{
			step++;
			CollectTickValues(scale, mode, step, lower, upper, values, originalMax, originalMin, isMaxAuto, isMinAuto, highColor);
			required = MeasureStackOffset(context, scale, isVertical, series, bounds);
		}
		if (values.Count < 2)
		{
			return;
		}
		// The lists are descending, so index 0 is the largest tick and the last is the smallest.
		scale.__n4e07408562bedb8b60ce05c1(MathUtil2.awkn((double)values[0]));
		scale.__nef2d127de37b942baad06145(MathUtil2.awkn((double)values[values.Count - 1]));
		if (scale.__n35135aaa6cc23891b40cb3f3())
		{
			scale.oei(MathUtil2.awkn(step));
		}
		if (scale.__n624b60c58c9d8bfb6ff1886c())
		{
			scale.oem(scale.__n8527a891e224136950ff32ca());
		}
	}

	/// <summary>
	/// Sets step, bounds and mode from the scale's two flags; mode is always left at 1 or 2, and
	/// minValue or maxValue are overwritten from the scale when a flag is cleared.
	/// </summary>
	private static void ComputeCellAnchor(ref double upper, ref double lower, ref double minValue, ref double maxValue, ref double step, ref int mode, AxisScale scale, bool isVertical)
	{
		step = 1.0;
		double low;
		double high;
		if (scale.__n35135aaa6cc23891b40cb3f3())
		{
			// The two helpers push low and high apart: each adds one on its own side when
			// MathUtil2.awkk changes the value.
			low = ComputeNegatedSteps(minValue);
			high = ComputeSignedSteps(maxValue);
		}
		else
		{
			step = MathUtil2.awkm(scale.__n8527a891e224136950ff32ca());
			low = (int)minValue;
			high = (int)maxValue + step;
		}
		lower = low;
		upper = high;
		if (scale.__n59e19706d51d39f66711c265() && scale.__n670671cd97404156226e5079())
		{
			// With both flags set and a nonnegative range the walk starts at zero, so 3..7 becomes
			// ticks from 0.
			if (low >= 0.0 && high >= 0.0)
			{
				scale.__nef2d127de37b942baad06145(MathUtil2.awkn(0.0));
				mode = 2;
				lower = 0.0;
				return;
			}
			scale.__nef2d127de37b942baad06145(MathUtil2.awkn(low));
			mode = 2;
			lower = low;
			return;
		}
		if (!scale.__n59e19706d51d39f66711c265() && scale.__n670671cd97404156226e5079())
		{
			mode = 1;
			upper = MathUtil2.awkm(scale.__nb17ef6d19c7a5b1ee83b907c());
			maxValue = upper;
			return;
		}
		if (scale.__n59e19706d51d39f66711c265() && !scale.__n670671cd97404156226e5079())
		{
			mode = 2;
			lower = MathUtil2.awkm(scale.__nf5ca38f748a1d6eaf726b8a4());
			minValue = lower;
			return;
		}
		mode = 2;
		lower = MathUtil2.awkm(scale.__nf5ca38f748a1d6eaf726b8a4());
		upper = MathUtil2.awkm(scale.__nb17ef6d19c7a5b1ee83b907c());
		minValue = MathUtil2.awkm(scale.__nf5ca38f748a1d6eaf726b8a4());
		maxValue = MathUtil2.awkm(scale.__nb17ef6d19c7a5b1ee83b907c());
	}

	/// <summary>
	/// Fills values in descending order; ticks past oex() or oew() are clamped to that value when
	/// the matching flag is cleared.
	/// </summary>
	private static void CollectTickValues(AxisScale scale, int mode, double step, double lower, double upper, ArrayList values, double maxValue, double minValue, bool isMaxAuto, bool isMinAuto, bool highColor)
	{
		values.Clear();
		double value;
		if (mode == 1)
		{
			value = upper;
			while (value >= lower || MathUtil2.awko(lower, value) < step)
			{
				if (!scale.__n670671cd97404156226e5079() && value < scale.oex())
				{
					values.Add(scale.oex());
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
			value = lower;
			// The second condition adds one tick past upper when upper is off the grid: lower 0,
			// upper 7, step 3 gives 0,3,6,9, reversed to 9,6,3,0.
			while (value <= upper || value < upper + step)
			{
				if (!scale.__n59e19706d51d39f66711c265() && value > scale.oew())
				{
					values.Add(scale.oew());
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
		// Other modes walk up from zero, reverse, then append values below zero, so zero sits
		// between the positive and negative ticks.
		value = 0.0;
		while (value <= upper || MathUtil2.awko(value, upper) < step)
		{
			if (!scale.__n59e19706d51d39f66711c265() && value > scale.oew())
			{
				values.Add(scale.oew());
			}
			else
			{
				values.Add(value);
			}
			value += step;
		}
		values.Reverse();
		value = 0.0 - step;
		while (value >= lower || MathUtil2.awko(lower, value) < step)
		{
			if (!scale.__n670671cd97404156226e5079() && value < scale.oex())
			{
				values.Add(scale.oex());
			}
			else
			{
				values.Add(value);
			}
			value -= step;
		}
	}

	/// <summary>
	/// Rounds away from zero: 2.1 gives 3, -2.1 gives -3.
	/// </summary>
	private static int CeilingMagnitude(double value)
	{
		if (value >= 0.0)
		{
			return (int)Math.Ceiling(value);
		}
		return -(int)Math.Ceiling(0.0 - value);
	}

	/// <summary>
	/// Sums label extents along the axis, with end labels counted at half size. With three labels
	/// 20 wide on a vertical axis: (10-1)+(20-2)+(10-1)=36.
	/// </summary>
	private static int MeasureStackOffset(RenderContext3 context, AxisScale scale, bool isVertical, ChartSeries2 series, Rectangle bounds)
	{
		if (scale.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None)
		{
			return 0;
		}
		TextStyle textStyle = scale.oet();
		DataPoint dataPoint = series.mbw().obx(0);
		string formatCode = dataPoint != null ? dataPoint.__n4523540f1504cd17100c4835() : "";
		bool sourceLinked = dataPoint != null && dataPoint.__n4ec9599fc203d176a301536c();
		bool useFormat = false;
		// The first data point's format code is used only if the text style asks for it and a
		// point exists; otherwise LabelLayout formats the value.
		if (textStyle.__n4e07408562bedb8b60ce05c1() && dataPoint != null)
		{
			useFormat = true;
		}
		int total = 0;
		for (int i = 0; i < scale.odt.Count; i++)
		{
			double value = MathUtil2.awkn((double)scale.odt[i]);
			if (series.mco())
			{
				// Values are divided by 100 and the format code is dropped for this and all later
				// labels.
				value /= 100.0;
				formatCode = "";
			}
			string text;
			if (useFormat)
			{
				text = TextFormatter.ApplyFormat(scale.oen().__n3d914f9348c9cc0ff8a79716(), value, formatCode, sourceLinked);
			}
			else
			{
				text = LabelLayout.FormatCellValue(scale, value);
			}
			Size maxSize = new Size(bounds.Width, bounds.Height);
			Size size = TextMeasurer.lyw(scale.oen().__n5feceb66ffc86f38d952786c(), text, textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), maxSize, TextAlignment.Center, TextAlignment.Center);
			bool isEdge = i == 0 || i == scale.odt.Count - 1;
			if (isVertical)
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

	private static double ComputeSignedSteps(double value)
	{
		bool isPositive = true;
		if (value < 0.0)
		{
			isPositive = false;
		}
		value = Math.Abs(value);
		if (isPositive)
		{
			double result = MathUtil2.awkk(value);
			if (result != value)
			{
				result++;
			}
			return result;
		}
		return -MathUtil2.awkk(value);
	}

	private static double ComputeNegatedSteps(double value)
	{
		bool isPositive = true;
		if (value < 0.0)
		{
			isPositive = false;
		}
		value = Math.Abs(value);
		if (isPositive)
		{
			return MathUtil2.awkk(value);
		}
		double result = MathUtil2.awkk(value);
		if (result != value)
		{
			result++;
		}
		return -result;
	}

	/// <summary>
	/// Returns false if any token is a Date, Elapsed or Time kind, even one after a matching token;
	/// otherwise true when any token passes __n4a44dc15364204a80fe80e90, and false for no tokens.
	/// </summary>
	private static bool HasDigitOrSeparator(ChartData2 data)
	{
		int i;
		for (i = 0; i < data.__n4523540f1504cd17100c4835().Count; i++)
		{
			Token token = data.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(i);
			if (token.__n8527a891e224136950ff32ca() == TokenKind3.Date)
			{
				return false;
			}
			if (token.__n8527a891e224136950ff32ca() == TokenKind3.Elapsed)
			{
				return false;
			}
			if (token.__n8527a891e224136950ff32ca() == TokenKind3.Time)
			{
				return false;
			}
		}
		for (i = 0; i < data.__n4523540f1504cd17100c4835().Count; i++)
		{
			Token token = data.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(i);
			if (token.__n4a44dc15364204a80fe80e90())
			{
				return true;
			}
		}
		return false;
	}
}
