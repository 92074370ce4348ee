/*
 * Works out value-axis bounds and tick layouts for chart series. RangesMatch checks that two
 * series lists belong to the same chart family and that the two axes are not both active.
 * PickBoundary and PickOtherBoundary split the primary and secondary scales between them.
 * TryGetBounds merges the ranges of two lists through GetMinMax and then lets fixed scale limits
 * override them. ApplyCellLayout turns a range into ticks, coarsens them until the labels fit, and
 * writes the final limits and units back to the scale.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct TrendlinePropertiesImpl
{
	/// <summary>
	/// Fails when either list is empty, or when the two first items differ in family: line-like
	/// (including Unspecified), scatter, or bubble. Any other first kind also fails.
	/// </summary>
	private static bool RangesMatch(DataSeriesSource source, IList first, IList second)
	{
		if (second.Count <= 0)
		{
			return false;
		}
		if (first.Count <= 0)
		{
			return false;
		}

		ITrendLinePropertiesImpl primary = source.PrimaryAxis();
		ITrendLinePropertiesImpl secondary = source.SecondaryAxis();
		// Only the first element of each list is looked at, and it must be a ChartData for the
		// cast to succeed.
		TokenKind firstKind = ((ChartData)first[0]).Kind();
		TokenKind secondKind = ((ChartData)second[0]).Kind();

		if (firstKind == TokenKind.Unspecified || firstKind == TokenKind.Line || firstKind == TokenKind.LineStacked || firstKind == TokenKind.LineMarkers)
		{
			if (secondKind != TokenKind.Unspecified && secondKind != TokenKind.Line && secondKind != TokenKind.LineStacked && secondKind != TokenKind.LineMarkers)
			{
				return false;
			}
		}
		else if (firstKind == TokenKind.Scatter || firstKind == TokenKind.ScatterLine || firstKind == TokenKind.ScatterSmooth)
		{
			if (secondKind != TokenKind.Scatter && secondKind != TokenKind.ScatterLine && secondKind != TokenKind.ScatterSmooth)
			{
				return false;
			}
		}
		else if (firstKind == TokenKind.Bubble)
		{
			if (secondKind != TokenKind.Bubble)
			{
				return false;
			}
		}
		else
		{
			return false;
		}

		// Returns false only when both axes are active. Line with LineMarkers and just the primary
		// axis active gives true.
		if (!primary.IsActive())
		{
			return true;
		}
		return !secondary.IsActive();
	}

	/// <summary>
	/// Returns the secondary scale only when the primary is inactive and the secondary is active;
	/// otherwise it returns the primary. PickOtherBoundary returns the opposite one, so together
	/// the two calls hand out both scales.
	/// </summary>
	private static ITrendLinePropertiesImpl PickBoundary(DataSeriesSource source)
	{
		ITrendLinePropertiesImpl primary = source.PrimaryAxis();
		ITrendLinePropertiesImpl secondary = source.SecondaryAxis();
		if (primary.IsActive())
		{
			return primary;
		}
		if (!secondary.IsActive())
		{
			return primary;
		}
		return secondary;
	}

	private static ITrendLinePropertiesImpl PickOtherBoundary(DataSeriesSource source)
	{
		ITrendLinePropertiesImpl primary = source.PrimaryAxis();
		ITrendLinePropertiesImpl secondary = source.SecondaryAxis();
		if (primary.IsActive())
		{
			return secondary;
		}
		if (!secondary.IsActive())
		{
			return secondary;
		}
		return primary;
	}

	/// <summary>
	/// min and max are set even when the method returns false. The result only reports whether
	/// every cell in both lists is valid.
	/// </summary>
	internal static bool TryGetBounds(IList first, IList second, out double min, out double max, ITrendLinePropertiesImpl scale)
	{
		double firstMin;
		double firstMax;
		double secondMin;
		double secondMax;
		GetMinMax(first, out firstMin, out firstMax);
		GetMinMax(second, out secondMin, out secondMax);

		min = firstMin < secondMin ? firstMin : secondMin;
		max = firstMax < secondMax ? secondMax : firstMax;

		// A fixed limit replaces the data bound and is passed through ToLog on log scales, so the
		// result is in the scale's own units.
		if (!scale.IsAutoMin())
		{
			min = scale.IsLogScale() ? scale.ToLog(scale.Min()) : scale.Min();
		}
		if (!scale.IsAutoMax())
		{
			max = scale.IsLogScale() ? scale.ToLog(scale.Max()) : scale.Max();
		}

		if (!AllCellsValid(first))
		{
			return false;
		}
		return AllCellsValid(second);
	}

	/// <summary>
	/// The first group seeds the result and later groups can only widen it. If the groups report
	/// (2,5) and (-1,3), the result is (-1,5). An empty list gives (0,0).
	/// </summary>
	internal static void GetMinMax(IList values, out double min, out double max)
	{
		IList groups = GroupRuns(values);
		min = 0d;
		max = 0d;

		for (int index = 0; index < groups.Count; index++)
		{
			double groupMin;
			double groupMax;
			TryGetBounds((ArrayList)groups[index], out groupMin, out groupMax);
			if (index != 0)
			{
				if (groupMin < min)
				{
					min = groupMin;
				}
				if (groupMax > max)
				{
					max = groupMax;
				}
			}
			else
			{
				min = groupMin;
				max = groupMax;
			}
		}
	}

	private static void CopyRangeProperties(ITrendLinePropertiesImpl target, ITrendLinePropertiesImpl source)
	{
		target.ScaleMode = source.ScaleMode;
		target.SetMax(source.Max());
		target.SetMin(source.Min());
		target.SetCrossesAt(source.CrossesAt());
		target.SetMajorUnit(source.MajorUnit());
		target.SetReversed(source.IsReversed());
		target.SetMinorUnit(source.MinorUnit());
	}

	/// <summary>
	/// Stores the current mode, max, min and units in the Saved fields. The crossing point and the
	/// reversal are not stored.
	/// </summary>
	private static void SyncRangeFields(ITrendLinePropertiesImpl scale)
	{
		scale.SavedScaleMode = scale.ScaleMode;
		scale.SavedMax = scale.Max();
		scale.SavedMin = scale.Min();
		scale.SavedMajorUnit = scale.MajorUnit();
		scale.SavedMinorUnit = scale.MinorUnit();
	}

	/// <summary>
	/// Checks every cell with no early exit. An empty list counts as all valid, and CellsAllPresent
	/// behaves the same way.
	/// </summary>
	private static bool AllCellsValid(IList cells)
	{
		bool result = true;
		foreach (ChartData cell in cells)
		{
			if (!cell.IsValid())
			{
				result = false;
			}
		}
		return result;
	}

	private static bool CellsAllPresent(IList cells)
	{
		bool result = true;
		foreach (ChartData cell in cells)
		{
			if (!cell.IsPresent())
			{
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Log scales are handed entirely to BuildLayout. Linear scales go through range repair, unit
	/// calculation, tick building and label fitting.
	/// </summary>
	internal static void ApplyCellLayout(RenderContext2 context, ITrendLinePropertiesImpl scale, double max, double min, bool checkCells, ArrayList ticks, TokenKind kind, Rectangle area, bool horizontal, ChartData data)
	{
		if (scale.IsLogScale())
		{
			BuildLayout(context, scale, max, min, ticks, kind, area, horizontal, data);
			return;
		}

		double originalMax = max;
		double originalMin = min;
		scale.Chart();
		bool percent = IsTerminatorToken(kind);

		// An all-zero range becomes 0 to 1, or 0 to 1.2 when checkCells is set and some cell is
		// invalid. Percent kinds use 0 to 100 instead. originalMax takes the new top as well.
		if (max == min && max == 0d)
		{
			double top = 1.2;
			if (!checkCells || AllCellsValid(data.Cells()))
			{
				top = 1d;
			}
			if (percent)
			{
				top = 100d;
			}
			scale.SetMax(top);
			max = top;
			originalMax = top;
			scale.SetMin(0d);
		}
		else if (max <= min)
		{
			// Only an automatic side moves, set one unit away from the fixed side. With a fixed
			// min of 5 and an automatic max, max becomes 6. If both sides are automatic or both
			// are fixed, nothing changes.
			if (scale.IsAutoMax())
			{
				if (!scale.IsAutoMin())
				{
					scale.SetMax(min + 1d);
					max = scale.Max();
				}
			}
			else if (scale.IsAutoMin())
			{
				scale.SetMin(max - 1d);
				min = scale.Min();
			}
		}

		bool autoMax = scale.IsAutoMax();
		bool autoMin = scale.IsAutoMin();
		double majorUnit = 0d;
		int tickCount = 1;

		if (percent)
		{
			if (max == 100d && scale.IsAutoMax())
			{
				scale.SetMax(100d);
			}
			if (min == -100d && scale.IsAutoMin())
			{
				scale.SetMin(-100d);
			}
		}

		double firstBound = 0d;
		double secondBound = 0d;
		// Fills in the two bounds, majorUnit and tickCount through ref, and may also adjust min
		// and max.
		DecodeGlyphSegment(ref firstBound, ref secondBound, ref min, ref max, ref majorUnit, ref tickCount, scale, horizontal, originalMax, originalMin, autoMax, autoMin);

		if (!scale.IsAutoMinor())
		{
			// A fixed major unit below a fixed minor unit throws. Otherwise the computed major
			// unit is raised to at least the fixed minor unit.
			if (!scale.IsAutoMajor() && scale.MajorUnit() < scale.MinorUnit())
			{
				throw new ArgumentException(RecordTableEnumerator.b("", 17));
			}
			if (majorUnit < scale.MinorUnit())
			{
				majorUnit = scale.MinorUnit();
			}
		}

		BuildTicks(scale, tickCount, majorUnit, secondBound, firstBound, ticks, originalMax, originalMin, autoMax, autoMin, percent);
		int labelExtent = MeasureLabelWidth(context, scale, horizontal, data, area);
		int available = 0;
		if (scale.Chart().HasManualLayout())
		{
			available = horizontal ? (int)scale.Chart().PlotArea().Width() : (int)scale.Chart().PlotArea().Height();
		}
		else
		{
			available = horizontal ? area.Width : area.Height;
		}

		// Each pass normalizes the major unit with NormalizeRange, multiplies it by ten and
		// rebuilds the ticks. Passes stop once there are three ticks or fewer, when no space is
		// known, or for the listed kinds at twelve ticks or fewer.
		while (scale.IsAutoMajor() && ticks.Count > 3 && labelExtent > available && available != 0)
		{
			TokenKind chartType = scale.Chart().ChartType();
			bool lineLike = chartType == TokenKind.Line3D
				|| chartType == TokenKind.LineMarkers
				|| chartType == TokenKind.LineMarkersStacked
				|| chartType == TokenKind.LineMarkersStacked100
				|| chartType == TokenKind.Radar
				|| chartType == TokenKind.Text2;
			if (lineLike && ticks.Count <= 12)
			{
				break;
			}

			double exponent;
			NormalizeRange(majorUnit, out majorUnit, out exponent);
			majorUnit *= 10d;
			BuildTicks(scale, tickCount, majorUnit, secondBound, firstBound, ticks, originalMax, originalMin, autoMax, autoMin, percent);
			labelExtent = MeasureLabelWidth(context, scale, horizontal, data, area);
		}

		// With fewer than two ticks, the scale keeps its earlier max and min.
		if (ticks.Count < 2)
		{
			return;
		}

		// The first tick is taken as max and the last as min.
		scale.SetMax((double)ticks[0]);
		scale.SetMin((double)ticks[ticks.Count - 1]);

		if (scale.IsAutoMajor())
		{
			scale.SetMajorUnit(majorUnit);
		}
		if (scale.IsAutoMinor())
		{
			// An automatic minor unit is a fifth of the major unit, so a major unit of 20 gives 4.
			scale.SetMinorUnit(scale.MajorUnit() / 5d);
		}
	}
}
