/*
 * Computes tick values and category labels for chart axes. BuildTickValues fills a caller-supplied
 * list with rounded tick values walking down from the maximum, up from the minimum, or outward
 * from zero both ways. It then may drop or add an end tick depending on how far the data extremes
 * reach past the range ends. LayoutCategoryAxis fills category labels from the axis source cells
 * or with 1-based numbers, gives each plotted point a 1-based position and sets the axis range.
 * For some chart kinds it hands off to RenderAxisLayout or ProcessWorksheetRange;
 * DetectHeaderCategory runs just before that mode check and may set StorageMode.Hidden.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AxisLayoutEngine
{
	private static void BuildTickValues(sprᩩ axis, int mode, double step, double minimum, double maximum, ArrayList ticks, double dataMinimum, double dataMaximum, bool adjustFirst, bool adjustLast, bool forceTrim)
	{
		SeriesSource source = axis.icw();
		IsTokenTerminator(axis.icw());
		// Any earlier contents of the caller's list are discarded.
		ticks.Clear();
		if (mode == 1)
		{
			double value = maximum;
			int digits = ChartRenderer.CountDigits(step);
			// The loop overshoots the minimum by less than one step: with maximum 10, minimum 0
			// and step 3 it yields 10, 7, 4, 1, -2 and stops at -5 because 0 - (-5) is not below
			// 3.
			while (value >= minimum || minimum - value < step)
			{
				// Rounding to the step's digit count keeps repeated subtraction of fractional
				// steps from drifting.
				value = ChartRenderer.RoundToPrecision(value, digits);
				// Without adjustLast, any value below the axis's __n9ba8e90e2376b82eff7294a5()
				// value is replaced by that value.
				if (!adjustLast && value < axis.__n9ba8e90e2376b82eff7294a5())
				{
					ticks.Add(axis.__n9ba8e90e2376b82eff7294a5());
				}
				else
				{
					ticks.Add(value);
				}
				value -= step;
			}
			if (adjustLast)
			{
				// Sentinel used only when no tick was produced.
				double last = 2147483647.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				// If the data maximum lies more than a step past the last tick, a candidate one
				// step further is tested, and the last tick is removed when the data covers no
				// more than 0.9523809523809523 of the span to it. Otherwise, past that ratio, one
				// more tick is appended.
				if (dataMaximum - last > step && last != 0.0)
				{
					last += step;
					if ((dataMaximum - maximum) / (last - maximum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMaximum - maximum) / (last - maximum) > 0.9523809523809523 && last != 0.0)
				{
					value = ChartRenderer.RoundToPrecision(last - step, digits);
					ticks.Add(value);
				}
			}
		}
		else if (mode == 2)
		{
			double value = minimum;
			int digits = ChartRenderer.CountDigits(step);
			// Same overshoot rule as the downward walk, mirrored above the maximum.
			while (value <= maximum || value < maximum + step)
			{
				value = ChartRenderer.RoundToPrecision(value, digits);
				if (!adjustFirst && value > axis.__n7d47d6f177ecfcc035affa0d())
				{
					ticks.Add(axis.__n7d47d6f177ecfcc035affa0d());
				}
				else
				{
					ticks.Add(value);
				}
				value += step;
			}
			if (adjustFirst)
			{
				double last = -2147483648.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (last - dataMinimum > step && last != 0.0)
				{
					last -= step;
					if ((dataMinimum - minimum) / (last - minimum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMinimum - minimum) / (last - minimum) > 0.9523809523809523 && last != 0.0)
				{
					value = ChartRenderer.RoundToPrecision(last + step, digits);
					ticks.Add(value);
				}
			}
			// Reversing makes this list descending, matching the order of mode 1.
			ticks.Reverse();
		}
		else
		{
			// Any other mode builds the positive side from zero, so zero lands exactly on a tick
			// whenever this loop runs.
			double value = 0.0;
			int digits = ChartRenderer.CountDigits(step);
			while (value <= maximum || value - maximum < step)
			{
				value = ChartRenderer.RoundToPrecision(value, digits);
				ticks.Add(value);
				value += step;
			}
			if (adjustFirst)
			{
				double last = -2147483648.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (last - dataMinimum > step)
				{
					last -= step;
					if ((dataMinimum - dataMaximum) / (last - dataMaximum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMinimum - dataMaximum) / (last - dataMaximum) > 0.9523809523809523)
				{
					value = ChartRenderer.RoundToPrecision(last + step, digits);
					ticks.Add(value);
				}
			}
			// After reversing, the positive ticks run downward and end at zero, so the negative
			// ticks appended next continue one descending list.
			ticks.Reverse();
			// Starting one step below zero keeps zero from being added twice.
			value = 0.0 - step;
			while (value >= minimum || minimum - value < step)
			{
				value = ChartRenderer.RoundToPrecision(value, digits);
				ticks.Add(value);
				value -= step;
			}
			if (adjustLast)
			{
				double last = 2147483647.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (dataMaximum - last > step)
				{
					last += step;
					if ((dataMaximum - dataMinimum) / (last - dataMinimum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMaximum - dataMinimum) / (last - dataMinimum) > 0.9523809523809523)
				{
					value = ChartRenderer.RoundToPrecision(last - step, digits);
					ticks.Add(value);
				}
			}
		}
		// With fewer than two ticks no trimming is attempted.
		if (ticks.Count < 2)
		{
			return;
		}
		// The first tick is dropped only under forceTrim or IsTokenTerminator(source), when it
		// lies at least a step above dataMinimum, is nonzero, adjustFirst is set and more than
		// three ticks remain.
		if ((forceTrim || IsTokenTerminator(source)) && (double)ticks[0] >= dataMinimum + step && (double)ticks[0] != 0.0 && adjustFirst && ticks.Count > 3)
		{
			ticks.RemoveAt(0);
		}
		if ((forceTrim || IsTokenTerminator(source)) && (double)ticks[ticks.Count - 1] <= dataMaximum - step && (double)ticks[ticks.Count - 1] != 0.0 && adjustLast && ticks.Count > 3)
		{
			ticks.RemoveAt(ticks.Count - 1);
		}
	}

	internal static void LayoutCategoryAxis(RenderContext2 context, sprᩩ axis, ArrayList categories, Rectangle bounds, TokenKind kind, sprᰯ seriesList, bool layoutFlag)
	{
		// The caller's category list is rebuilt from scratch.
		categories.Clear();
		SeriesSource source = axis.icw();
		int pointCount = GetMaxPointCount((IList)seriesList.ᜎ());
		// For these kinds, without icn, layout goes through RenderAxisLayout with the computed
		// value range (end passed before start) and the first series.
		if (IsOperatorChar(kind) && !axis.icn)
		{
			axis.__n844e20388dd97f9e974f1348();
			axis.__n31947bfb9e0da96472aaac41();
			double rangeStart;
			double rangeEnd;
			bool hasRange = TryComputeValueRange((IList)seriesList.ᜎ(), out rangeStart, out rangeEnd, axis);
			RenderAxisLayout(context, axis, rangeEnd, rangeStart, hasRange, categories, kind, bounds, true, seriesList.ᜁ(0));
			return;
		}
		sprᰯ scatterSeries = new sprᰯ(source);
		sprᰯ plottedSeries = new sprᰯ(source);
		double scatterCount = 0.0;
		// With icn set, scatter series are kept apart and the rounded-up end of their value range
		// becomes scatterCount, which can extend the numbering below.
		if (axis.icn)
		{
			foreach (sprᾪ series in seriesList)
			{
				if (series.hiq() != TokenKind.Scatter)
				{
					plottedSeries.ᜀ(series);
				}
				else
				{
					scatterSeries.ᜀ(series);
				}
			}
			axis.__n844e20388dd97f9e974f1348();
			axis.__n31947bfb9e0da96472aaac41();
			double scatterStart;
			TryComputeValueRange((IList)scatterSeries.ᜎ(), out scatterStart, out scatterCount, axis);
			scatterCount = Math.Ceiling(scatterCount);
		}
		else
		{
			plottedSeries = seriesList;
		}
		DetectHeaderCategory(axis);
		if (axis.ᜉ() == StorageMode.Hidden)
		{
			ProcessWorksheetRange(context, axis, bounds, kind, plottedSeries, layoutFlag);
			return;
		}
		ArrayList cells;
		// ᜑ() chooses between the two cell lists of the source.
		if (axis.ᜑ() != 0)
		{
			cells = source.ᜧ().ᜊ();
		}
		else
		{
			cells = source.ᜧ().ᜅ();
		}
		if (cells.Count > 0)
		{
			// Labels stop at pointCount even when more cells exist.
			for (int index = 0; index < cells.Count && index < pointCount; index++)
			{
				CellValue4 cell = (CellValue4)cells[index];
				categories.Add(cell.ᜁ());
			}
			for (int seriesIndex = 0; seriesIndex < plottedSeries.Count; seriesIndex++)
			{
				sprᾪ series = plottedSeries.ᜁ(seriesIndex);
				for (int pointIndex = 0; pointIndex < series.ᜐ().Count; pointIndex++)
				{
					// Each point's position is its index plus one, so the first point sits at 1.
					series.ᜐ().ᜁ(pointIndex).ᜂ((double)(pointIndex + 1));
				}
			}
		}
		else if (kind == TokenKind.Automatic2)
		{
			for (int number = 1; number <= plottedSeries.ᜀ(0).ᜋ().Count; number++)
			{
				categories.Add(number);
				CellValue4 cell = new CellValue4(null, (object)number);
				cells.Add(cell);
			}
		}
		else
		{
			for (int number = 1; number <= pointCount; number++)
			{
				categories.Add(number);
				CellValue4 cell = new CellValue4(null, (object)number);
				cells.Add(cell);
			}
			if (axis.icn)
			{
				// Example: pointCount 5 and scatterCount 8 give categories 1 through 8.
				for (int number = pointCount + 1; number <= scatterCount; number++)
				{
					categories.Add(number);
					CellValue4 cell = new CellValue4(null, (object)number);
					cells.Add(cell);
				}
			}
			for (int seriesIndex = 0; seriesIndex < plottedSeries.Count; seriesIndex++)
			{
				sprᾪ series = plottedSeries.ᜁ(seriesIndex);
				for (int pointIndex = 0; pointIndex < series.ᜐ().Count; pointIndex++)
				{
					series.ᜐ().ᜁ(pointIndex).ᜂ((double)(pointIndex + 1));
				}
			}
		}
		if (axis.icn)
		{
			axis.ᜃ(1.0);
			// The range end is whichever is larger of pointCount and scatterCount.
			axis.ᜀ(pointCount > scatterCount ? pointCount : scatterCount);
		}
		else
		{
			axis.ᜃ(1.0);
			axis.ᜀ((double)pointCount);
		}
		axis.ᜄ(1.0);
		axis.ᜆ(axis.ᜈ() / 2.0);
	}

	private static void DetectHeaderCategory(sprᩩ axis)
	{
		// Only axes whose ᜉ() value is zero are examined.
		if (axis.ᜉ() != 0)
		{
			return;
		}
		SeriesSource source = axis.icw();
		ArrayList cells;
		ArrayList[] ranges;
		if (axis.ᜑ() != 0)
		{
			cells = source.ᜧ().ᜊ();
			ranges = source.ᜧ().ᜁ();
		}
		else
		{
			cells = source.ᜧ().ᜅ();
			ranges = source.ᜧ().ᜉ();
		}
		// Existing range arrays leave the axis unchanged.
		if (ranges != null)
		{
			return;
		}
		if (cells.Count <= 0)
		{
			return;
		}
		CellValue4 header = (CellValue4)cells[0];
		// The first cell must pass ᜀ() and IsWildcardText to count as a header.
		if (!header.ᜀ() || !IsWildcardText(header.ᜆ()))
		{
			return;
		}
		bool allNumeric = true;
		// Cells flagged by ᜃ() are skipped; a null or empty value, or a type other than Boolean,
		// Int32, Double or DateTime, stops the scan.
		for (int index = 1; index < cells.Count; index++)
		{
			CellValue4 cell = (CellValue4)cells[index];
			if (cell.ᜃ())
			{
				continue;
			}
			if (cell.ᜁ() == null || cell.ᜁ().Equals(""))
			{
				allNumeric = false;
				break;
			}
			TypeCode typeCode = Type.GetTypeCode(cell.ᜁ().GetType());
			if (typeCode != TypeCode.Boolean && typeCode != TypeCode.Int32 && typeCode != TypeCode.Double && typeCode != TypeCode.DateTime)
			{
				allNumeric = false;
				break;
			}
		}
		// A header with no further cells also leaves allNumeric true, so the axis is still
		// switched to Hidden.
		if (allNumeric)
		{
			axis.ᜀ(StorageMode.Hidden);
		}
	}
}
