/*
 * Builds the tick values for a numeric chart axis, estimates the space its labels need, and
 * derives a pair of bounds from a single number. LayoutDataPoints refills the caller's list
 * according to direction: 1 steps down from maximum, 2 steps up from minimum and then reverses,
 * and any other value steps up from zero, reverses, then steps down from minus one step. In every
 * branch the list ends up ordered from highest to lowest before the shared trimming and insertion
 * steps run. MeasureChartSpacing formats each value in axis.ahxb, measures the longest resulting
 * text and scales that size by the number of gaps between ticks.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AxisLabelLayout
{
	private static void LayoutDataPoints(AxisScale2 axis, int direction, double step, double minimum, double maximum, ArrayList values, double dataMaximum, double dataMinimum, bool extendMaximum, bool extendMinimum, bool trimEnds)
	{
		ChartModel model = axis.ahxq();
		// The list is cleared first, so its previous contents are always replaced rather than
		// appended to.
		values.Clear();
		if (direction == 1)
		{
			double value = maximum;
			int decimals = MathHelper3.rcf(step);
			while (value >= minimum || MathHelper3.rcf(minimum, value) < step)
			{
				// Rounding each tick to the decimal count derived from step keeps floating error
				// from repeated subtraction out of the stored values.
				value = Math.Round(value, decimals);
				// When this axis flag is false, any tick below the axis value from
				// __nf5ca38f748a1d6eaf726b8a4 is replaced by that value.
				if (!axis.__n670671cd97404156226e5079() && value < axis.__nf5ca38f748a1d6eaf726b8a4())
				{
					values.Add(axis.__nf5ca38f748a1d6eaf726b8a4());
				}
				else
				{
					values.Add(value);
				}
				value -= step;
			}
			if (extendMinimum)
			{
				// This sentinel is used only when no tick was added.
				double lowest = 2147483647.0;
				if (values.Count > 0)
				{
					lowest = (double)values[values.Count - 1];
				}
				if (MathHelper3.rcf(dataMinimum, lowest) > step && Math.Round(lowest, 5) != 0.0)
				{
					lowest += step;
					// 0.9523809523809523 equals 20/21. For example, with maximum 100, step 20,
					// lowest tick 20 and dataMinimum 22, the else branch sees 78/80 = 0.975, which
					// is above the threshold, so a tick at 0 is appended.
					if ((dataMinimum - maximum) / (lowest - maximum) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMinimum - maximum) / (lowest - maximum) > 0.9523809523809523 && Math.Round(lowest, 5) != 0.0)
				{
					values.Add(Math.Round(lowest - step, decimals));
				}
			}
		}
		else if (direction == 2)
		{
			double value = minimum;
			int decimals = MathHelper3.rcf(step);
			while (value <= maximum || value < maximum + step)
			{
				value = Math.Round(value, decimals);
				if (!axis.__n59e19706d51d39f66711c265() && value > axis.__nb17ef6d19c7a5b1ee83b907c())
				{
					values.Add(axis.__nb17ef6d19c7a5b1ee83b907c());
				}
				else
				{
					values.Add(value);
				}
				value += step;
			}
			if (extendMaximum)
			{
				double highest = -2147483648.0;
				if (values.Count > 0)
				{
					highest = (double)values[values.Count - 1];
				}
				if (MathHelper3.rcf(highest, dataMaximum) > step && highest != 0.0)
				{
					highest -= step;
					if ((dataMaximum - minimum) / (highest - minimum) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMaximum - minimum) / (highest - minimum) > 0.9523809523809523 && highest != 0.0)
				{
					values.Add(Math.Round(highest + step, decimals));
				}
			}
			// Reversing turns the ascending walk into the same highest-first order that direction
			// 1 produces.
			values.Reverse();
		}
		else
		{
			// Starting at zero places the ticks on multiples of step measured from zero on both
			// sides of the axis.
			double value = 0.0;
			int decimals = MathHelper3.rcf(step);
			while (value <= maximum || MathHelper3.rcf(value, maximum) < step)
			{
				value = Math.Round(value, decimals);
				if (!axis.__n59e19706d51d39f66711c265() && value > axis.__nb17ef6d19c7a5b1ee83b907c())
				{
					values.Add(axis.__nb17ef6d19c7a5b1ee83b907c());
				}
				else
				{
					values.Add(value);
				}
				value += step;
			}
			if (extendMaximum)
			{
				double highest = -2147483648.0;
				if (values.Count > 0)
				{
					highest = (double)values[values.Count - 1];
				}
				if (highest - dataMaximum > step)
				{
					highest -= step;
					if ((dataMaximum - dataMinimum) / (highest - dataMinimum) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMaximum - dataMinimum) / (highest - dataMinimum) > 0.9523809523809523)
				{
					values.Add(Math.Round(highest + step, decimals));
				}
			}
			values.Reverse();
			// After the reversal the list ends at zero, so the negative walk starts at minus one
			// step to avoid adding zero twice.
			value = 0.0 - step;
			while (value >= minimum || MathHelper3.rcf(minimum, value) < step)
			{
				value = Math.Round(value, decimals);
				if (!axis.__n670671cd97404156226e5079() && value < axis.__nf5ca38f748a1d6eaf726b8a4())
				{
					values.Add(axis.__nf5ca38f748a1d6eaf726b8a4());
				}
				else
				{
					values.Add(value);
				}
				value -= step;
			}
			if (extendMinimum)
			{
				double lowest = 2147483647.0;
				if (values.Count > 0)
				{
					lowest = (double)values[values.Count - 1];
				}
				if (dataMinimum - lowest > step)
				{
					lowest += step;
					if ((dataMinimum - dataMaximum) / (lowest - dataMaximum) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMinimum - dataMaximum) / (lowest - dataMaximum) > 0.9523809523809523)
				{
					values.Add(Math.Round(lowest - step, decimals));
				}
			}
		}
		// An end tick is dropped only when at least three ticks exist, so two always remain. For
		// example, [140, 120, 100] with dataMaximum 100, step 20 and extendMaximum set loses 140.
		if (values.Count >= 2)
		{
			if ((trimEnds || IsRadarChart(model)) && (double)values[0] >= dataMaximum + step && (double)values[0] != 0.0 && extendMaximum && values.Count >= 3)
			{
				values.RemoveAt(0);
			}
			if ((trimEnds || IsRadarChart(model)) && (double)values[values.Count - 1] <= MathHelper3.rcf(dataMinimum, step) && (double)values[values.Count - 1] != 0.0 && extendMinimum && values.Count >= 3)
			{
				values.RemoveAt(values.Count - 1);
			}
		}
		if (values.Count <= 0)
		{
			return;
		}
		// The ahxr cases tested here (0, 2) and below (1, 3) do not overlap, so at most one extra
		// tick is inserted. For example, with values[0] = 100 and step 20, 120 is inserted at the
		// front.
		if (axis.ahxq().__nda4ea2a5506f2693eae190d9().__n5feceb66ffc86f38d952786c(0).__nef2d127de37b942baad06145() != null
			&& axis.ahxq().__nda4ea2a5506f2693eae190d9().__n5feceb66ffc86f38d952786c(0).__nef2d127de37b942baad06145().__nd4735e3a265e16eee03f5971() > 0.0
			&& ((int)axis.ahxr() == 0 || axis.ahxr() == (Weekday)2))
		{
			int digits = MathHelper3.rcf(step);
			double first = Math.Round(Convert.ToDouble(values[0]) + step, digits);
			values.Insert(0, first);
		}
		if (axis.ahxq().__nda4ea2a5506f2693eae190d9().__n5feceb66ffc86f38d952786c(0).__n4b227777d4dd1fc61c6f884f() != null
			&& axis.ahxq().__nda4ea2a5506f2693eae190d9().__n5feceb66ffc86f38d952786c(0).__n4b227777d4dd1fc61c6f884f().__nd4735e3a265e16eee03f5971() > 0.0
			&& (axis.ahxr() == (Weekday)1 || axis.ahxr() == (Weekday)3))
		{
			int digits = MathHelper3.rcf(step);
			double first = Math.Round(Convert.ToDouble(values[0]) + step, digits);
			values.Insert(0, first);
		}
	}

	internal static float MeasureChartSpacing(RenderContext3 context, AxisScale2 axis, bool horizontal, ChartSeries2 series, Rectangle bounds)
	{
		// Axes of ChartKind 3 report no spacing.
		if (axis.__n6f4b6612125fb3a0daecd279() == (ChartKind)3)
		{
			return 0f;
		}
		ChartType_Chart chartType = series.__n7902699be42c8a8e46fbbb45();
		TextStyle3 style = axis.ahxw();
		DataPoint point = series.avkj().aeoa(0);
		string numberFormat = point != null ? point.__ne629fa6598d732768f7c726b() : null;
		bool linkedToSource = point != null && point.__nb17ef6d19c7a5b1ee83b907c();
		bool useNumberFormat = false;
		if (style.__n4e07408562bedb8b60ce05c1() && point != null)
		{
			useNumberFormat = true;
		}
		string longest = "";
		// The longest label is chosen by character count, not by measured width.
		for (int stringValue = 0; stringValue < axis.ahxb.Count; stringValue++)
		{
			double value = (double)axis.ahxb[stringValue];
			// For 100% stacked bar and column charts, each value is divided by 100 and the format
			// is replaced. The replacement affects the text only when useNumberFormat is true.
			if (chartType == ChartType_Chart.Bar100PercentStacked || chartType == ChartType_Chart.Column100PercentStacked)
			{
				value /= 100.0;
				numberFormat = Spire.Presentation.Collections.TextLineFormatCollection.b("", 1);
			}
			string text = "";
			if (useNumberFormat)
			{
				text = TextLayoutHelper.FormatValue(value, numberFormat, linkedToSource);
			}
			else
			{
				text = ChartLabelLayout.pad(axis, (object)value);
			}
			if (text.Length > longest.Length)
			{
				longest = text;
			}
		}
		Size size = new Size(bounds.Width, bounds.Height);
		SizeF sizeF = TextMeasurer2.aemp(axis.ahxq().__n0b918943df0962bc7a1824c0(), longest, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), size, (TextAlignment)1, (TextAlignment)1);
		if (horizontal)
		{
			// The size of the longest label is multiplied by the number of gaps, so six ticks with
			// a 30-pixel label give 150, and a single tick gives 0.
			return sizeF.Width * (axis.ahxb.Count - 1);
		}
		return sizeF.Height * (axis.ahxb.Count - 1);
	}

	private static void ComputeNiceBounds(double value, out double lowerBound, out double upperBound)
	{
		// The sign is removed and restored at the end, so the bounds for -350 are the negatives of
		// those for 350.
		bool positive = true;
		if (value < 0.0)
		{
			positive = false;
		}
		value = Math.Abs(value);
		lowerBound = 0.0;
		upperBound = 0.0;
		if (value > 1.0)
		{
			SplitNumberParts(value, out lowerBound, out upperBound);
		}
		else if (value != 0.0)
		{
			int digits = MathHelper3.rcf(value);
			double scaled = value * Math.Pow(10.0, (double)digits);
			SplitNumberParts(scaled, out lowerBound, out upperBound);
			lowerBound /= Math.Pow(10.0, (double)digits);
			upperBound /= Math.Pow(10.0, (double)digits);
		}
		else
		{
			// Zero returns early with both bounds left at 0.
			return;
		}
		if (!positive)
		{
			lowerBound = -lowerBound;
			upperBound = -upperBound;
		}
	}
}
