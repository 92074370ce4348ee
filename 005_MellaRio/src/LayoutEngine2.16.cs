/*
 * Computes tick values and category positions for a chart value axis. BuildAxisTicks2 fills a
 * caller-supplied list with ticks stepped across the axis range, ordered from the top value down,
 * and then trims or extends the end ticks. LayoutNodes clears and fills the axis value list. It
 * either hands off to ApplyCellLayout or FillAggregateCells, or writes 1-based category numbers
 * and stores matching positions on each series' points. CheckValueTypes runs inside LayoutNodes
 * before the Time test and can switch an Automatic axis to Time, which sends layout down the
 * aggregate path.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

internal partial class LayoutEngine2
{
	/// <summary>
	/// Direction 1 steps down from maximum, direction 2 steps up from minimum and then reverses,
	/// and any other direction steps out from zero both ways. Each loop may pass its bound by one
	/// tick, because it keeps going while the overshoot is still less than step.
	/// </summary>
	private static void BuildAxisTicks2(ValueAxis axis, int direction, double step, double minimum, double maximum, ArrayList ticks, double dataMin, double dataMax, bool adjustFirst, bool adjustLast, bool force)
	{
		ChartModel chart;
		double value;
		double last;
		int digits;
		chart = axis.opx();
		IsDelimiterToken(axis.opx());
		Convert.ToChar(global::System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		// Cleared first so the list holds only this call's ticks.
		ticks.Clear();
		if (direction == 1)
		{
			value = maximum;
			digits = MathUtil.awzx(step);
			// Example: maximum 50, minimum 12, step 10 gives 50, 40, 30, 20, 10. The tick 10 is
			// kept because 12 - 10 < 10, and 0 stops the loop.
			while (value >= minimum || minimum - value < step)
			{
				value = MathUtil.awzr(value, digits);
				// Without adjustLast, a value below the bound from __nf5ca38f748a1d6eaf726b8a4 is
				// replaced by that bound.
				if (!adjustLast && value < axis.__nf5ca38f748a1d6eaf726b8a4())
				{
					ticks.Add(axis.__nf5ca38f748a1d6eaf726b8a4());
				}
				else
				{
					ticks.Add(value);
				}
				value -= step;
			}
			// If the end tick lies more than a step from dataMax, the end tick is dropped when the
			// ratio to the next tick is at or below the threshold. Otherwise a ratio above the
			// threshold adds one more tick a step further. An end tick of zero skips both cases.
			if (adjustLast)
			{
				// Used as the end tick only when the list is empty.
				last = 2147483647;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (dataMax - last > step && last != 0)
				{
					last += step;
					if ((dataMax - maximum) / (last - maximum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMax - maximum) / (last - maximum) > 0.9523809523809523 && last != 0)
				{
					value = MathUtil.awzr(last - step, digits);
					ticks.Add(value);
				}
			}
		}
		else if (direction == 2)
		{
			value = minimum;
			digits = MathUtil.awzx(step);
			while (value <= maximum || value < maximum + step)
			{
				value = MathUtil.awzr(value, digits);
				if (!adjustFirst && value > axis.__nb17ef6d19c7a5b1ee83b907c())
				{
					ticks.Add(axis.__nb17ef6d19c7a5b1ee83b907c());
				}
				else
				{
					ticks.Add(value);
				}
				value += step;
			}
			if (adjustFirst)
			{
				last = -2147483648;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (last - dataMin > step && last != 0)
				{
					last -= step;
					if ((dataMin - minimum) / (last - minimum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMin - minimum) / (last - minimum) > 0.9523809523809523 && last != 0)
				{
					value = MathUtil.awzr(last + step, digits);
					ticks.Add(value);
				}
			}
			// Reversed so this branch also yields ticks from the top down, matching direction 1.
			ticks.Reverse();
		}
		else
		{
			value = 0;
			digits = MathUtil.awzx(step);
			// Example: minimum -25, maximum 25, step 10 yields 0, 10, 20, 30 here. After the
			// reverse and the downward loop, the list is 30, 20, 10, 0, -10, -20, -30.
			while (value <= maximum || value - maximum < step)
			{
				value = MathUtil.awzr(value, digits);
				ticks.Add(value);
				value += step;
			}
			if (adjustFirst)
			{
				last = -2147483648;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (last - dataMin > step)
				{
					last -= step;
					if ((dataMin - dataMax) / (last - dataMax) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMin - dataMax) / (last - dataMax) > 0.9523809523809523)
				{
					value = MathUtil.awzr(last + step, digits);
					ticks.Add(value);
				}
			}
			// Puts the top value first and zero last, so the negative ticks appended below
			// continue the descending order.
			ticks.Reverse();
			// Starts one step under zero because zero was already added.
			value = 0 - step;
			while (value >= minimum || minimum - value < step)
			{
				value = MathUtil.awzr(value, digits);
				ticks.Add(value);
				value -= step;
			}
			if (adjustLast)
			{
				last = 2147483647;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (dataMax - last > step)
				{
					last += step;
					if ((dataMax - dataMin) / (last - dataMin) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMax - dataMin) / (last - dataMin) > 0.9523809523809523)
				{
					value = MathUtil.awzr(last - step, digits);
					ticks.Add(value);
				}
			}
		}
		// The trimming below reads both end ticks, so it is skipped for lists of fewer than two.
		if (ticks.Count < 2)
		{
			return;
		}
		// Drops the top tick when it lies at least a step beyond dataMin, is nonzero, and more
		// than three ticks remain. The check on the last tick then sees the shortened count.
		if ((force || IsDelimiterToken(chart)) && (double)ticks[0] >= dataMin + step && (double)ticks[0] != 0 && adjustFirst && ticks.Count > 3)
		{
			ticks.RemoveAt(0);
		}
		if ((force || IsDelimiterToken(chart)) && (double)ticks[ticks.Count - 1] <= dataMax - step && (double)ticks[ticks.Count - 1] != 0 && adjustLast && ticks.Count > 3)
		{
			ticks.RemoveAt(ticks.Count - 1);
		}
	}

	/// <summary>
	/// Fills values with axis positions and assigns each point of the laid-out series a 1-based
	/// position matching its index.
	/// </summary>
	internal static void LayoutNodes(RenderContext context, ValueAxis axis, ArrayList values, Rectangle bounds, ElementKind2 kind, SeriesCollection seriesCollection, bool flag)
	{
		ChartModel chart;
		int groupSize;
		SeriesCollection extentSeries;
		SeriesCollection items;
		double extent;
		ArrayList labels;
		values.Clear();
		chart = axis.opx();
		groupSize = GetMaxGroupSize((IList)seriesCollection.aqqq());
		// Separator kinds on an axis without opj skip category numbering and pass the found
		// extremes to ApplyCellLayout.
		if (IsSeparatorKind(kind) && !axis.opj)
		{
			double low;
			double high;
			bool found;
			axis.__n59e19706d51d39f66711c265();
			axis.__n670671cd97404156226e5079();
			found = TryGetExtremes((IList)seriesCollection.aqqq(), out low, out high, axis);
			ApplyCellLayout(context, axis, high, low, found, values, kind, bounds, true, seriesCollection.aqql(0));
			return;
		}
		extentSeries = new SeriesCollection(chart);
		items = new SeriesCollection(chart);
		extent = 0;
		// With opj, Secondary series only supply the upper extreme used as extent, and all other
		// series are laid out.
		if (axis.opj)
		{
			double lowest;
			foreach (DataSeries series in seriesCollection)
			{
				if (series.mnn() != ElementKind2.Secondary)
				{
					items.aqqj(series);
				}
				else
				{
					extentSeries.aqqj(series);
				}
			}
			axis.__n59e19706d51d39f66711c265();
			axis.__n670671cd97404156226e5079();
			TryGetExtremes((IList)extentSeries.aqqq(), out lowest, out extent, axis);
			// Rounded up so extent can bound the whole-number loop that extends the category
			// numbers.
			extent = Math.Ceiling(extent);
		}
		else
		{
			items = seriesCollection;
		}
		CheckValueTypes(axis);
		// CheckValueTypes may have just set Time, in which case FillAggregateCells does the whole
		// layout.
		if (axis.__n4e07408562bedb8b60ce05c1() == Orientation3.Time)
		{
			FillAggregateCells(context, axis, bounds, kind, items, flag);
			return;
		}
		if ((int)axis.opy() != 0)
		{
			labels = chart.agbb().aqqk();
		}
		else
		{
			labels = chart.agbb().aqqi();
		}
		if (labels.Count > 0)
		{
			// Label values are capped at groupSize, while every point still gets its index plus
			// one as its position.
			for (int index = 0; index < labels.Count && index < groupSize; index++)
			{
				LabelItem2 label = (LabelItem2)labels[index];
				values.Add(label.__n5feceb66ffc86f38d952786c());
			}
			for (int seriesIndex = 0; seriesIndex < items.Count; seriesIndex++)
			{
				DataSeries series = items.aqql(seriesIndex);
				for (int pointIndex = 0; pointIndex < series.mnb().Count; pointIndex++)
				{
					series.mnb().ong(pointIndex).__nd4735e3a265e16eee03f5971((double)(pointIndex + 1));
				}
			}
		}
		else if (kind == ElementKind2.Indexed)
		{
			// Numbered labels are appended to the chart's label list here, and point positions are
			// left unchanged.
			for (int number = 1; number <= items.aqqj(0).__n4fc82b26aecb47d2868c4efb().Count; number++)
			{
				values.Add(number);
				labels.Add(new LabelItem2(null, number));
			}
		}
		else
		{
			for (int number = 1; number <= groupSize; number++)
			{
				values.Add(number);
				labels.Add(new LabelItem2(null, number));
			}
			if (axis.opj)
			{
				// Example: groupSize 4 and extent 6 give values 1 to 6, and opr then receives 6.
				for (int number = groupSize + 1; number <= extent; number++)
				{
					values.Add(number);
					labels.Add(new LabelItem2(null, number));
				}
			}
			for (int seriesIndex = 0; seriesIndex < items.Count; seriesIndex++)
			{
				DataSeries series = items.aqql(seriesIndex);
				for (int pointIndex = 0; pointIndex < series.mnb().Count; pointIndex++)
				{
					series.mnb().ong(pointIndex).__nd4735e3a265e16eee03f5971((double)(pointIndex + 1));
				}
			}
		}
		axis.__n4e07408562bedb8b60ce05c1(1d);
		if (axis.opj)
		{
			axis.opr(groupSize > extent ? groupSize : extent);
		}
		else
		{
			axis.opr((double)groupSize);
		}
		axis.__n4b227777d4dd1fc61c6f884f(1d);
		// Set to half of the value read back from __n8527a891e224136950ff32ca after the preceding
		// setters.
		axis.__ne7f6c011776e8db7cd330b54(axis.__n8527a891e224136950ff32ca() / 2d);
	}

	/// <summary>
	/// Switches an Automatic axis to Time only when the label list is ungrouped and non-empty and
	/// every label passes the value checks. In any other case the orientation is left as it was.
	/// </summary>
	private static void CheckValueTypes(ValueAxis axis)
	{
		ChartModel chart;
		ArrayList labels;
		ArrayList[] groups;
		LabelItem2 first;
		bool allValues;
		LabelItem2 label;
		bool isEmpty;
		bool isValue;
		TypeCode typeCode;
		if (axis.__n4e07408562bedb8b60ce05c1() != Orientation3.Automatic)
		{
			return;
		}
		chart = axis.opx();
		if ((int)axis.opy() != 0)
		{
			labels = chart.agbb().aqqk();
			groups = chart.agbb().aqql();
		}
		else
		{
			labels = chart.agbb().aqqi();
			groups = chart.agbb().aqqm();
		}
		// Grouped labels keep the Automatic orientation.
		if (groups != null)
		{
			return;
		}
		if (labels.Count <= 0)
		{
			return;
		}
		first = (LabelItem2)labels[0];
		// The first label acts as a gate. Its flag must be set and IsSpecialValueKind must accept
		// its value.
		if (!first.__n4e07408562bedb8b60ce05c1() || !IsSpecialValueKind(first.__nd4735e3a265e16eee03f5971()))
		{
			return;
		}
		allValues = true;
		for (int index = 1; index < labels.Count; index++)
		{
			label = (LabelItem2)labels[index];
			// Labels with this flag set are skipped and do not count against the switch.
			if (label.__n4b227777d4dd1fc61c6f884f())
			{
				continue;
			}
			// A null or empty value counts as missing and stops the switch.
			isEmpty = label.__n5feceb66ffc86f38d952786c() == null || label.__n5feceb66ffc86f38d952786c().Equals("");
			if (isEmpty)
			{
				allValues = false;
				break;
			}
			typeCode = Type.GetTypeCode(label.__n5feceb66ffc86f38d952786c().GetType());
			isValue = false;
			// Only Boolean, Int32, Double and DateTime values qualify, so a single string or Int64
			// label keeps the axis Automatic.
			switch (typeCode)
			{
				case TypeCode.Boolean:
				case TypeCode.Int32:
				case TypeCode.Double:
				case TypeCode.DateTime:
					isValue = true;
					break;
			}
			if (!isValue)
			{
				allValues = false;
				break;
			}
		}
		if (allValues)
		{
			axis.opr(Orientation3.Time);
		}
	}
}
