/*
 * Lays out a chart series' value axis. LayoutSeries adjusts the requested range, lets
 * ComputeAxisBounds choose the start, end, step and counting direction, and fills the tick list
 * with CollectTickValues. It then widens the step one unit at a time while MeasureLabelExtent
 * reports that the labels overrun the available length. The caller's tick list is cleared and
 * refilled on every pass and always ends in descending order, so its first and last entries are
 * written back to the range as maximum and minimum. CollectChildLists and ContainsMarkerItem are
 * separate helpers over series items and chart items.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartLayoutHelper
{
	/// <summary>
	/// Casts each item to SeriesItem and converts one value from it with ConvertToInt, giving one
	/// int per item in input order; an empty list gives an empty result.
	/// </summary>
	internal static ArrayList CollectChildLists(IList items, bool option)
	{
		ArrayList result = new ArrayList();
		for (int i = 0; i < items.Count; i++)
		{
			int value = ConvertToInt(((SeriesItem)items[i]).__n5feceb66ffc86f38d952786c(), option);
			result.Add(value);
		}
		return result;
	}

	internal static void LayoutSeries(RenderContext context, ValueRange range, double maximum, double minimum, ArrayList ticks, TokenKind kind, Rectangle bounds, bool horizontal, DataSeries series)
	{
		double originalMaximum = maximum;
		double originalMinimum = minimum;
		range.ozg();
		// An all-zero series would give an axis with no span, so the range gets default bounds of
		// 10 and 1, and the local maximum is raised to match.
		if (maximum == minimum && maximum == 0.0)
		{
			range.__n4e07408562bedb8b60ce05c1(10.0);
			maximum = 10.0;
			originalMaximum = 10.0;
			range.__nef2d127de37b942baad06145(1.0);
		}
		bool maxAuto = range.__n59e19706d51d39f66711c265();
		bool minAuto = range.__n670671cd97404156226e5079();
		double step = 0.0;
		int mode = 1;
		bool percent = series.mvv();
		// For percentage series, an automatic maximum of exactly 100 is pinned at 100, and an
		// automatic minimum of 1 or more is pinned at 1.
		if (percent)
		{
			if (maximum == 100.0 && range.__n59e19706d51d39f66711c265())
			{
				range.__n4e07408562bedb8b60ce05c1(100.0);
			}
			if (minimum >= 1.0 && range.__n670671cd97404156226e5079())
			{
				range.__nef2d127de37b942baad06145(1.0);
			}
		}
		double upper = 0.0;
		double lower = 0.0;
		ComputeAxisBounds(ref upper, ref lower, ref minimum, ref maximum, ref step, ref mode, range, horizontal);
		CollectTickValues(range, mode, step, lower, upper, ticks, originalMaximum, originalMinimum, maxAuto, minAuto, percent);
		int extent = MeasureLabelExtent(context, range, horizontal, series, bounds);
		int available = 0;
		// The labels must fit into the width or height of bounds, unless range.ozg().ahce() holds;
		// then the length comes from ahcd().
		if (!range.ozg().ahce())
		{
			if (horizontal)
			{
				available = bounds.Width;
			}
			else
			{
				available = bounds.Height;
			}
		}
		else if (horizontal)
		{
			available = (int)range.ozg().ahcd().hlw();
		}
		else
		{
			available = (int)range.ozg().ahcd().hly();
		}
		// Each pass adds one to the step, which yields fewer ticks, then remeasures. It stops when
		// the labels fit, when three or fewer ticks remain, when the step is not automatic, or
		// when no length is known (available is zero).
		while (range.__n35135aaa6cc23891b40cb3f3() && ticks.Count > 3 && extent > available && available != 0)
		{
			step++;
			CollectTickValues(range, mode, step, lower, upper, ticks, originalMaximum, originalMinimum, maxAuto, minAuto, percent);
			extent = MeasureLabelExtent(context, range, horizontal, series, bounds);
		}
		// Ticks descend, so the first becomes the maximum and the last the minimum; with fewer
		// than two ticks the range keeps what ComputeAxisBounds set.
		if (ticks.Count >= 2)
		{
			range.__n4e07408562bedb8b60ce05c1(MathHelper2.ayiw((double)ticks[0]));
			range.__nef2d127de37b942baad06145(MathHelper2.ayiw((double)ticks[ticks.Count - 1]));
			if (range.__n35135aaa6cc23891b40cb3f3())
			{
				range.ozb(MathHelper2.ayiw(step));
			}
			if (range.__n624b60c58c9d8bfb6ff1886c())
			{
				range.ozf(range.__n8527a891e224136950ff32ca());
			}
		}
	}

	/// <summary>
	/// Every path sets mode: 1 means ticks count down from upper, 2 means they count up from lower.
	/// </summary>
	private static void ComputeAxisBounds(ref double upper, ref double lower, ref double minimum, ref double maximum, ref double step, ref int mode, ValueRange range, bool horizontal)
	{
		step = 1.0;
		double low;
		double high;
		// A fixed step truncates both bounds toward zero and pushes the top up by one step; an
		// automatic step rounds the bounds with the two helpers below.
		if (!range.__n35135aaa6cc23891b40cb3f3())
		{
			step = MathHelper2.ayiv(range.__n8527a891e224136950ff32ca());
			low = (int)minimum;
			high = (int)maximum + step;
		}
		else
		{
			low = AbsoluteSignedValue(minimum);
			high = CeilingAbsolute(maximum);
		}
		lower = low;
		upper = high;
		// Both bounds automatic: a non-negative range starts at zero. For example, with a fixed
		// step of 10, a minimum of 3.7 and a maximum of 47.5, low becomes 3, high becomes 57, and
		// lower is reset to 0.
		if (range.__n59e19706d51d39f66711c265() && range.__n670671cd97404156226e5079())
		{
			if (low >= 0.0 && high >= 0.0)
			{
				range.__nef2d127de37b942baad06145(MathHelper2.ayiw(0.0));
				mode = 2;
				lower = 0.0;
			}
			else
			{
				range.__nef2d127de37b942baad06145(MathHelper2.ayiw(low));
				mode = 2;
				lower = low;
			}
			return;
		}
		// Fixed maximum only: ticks count down from it so the top tick lands exactly on that
		// value.
		if (!range.__n59e19706d51d39f66711c265() && range.__n670671cd97404156226e5079())
		{
			mode = 1;
			upper = MathHelper2.ayiv(range.__nb17ef6d19c7a5b1ee83b907c());
			maximum = upper;
			return;
		}
		if (range.__n59e19706d51d39f66711c265() && !range.__n670671cd97404156226e5079())
		{
			mode = 2;
			lower = MathHelper2.ayiv(range.__nf5ca38f748a1d6eaf726b8a4());
			minimum = lower;
			return;
		}
		// Both bounds fixed: ticks count up from the fixed minimum, and the caller's locals take
		// both fixed values.
		mode = 2;
		lower = MathHelper2.ayiv(range.__nf5ca38f748a1d6eaf726b8a4());
		upper = MathHelper2.ayiv(range.__nb17ef6d19c7a5b1ee83b907c());
		minimum = MathHelper2.ayiv(range.__nf5ca38f748a1d6eaf726b8a4());
		maximum = MathHelper2.ayiv(range.__nb17ef6d19c7a5b1ee83b907c());
	}

	private static void CollectTickValues(ValueRange range, int mode, double step, double lower, double upper, ArrayList values, double originalMaximum, double originalMinimum, bool maxAuto, bool minAuto, bool percent)
	{
		values.Clear();
		if (mode == 1)
		{
			double value = upper;
			while (value >= lower || MathHelper2.ayix(lower, value) < step)
			{
				// With a fixed minimum, any tick below it is replaced by that minimum.
				if (!range.__n670671cd97404156226e5079() && value < range.ozq())
				{
					values.Add(range.ozq());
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
			double value2 = lower;
			// The second test admits one value past upper while it is under upper + step; lower 0,
			// upper 57 and step 10 give 0 to 60, reversed to 60 down to 0.
			while (value2 <= upper || value2 < upper + step)
			{
				if (!range.__n59e19706d51d39f66711c265() && value2 > range.ozp())
				{
					values.Add(range.ozp());
				}
				else
				{
					values.Add(value2);
				}
				value2 += step;
			}
			values.Reverse();
			return;
		}
		// Any other mode builds ticks outward from zero: the non-negative run is reversed to
		// descend, then negatives from -step downward are appended, so the whole list still
		// descends.
		double current = 0.0;
		while (current <= upper || MathHelper2.ayix(current, upper) < step)
		{
			if (!range.__n59e19706d51d39f66711c265() && current > range.ozp())
			{
				values.Add(range.ozp());
			}
			else
			{
				values.Add(current);
			}
			current += step;
		}
		values.Reverse();
		current = 0.0 - step;
		while (current >= lower || MathHelper2.ayix(lower, current) < step)
		{
			if (!range.__n670671cd97404156226e5079() && current < range.ozq())
			{
				values.Add(range.ozq());
			}
			else
			{
				values.Add(current);
			}
			current -= step;
		}
	}

	/// <summary>
	/// Rounds away from zero: 2.3 gives 3 and -2.3 gives -3.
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
	/// Returns the summed label length along the axis, or 0 when labels are not laid out. Labels
	/// come from range.oym and take the format of the series' first data point when the style
	/// allows it.
	/// </summary>
	private static int MeasureLabelExtent(RenderContext context, ValueRange range, bool horizontal, DataSeries series, Rectangle bounds)
	{
		if (range.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None)
		{
			return 0;
		}
		TextStyle style = range.ozm();
		DataPoint3 point = series.mvd().owq(0);
		string format = point != null ? point.__n4523540f1504cd17100c4835() : "";
		bool linked = point != null && point.__n4ec9599fc203d176a301536c();
		bool useFormat = false;
		if (style.__n4e07408562bedb8b60ce05c1() && point != null)
		{
			useFormat = true;
		}
		int extent = 0;
		for (int i = 0; i < range.oym.Count; i++)
		{
			double value = MathHelper2.ayiw((double)range.oym[i]);
			// Percentage values are held scaled by 100, so they are divided back before
			// formatting.
			if (series.mvv())
			{
				value /= 100.0;
				format = RecordTableEnumerator.b("", 11);
			}
			string text;
			if (useFormat)
			{
				text = TextFormatter.bbif(range.ozg().__n3d914f9348c9cc0ff8a79716(), (object)value, format, linked);
			}
			else
			{
				text = LabelLayout2.FormatCellText(range, (object)value);
			}
			Size area = new Size(bounds.Width, bounds.Height);
			Size size = TextMeasurer.msc(range.ozg().__n5feceb66ffc86f38d952786c(), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), area, TextAlignment.Center, TextAlignment.Center);
			// The first and last labels count half their size, since they centre on the axis ends.
			// Inner labels count in full, less 2 for overlap; three 40-wide labels give 19 + 38 +
			// 19 = 76.
			bool isEdge = i == 0 || i == range.oym.Count - 1;
			if (horizontal)
			{
				if (isEdge)
				{
					extent += size.Width / 2;
				}
				else
				{
					extent += size.Width;
				}
			}
			else if (isEdge)
			{
				extent += size.Height / 2;
			}
			else
			{
				extent += size.Height;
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
	/// Only a non-negative value that differs from ayit's result is raised by one; a negative value
	/// returns the negated ayit of its magnitude unchanged.
	/// </summary>
	private static double CeilingAbsolute(double value)
	{
		bool positive = true;
		if (value < 0.0)
		{
			positive = false;
		}
		value = Math.Abs(value);
		if (!positive)
		{
			return 0.0 - MathHelper2.ayit(value);
		}
		double result = MathHelper2.ayit(value);
		if (result == value)
		{
			return result;
		}
		result += 1.0;
		return result;
	}

	/// <summary>
	/// Mirrors CeilingAbsolute: only a negative value that differs from ayit's result of its
	/// magnitude is widened by one before the sign is restored.
	/// </summary>
	private static double AbsoluteSignedValue(double value)
	{
		bool positive = true;
		if (value < 0.0)
		{
			positive = false;
		}
		value = Math.Abs(value);
		if (positive)
		{
			return MathHelper2.ayit(value);
		}
		double result = MathHelper2.ayit(value);
		if (result != value)
		{
			result += 1.0;
		}
		return 0.0 - result;
	}

	/// <summary>
	/// A surface-type item anywhere in the collection makes the result false, even when a flagged
	/// item comes earlier; that is why the kinds are checked in a separate first loop.
	/// </summary>
	private static bool ContainsMarkerItem(ChartModel2 model)
	{
		for (int i = 0; i < model.__n4523540f1504cd17100c4835().Count; i++)
		{
			RecordSink item = model.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(i);
			if (item.__n8527a891e224136950ff32ca() == TokenKind.Surface3D || item.__n8527a891e224136950ff32ca() == TokenKind.SurfaceContour || item.__n8527a891e224136950ff32ca() == TokenKind.SurfaceWireframe3D)
			{
				return false;
			}
		}
		for (int j = 0; j < model.__n4523540f1504cd17100c4835().Count; j++)
		{
			RecordSink item2 = model.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(j);
			if (item2.__n4a44dc15364204a80fe80e90())
			{
				return true;
			}
		}
		return false;
	}
}
