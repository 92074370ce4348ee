/*
 * Builds the numbers and labels for one chart axis. CalculateTickValues fills a caller-supplied
 * list with rounded tick values spaced by a step. It leaves them in descending order and then adds
 * or drops an end tick depending on how close the data comes to it. LayoutChartSeries fills a
 * caller-supplied label list. Scatter and bubble charts go to LayoutChartValues after their point
 * values are renumbered; right-positioned axes go to RenderChartSeries. Other charts take labels
 * from the model's category items, dates or text, or from 1..n when there are none. It then
 * renumbers every series' points 1..n and sets axis values from the item count.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutHelper2
{
	/// <summary>
	/// mode 1 counts down from maximum, mode 2 counts up from minimum, and any other mode counts
	/// outward from zero both ways. autoMax and autoMin allow the top or bottom tick to be extended
	/// or removed; when they are false, ticks are clamped to axis values instead.
	/// </summary>
	private static void CalculateTickValues(AxisScale axis, int mode, double step, double minimum, double maximum, ArrayList ticks, double dataMax, double dataMin, bool autoMax, bool autoMin, bool trimEdges)
	{
		ChartModel2 model = axis.ahxw();
		ticks.Clear();
		if (mode == 1)
		{
			double value = maximum;
			// Every tick is rounded to this many digits, so repeated subtraction of a fractional
			// step does not leave floating-point drift in the stored values.
			int digits = MathHelper.rci(step);
			// The loop keeps going while value is above minimum - step, so the last tick added is
			// the first one at or below minimum.
			while (value >= minimum || minimum - value < step)
			{
				value = Math.Round(value, digits);
				// With a fixed minimum, an overshooting tick is replaced by that axis value rather
				// than extending past it.
				if (!autoMin && value < axis.__nf5ca38f748a1d6eaf726b8a4())
				{
					ticks.Add(axis.__nf5ca38f748a1d6eaf726b8a4());
				}
				else
				{
					ticks.Add(value);
				}
				value -= step;
			}
			if (autoMin)
			{
				// Sentinel for an empty list, kept only so the later arithmetic has a value.
				double last = 2147483647.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				// If the lowest tick lies more than a step below dataMin, the tick above it is
				// tested. When dataMin spans no more than 20/21 of the distance from maximum to
				// that tick, the extra tick goes. Otherwise, when the data reaches past 20/21 of
				// the span to the lowest tick, one more tick is appended below it.
				if (dataMin - last > step && Math.Round(last, 5) != 0.0)
				{
					last += step;
					if ((dataMin - maximum) / (last - maximum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMin - maximum) / (last - maximum) > 0.9523809523809523 && Math.Round(last, 5) != 0.0)
				{
					value = Math.Round(last - step, digits);
					ticks.Add(value);
				}
			}
		}
		else if (mode == 2)
		{
			double value = minimum;
			int digits = MathHelper.rci(step);
			// Example: minimum 0, maximum 9, step 2 gives 0, 2, 4, 6, 8, 10, and 10 is kept
			// because 10 < 9 + 2.
			while (value <= maximum || value < maximum + step)
			{
				value = Math.Round(value, digits);
				if (!autoMax && value > axis.__nb17ef6d19c7a5b1ee83b907c())
				{
					ticks.Add(axis.__nb17ef6d19c7a5b1ee83b907c());
				}
				else
				{
					ticks.Add(value);
				}
				value += step;
			}
			if (autoMax)
			{
				double last = -2147483648.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				// Example: minimum 0, last tick 10, step 2, dataMax 9.8. (9.8 - 0) / (10 - 0) =
				// 0.98 exceeds 0.952, so 12 is appended; with dataMax 9 the ratio is 0.9 and
				// nothing changes.
				if (last - dataMax > step && last != 0.0)
				{
					last -= step;
					if ((dataMax - minimum) / (last - minimum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMax - minimum) / (last - minimum) > 0.9523809523809523 && last != 0.0)
				{
					value = Math.Round(last + step, digits);
					ticks.Add(value);
				}
			}
			// Reversed so this branch also ends with the largest tick first, matching mode 1.
			ticks.Reverse();
		}
		else
		{
			// Zero is always a tick here: positive ticks are generated first, reversed, then
			// negative ticks from -step are appended, giving one descending list.
			double value = 0.0;
			int digits = MathHelper.rci(step);
			while (value <= maximum || value - maximum < step)
			{
				value = Math.Round(value, digits);
				ticks.Add(value);
				value += step;
			}
			if (autoMax)
			{
				double last = -2147483648.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (last - dataMax > step)
				{
					last -= step;
					// In this branch the ratio is measured from dataMin rather than minimum.
					if ((dataMax - dataMin) / (last - dataMin) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMax - dataMin) / (last - dataMin) > 0.9523809523809523)
				{
					value = Math.Round(last + step, digits);
					ticks.Add(value);
				}
			}
			ticks.Reverse();
			value = 0.0 - step;
			while (value >= minimum || minimum - value < step)
			{
				value = Math.Round(value, digits);
				ticks.Add(value);
				value -= step;
			}
			if (autoMin)
			{
				double last = 2147483647.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (dataMin - last > step)
				{
					last += step;
					if ((dataMin - dataMax) / (last - dataMax) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMin - dataMax) / (last - dataMax) > 0.9523809523809523)
				{
					value = Math.Round(last - step, digits);
					ticks.Add(value);
				}
			}
		}
		if (ticks.Count < 2)
		{
			return;
		}
		// Index 0 is the top tick and the last index the bottom one. An end tick at least a full
		// step beyond the data is removed only when it is nonzero and more than three ticks exist.
		if ((trimEdges || IsRadarChart(model)) && (double)ticks[0] >= dataMax + step && (double)ticks[0] != 0.0 && autoMax && ticks.Count > 3)
		{
			ticks.RemoveAt(0);
		}
		if ((trimEdges || IsRadarChart(model)) && (double)ticks[ticks.Count - 1] <= dataMin - step && (double)ticks[ticks.Count - 1] != 0.0 && autoMin && ticks.Count > 3)
		{
			ticks.RemoveAt(ticks.Count - 1);
		}
	}

	/// <summary>
	/// labels is cleared and refilled. For category axes the model's item list may grow and every
	/// series' point values are overwritten.
	/// </summary>
	internal static void LayoutChartSeries(RenderContext2 context, AxisScale axis, ArrayList labels, Rectangle bounds, ChartType_Chart chartType, ChartBuilder builder, bool flag)
	{
		labels.Clear();
		ChartModel2 model = axis.ahxw();
		int itemCount = MaxItemWidth(builder.avmd());
		if (chartType == ChartType_Chart.Scatter || chartType == ChartType_Chart.Bubble)
		{
			double min;
			double max;
			ComputeBoundsFiltered(builder.avmd(), out min, out max, axis);
			if (chartType == ChartType_Chart.Bubble && min == 0.0 && max == 0.0)
			{
				axis.__nd4735e3a265e16eee03f5971(1.0);
			}
			for (int i = 0; i < builder.Count; i++)
			{
				ChartSeries3 series = builder.avlw(i);
				ChartBuilder single = new ChartBuilder(model);
				single.avlw(series);
				double seriesMin;
				double seriesMax;
				ComputeBoundsFiltered(single.avmd(), out seriesMin, out seriesMax, axis);
				bool allFlagged = true;
				PointCollection points = series.avko();
				for (int j = 0; j < points.Count; j++)
				{
					if (!points.__n5feceb66ffc86f38d952786c(j).__n6b86b273ff34fce19d6b804e())
					{
						allFlagged = false;
						break;
					}
				}
				// Renumbering sets each point of the series to its 1-based position, so such a
				// series is plotted by index.
				if (allFlagged || series.avjz)
				{
					PointCollection renumbered = series.avko();
					for (int k = 0; k < renumbered.Count; k++)
					{
						renumbered.__n5feceb66ffc86f38d952786c(k).__n5feceb66ffc86f38d952786c((double)(k + 1));
					}
				}
			}
			axis.__n59e19706d51d39f66711c265();
			axis.__n670671cd97404156226e5079();
			// Bounds are computed again after the renumbering and axis calls, so LayoutChartValues
			// sees the updated values.
			ComputeBoundsFiltered(builder.avmd(), out min, out max, axis);
			LayoutChartValues(context, axis, max, min, labels, chartType, bounds, true, builder.avlw(0));
			return;
		}
		LoadSeriesItems(axis);
		if (axis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Right)
		{
			RenderChartSeries(context, axis, bounds, chartType, builder, flag);
			return;
		}
		ArrayList items;
		// A nonzero value selects the avlx item list, zero selects avlv.
		if ((int)axis.ahxx() != 0)
		{
			items = model.aghe().avlx();
		}
		else
		{
			items = model.aghe().avlv();
		}
		bool renumber = true;
		if (items.Count > 0)
		{
			bool hasText = ContainsOnlyText(items);
			// Labels stop at itemCount even when more items exist.
			for (int i = 0; i < items.Count && i < itemCount; i++)
			{
				Item item = (Item)items[i];
				// The date format is used only when the item says so and hasText is false.
				if (item.__n4e07408562bedb8b60ce05c1() && !hasText)
				{
					DateTime date = MathHelper.rce(Convert.ToDouble(item.__n5feceb66ffc86f38d952786c()), model.__n9f14025af0065b30e47e23eb());
					string formatted = NumberFormatter.FormatValue(date, item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
					labels.Add(formatted);
				}
				else
				{
					string text = item.__n5feceb66ffc86f38d952786c().ToString();
					if (chartType == ChartType_Chart.Radar && item.__ne7f6c011776e8db7cd330b54() != null && item.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c() != null)
					{
						// For radar charts the item's own value is prefixed with the nested item's
						// value.
						text = string.Concat((string)item.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(), (string)item.__n5feceb66ffc86f38d952786c());
					}
					labels.Add(text);
				}
			}
		}
		else if (chartType != ChartType_Chart.Pie)
		{
			for (int number = 1; number <= itemCount; number++)
			{
				labels.Add(number);
				// The generated 1..n items are added to the model's own list, not a copy.
				items.Add(new Item(null, number));
			}
		}
		else
		{
			// Pie labels count the first series' entries, and the points keep their values.
			renumber = false;
			for (int number = 1; number <= builder.__n5feceb66ffc86f38d952786c(0).__n4fc82b26aecb47d2868c4efb().Count; number++)
			{
				labels.Add(number);
				items.Add(new Item(null, number));
			}
		}
		if (renumber)
		{
			for (int i = 0; i < builder.Count; i++)
			{
				ChartSeries3 series = builder.avlw(i);
				for (int j = 0; j < series.avko().Count; j++)
				{
					series.avko().aeog(j).amie((double)(j + 1));
				}
			}
		}
		// The same method is called first with 1.0 and then with the item count.
		axis.__nef2d127de37b942baad06145(1.0);
		axis.__nef2d127de37b942baad06145((double)itemCount);
		axis.__nd4735e3a265e16eee03f5971(1.0);
		axis.__n7902699be42c8a8e46fbbb45(axis.__n8527a891e224136950ff32ca() / 2.0);
	}

	/// <summary>
	/// Despite its name, returns true as soon as any item holds a string value, and false for an
	/// empty list.
	/// </summary>
	private static bool ContainsOnlyText(ArrayList items)
	{
		for (int i = 0; i < items.Count; i++)
		{
			Item item = (Item)items[i];
			TypeCode typeCode = Type.GetTypeCode(item.__n5feceb66ffc86f38d952786c().GetType());
			if (typeCode == TypeCode.String)
			{
				return true;
			}
		}
		return false;
	}
}
