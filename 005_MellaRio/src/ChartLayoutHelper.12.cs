/*
 * Works out value-axis extents and tick layout for charts. ComputeExtent gathers data bounds per
 * connected group and per pair of series lists, then applies any manual axis limits.
 * ApplyLayoutConstraints turns those bounds into a scale and a descending tick list, widening the
 * step until the tick labels fit, and writes the results back onto the ValueRange. CanMergeSeries,
 * PickSmaller and PickLarger decide axis sharing from which of the two axes is visible.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ChartLayoutHelper
{
	#region Methods

	/// <summary>
	/// Only the first series in each list decides the kind. Line kinds pair only with line kinds,
	/// bar kinds with bar kinds, and radar with radar. Any other first kind refuses. A matching
	/// pair merges only when the primary and secondary axes are not both visible.
	/// </summary>
	private static bool CanMergeSeries(ChartModel2 model, IList firstSeries, IList secondSeries)
	{
		if (secondSeries.Count <= 0)
			return false;
		if (firstSeries.Count <= 0)
			return false;

		ValueRange primaryAxis = model.PrimaryAxis;
		ValueRange secondaryAxis = model.SecondaryAxis;
		DataSeries first = (DataSeries)firstSeries[0];
		DataSeries second = (DataSeries)secondSeries[0];

		if (first.Kind == TokenKind.Line
			|| first.Kind == TokenKind.StackedLine
			|| first.Kind == TokenKind.PercentStackedLine
			|| first.Kind == TokenKind.LineWithMarkers)
		{
			if (second.Kind != TokenKind.Line
				&& second.Kind != TokenKind.StackedLine
				&& second.Kind != TokenKind.PercentStackedLine
				&& second.Kind != TokenKind.LineWithMarkers)
				return false;
		}
		else if (first.Kind == TokenKind.Bar
			|| first.Kind == TokenKind.StackedBar
			|| first.Kind == TokenKind.PercentStackedBar)
		{
			if (second.Kind != TokenKind.Bar
				&& second.Kind != TokenKind.StackedBar
				&& second.Kind != TokenKind.PercentStackedBar)
				return false;
		}
		else if (first.Kind == TokenKind.Radar)
		{
			if (second.Kind != TokenKind.Radar)
				return false;
		}
		else
		{
			return false;
		}

		if (!primaryAxis.IsVisible)
			return true;
		return !secondaryAxis.IsVisible;
	}

	/// <summary>
	/// Returns the primary axis unless the primary is hidden and the secondary is visible.
	/// PickLarger always returns the other axis.
	/// </summary>
	private static ValueRange PickSmaller(ChartModel2 model)
	{
		ValueRange primaryAxis = model.PrimaryAxis;
		ValueRange secondaryAxis = model.SecondaryAxis;
		if (primaryAxis.IsVisible)
			return primaryAxis;
		if (!secondaryAxis.IsVisible)
			return primaryAxis;
		return secondaryAxis;
	}

	private static ValueRange PickLarger(ChartModel2 model)
	{
		ValueRange primaryAxis = model.PrimaryAxis;
		ValueRange secondaryAxis = model.SecondaryAxis;
		if (primaryAxis.IsVisible)
			return secondaryAxis;
		if (!secondaryAxis.IsVisible)
			return secondaryAxis;
		return primaryAxis;
	}

	/// <summary>
	/// Merges the bounds of both lists: the lower minimum and the higher maximum. A manual limit
	/// then replaces the data value, converted through ToLogScale on a log axis. The bounds are set
	/// even when the result is false, which happens if any series in either list is not valid.
	/// </summary>
	internal static bool ComputeExtent(ArrayList firstSeries, ArrayList secondSeries, out double minimum, out double maximum, ValueRange range)
	{
		double firstMinimum;
		double firstMaximum;
		double secondMinimum;
		double secondMaximum;
		ComputeExtent(firstSeries, out firstMinimum, out firstMaximum, range);
		ComputeExtent(secondSeries, out secondMinimum, out secondMaximum, range);

		if (firstMinimum < secondMinimum)
			minimum = firstMinimum;
		else
			minimum = secondMinimum;

		if (firstMaximum < secondMaximum)
			maximum = secondMaximum;
		else
			maximum = firstMaximum;

		if (!range.IsAutoMinimum)
			minimum = range.IsLogScale ? MathHelper2.ToLogScale(range.Minimum) : range.Minimum;
		if (!range.IsAutoMaximum)
			maximum = range.IsLogScale ? MathHelper2.ToLogScale(range.Maximum) : range.Maximum;

		if (!AreItemsValid(firstSeries))
			return false;
		return AreItemsValid(secondSeries);
	}

	/// <summary>
	/// Each group from GroupConnected is measured by TryGetBounds. The first group seeds the extent
	/// and later groups only widen it. With no groups, both bounds stay 0.
	/// </summary>
	internal static void ComputeExtent(ArrayList series, out double minimum, out double maximum, ValueRange range)
	{
		ArrayList groups = GroupConnected(series);
		minimum = 0d;
		maximum = 0d;
		for (int i = 0; i < groups.Count; i++)
		{
			double groupMinimum;
			double groupMaximum;
			TryGetBounds((ArrayList)groups[i], out groupMinimum, out groupMaximum, range);
			if (i == 0)
			{
				minimum = groupMinimum;
				maximum = groupMaximum;
			}
			else
			{
				if (groupMinimum < minimum)
					minimum = groupMinimum;
				if (groupMaximum > maximum)
					maximum = groupMaximum;
			}
		}
	}

	private static void CopyProperties(ValueRange target, ValueRange source)
	{
		target.Flags = source.Flags;
		target.Maximum = source.Maximum;
		target.Minimum = source.Minimum;
		target.LogBase = source.LogBase;
		target.MajorUnit = source.MajorUnit;
		target.MajorUnit = source.CrossValue;
		target.MinorUnit = source.MinorUnit;
	}

	private static void SaveScale(ValueRange range)
	{
		range.SavedFlags = range.Flags;
		range.SavedMaximum = range.Maximum;
		range.SavedMinimum = range.Minimum;
		range.SavedMajorUnit = range.MajorUnit;
		range.SavedMinorUnit = range.MinorUnit;
	}

	/// <summary>
	/// Scans every item without stopping early. It returns true for an empty list.
	/// </summary>
	private static bool AreItemsValid(IList series)
	{
		bool result = true;
		foreach (DataSeries item in series)
		{
			if (!item.IsValid)
				result = false;
		}
		return result;
	}

	/// <summary>
	/// Returns true only when every item is complete, and also when the list is empty.
	/// </summary>
	private static bool ContainsInvalidItem(IList series)
	{
		bool result = true;
		foreach (DataSeries item in series)
		{
			if (!item.IsComplete)
				result = false;
		}
		return result;
	}

	internal static void ApplyLayoutConstraints(RenderContext context, ValueRange range, double dataMaximum, double dataMinimum,
		bool allowHeadroom, ArrayList ticks, TokenKind kind, Rectangle bounds, bool isVertical, DataSeries series)
	{
		// Log axes take a separate layout path and skip all the linear logic below.
		if (range.IsLogScale)
		{
			LayoutSeries(context, range, dataMaximum, dataMinimum, ticks, kind, bounds, isVertical, series);
			return;
		}

		double originalMaximum = dataMaximum;
		double originalMinimum = dataMinimum;
		ChartModel2 model = range.Owner;
		bool isPercent = IsPercentKind(kind);

		// All-zero data gets a default range of 0 to 1.2. Bar, percent, area, manual-layout charts
		// and calls with no headroom use 0 to 1 instead.
		if (dataMaximum == dataMinimum && dataMaximum == 0d)
		{
			double defaultMaximum = 1.2;
			if (IsBarKind(kind) || isPercent || model.IsManualLayout || IsAreaKind(kind) || !allowHeadroom)
				defaultMaximum = 1d;
			range.Maximum = defaultMaximum;
			dataMaximum = defaultMaximum;
			originalMaximum = defaultMaximum;
			range.Minimum = 0d;
			if (isPercent && range.Title.Text == "")
			{
				range.Title.Text = "Sheet";
				range.Title.IsAutoText = false;
			}
		}
		else if (dataMaximum <= dataMinimum)
		{
			if (!range.IsAutoMaximum && range.IsAutoMinimum)
			{
				range.Minimum = dataMaximum - 1d;
				dataMinimum = range.Minimum;
			}
			else if (range.IsAutoMaximum && !range.IsAutoMinimum)
			{
				range.Maximum = dataMinimum + 1d;
				dataMaximum = range.Maximum;
			}
		}

		bool autoMaximum = range.IsAutoMaximum;
		bool autoMinimum = range.IsAutoMinimum;
		double majorUnit = 0d;
		int scaleFactor = 1;

		if (isPercent)
		{
			if (dataMaximum == 100d && range.IsAutoMaximum)
				range.Maximum = 100d;
			if (dataMinimum == -100d && range.IsAutoMinimum)
				range.Minimum = -100d;
		}

		double scaleMinimum = 0d;
		double scaleMaximum = 0d;
		ComputeScale(ref scaleMinimum, ref scaleMaximum, ref dataMinimum, ref dataMaximum, ref majorUnit, ref scaleFactor,
			range, isVertical, originalMaximum, originalMinimum, autoMaximum, autoMinimum, isPercent);

		// A manual minor unit larger than a manual major unit is rejected. Otherwise the step is
		// raised so it is never finer than the minor unit.
		if (!range.IsAutoMinorUnit)
		{
			if (!range.IsAutoMajorUnit && range.MajorUnit < range.MinorUnit)
			{
				throw new ArgumentException(MediumPriorityExceptionsResource.ResourceManager.GetString("Minimum_must_be_less_than_or_equal_to_Maximum"));
			}
			if (majorUnit < range.MinorUnit)
				majorUnit = range.MinorUnit;
		}

		BuildTickValues(range, scaleFactor, majorUnit, scaleMaximum, scaleMinimum, ticks, originalMaximum, originalMinimum, autoMaximum, autoMinimum, isPercent);
		int labelExtent = MeasureTickLabels(context, range, isVertical, series, bounds);
		int availableExtent;
		if (range.Owner.IsManualLayout)
			availableExtent = isVertical ? (int)range.Owner.PlotArea.Width : (int)range.Owner.PlotArea.Height;
		else
			availableExtent = isVertical ? bounds.Width : bounds.Height;

		// Short bounds, at most 15 or no taller than the primary axis title, allow the step to
		// grow until only 2 ticks remain instead of 3.
		bool isCramped = bounds.Height <= 15 || bounds.Height <= model.PrimaryAxis.Title.Size.Height;
		int minimumTickCount = isCramped ? 2 : 3;

		// Each pass rescales the step through NormalizeStep, multiplies it by ten, then rebuilds
		// and remeasures the ticks. An available extent of 0 skips the loop.
		while (range.IsAutoMajorUnit && ticks.Count > minimumTickCount && labelExtent > availableExtent && availableExtent != 0)
		{
			double remainder;
			NormalizeStep(majorUnit, out majorUnit, out remainder);
			majorUnit *= 10d;
			BuildTickValues(range, scaleFactor, majorUnit, scaleMaximum, scaleMinimum, ticks, originalMaximum, originalMinimum, autoMaximum, autoMinimum, isPercent);
			labelExtent = MeasureTickLabels(context, range, isVertical, series, bounds);
		}

		// With fewer than two ticks the range keeps the values set above.
		if (ticks.Count < 2)
			return;

		// Ticks run from highest to lowest, so the first tick is the maximum and the last is the
		// minimum.
		range.Maximum = (double)ticks[0];
		range.Minimum = (double)ticks[ticks.Count - 1];
		if (range.IsAutoMajorUnit)
			range.MajorUnit = majorUnit;
		// An automatic minor unit is a fifth of the major unit. For example, a major unit of 10
		// gives a minor unit of 2.
		if (range.IsAutoMinorUnit)
			range.MinorUnit = range.MajorUnit / 5d;
	}

	#endregion
}
