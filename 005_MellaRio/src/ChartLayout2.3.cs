/*
 * Lays out and draws stacked column and stacked line series. For each data point it takes the
 * value plus the same-sign values of the series stacked below it and turns that into a pixel
 * rectangle or point measured from the value axis's zero line. It then clips the result to the
 * plot rectangle, draws it and, when an error bar is shown, adds an anchor to the series' error
 * bar. The column builders return per-point label records. When the series has series lines, they
 * join each recorded bar to the previous one through DrawConnectorBetween, which keeps the last
 * bar in a ref list between loop iterations. BuildColumnLayout hands the SelectionMode2.Value2
 * category type to BuildIndexedColumnLayout, and the line builder hands it to ComputeColumnLayout.
 * The line builder also collects every included stacked series' points so that a second pass can
 * draw high-low lines and up/down bars per category.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
	/// <summary>
	/// Inserts point into a list kept in ascending X order in which null entries may appear. With
	/// ascending true the scan runs from the front, skips nulls and inserts before the first point
	/// whose X is not smaller, so an equal X goes before existing ones. With ascending false the
	/// scan runs from the back and inserts just after the first null or the first point whose X is
	/// not larger, so an equal X goes after; if neither is met it goes to index 0. Example: [1,3,5]
	/// with X=3 gives [1,3new,3,5] forward and [1,3,3new,5] backward.
	/// </summary>
	private static void InsertSortedPoint(PointF point, ArrayList points, bool ascending)
	{
		bool inserted = false;
		if (ascending)
		{
			int i;
			for (i = 0; i <= points.Count - 1; i++)
			{
				if (points[i] == null)
				{
					continue;
				}
				PointF current = (PointF)points[i];
				if (!(point.X > current.X))
				{
					break;
				}
			}
			// i reaches Count only when no point stopped the scan, so the append below covers both
			// an empty list and a point beyond every X.
			if (i <= points.Count - 1)
			{
				points.Insert(i, point);
				inserted = true;
			}
			if (!inserted)
			{
				points.Add(point);
			}
			return;
		}
		int j;
		for (j = points.Count - 1; j >= 0; j--)
		{
			// A null stops the backward scan and the point is placed right after it, so it never
			// moves past a gap.
			if (points[j] == null)
			{
				if (j == points.Count - 1)
				{
					points.Add(point);
				}
				else
				{
					points.Insert(j + 1, point);
				}
				inserted = true;
				break;
			}
			PointF current2 = (PointF)points[j];
			if (!(point.X < current2.X))
			{
				if (j == points.Count - 1)
				{
					points.Add(point);
				}
				else
				{
					points.Insert(j + 1, point);
				}
				inserted = true;
				break;
			}
		}
		if (!inserted)
		{
			points.Insert(0, point);
		}
	}

	/// <summary>
	/// Lays out one stacked column series, draws each surviving bar and returns its label records.
	/// The series' visibility state picks the primary or secondary axis pair and the count of
	/// stacked-column groups on that side. Returns an empty list when the series is not among that
	/// side's stacked columns.
	/// </summary>
	internal static ArrayList BuildColumnLayout(IGraphicsCanvas canvas, ChartSeries2 series, Rectangle plotRect, int pointCount)
	{
		ChartModel chart = series.GetChart();
		ChartKind kind = ChartKind.StackedColumn;
		SeriesCollection2 seriesCollection = chart.GetSeriesCollection();
		Axis valueAxis;
		Axis categoryAxis;
		int groupCount;
		AccessLevel axisGroup = series.GetVisibilityState();
		if (axisGroup == AccessLevel.Value0)
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
			groupCount = seriesCollection.GetGroupCount(AccessLevel.Value0, kind);
		}
		else
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			groupCount = seriesCollection.GetGroupCount(AccessLevel.Value1, kind);
		}
		// This category type positions bars by category value rather than by index and is laid out
		// separately.
		if (categoryAxis.GetCategoryType() == SelectionMode2.Value2)
		{
			return BuildIndexedColumnLayout(canvas, series, plotRect);
		}
		// On a logarithmic axis the bounds pass through Log10Value, so the span that scales every
		// height below is the difference of the two logs.
		double maximum = (valueAxis.IsLogarithmic() ? ChartHelpers.Log10Value(valueAxis.GetMaximum()) : valueAxis.GetMaximum());
		double minimum = (valueAxis.IsLogarithmic() ? ChartHelpers.Log10Value(valueAxis.GetMinimum()) : valueAxis.GetMinimum());
		float zeroLine = 0f;
		// Pixel Y of value zero: the fraction max/(max−min) of the height, measured from the top,
		// or from the bottom on a reversed axis. Example: max 100, min −50, Y 0, height 300 gives
		// 100/150·300 = 200. Equal bounds make the divisor zero and the float result non-finite.
		zeroLine = ((!valueAxis.IsReversed()) ? ((float)plotRect.Y + (float)maximum / (float)(maximum - minimum) * (float)plotRect.Height) : ((float)plotRect.Bottom - (float)maximum / (float)(maximum - minimum) * (float)plotRect.Height));
		// Overlap and gap width are stored as percentages and become fractions of one bar width.
		float overlap = (float)series.GetOverlap() / 100f;
		float gapWidth = (float)series.GetGapWidth() / 100f;
		ArrayList labels = new ArrayList();
		int slotCount = 0;
		int categoryCount = pointCount;
		// A fixed category maximum replaces the caller's point count as the number of categories.
		if (categoryAxis.HasFixedMaximum)
		{
			categoryCount = (int)categoryAxis.GetMaximum();
		}
		// On tick marks, n categories span n−1 intervals (5 points give 4 slots), with a floor of
		// one; between tick marks each category gets a whole slot.
		if (!categoryAxis.IsBetweenCategories() && !chart.IsBetweenCategories())
		{
			slotCount = categoryCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		else
		{
			slotCount = categoryCount;
		}
		double slotWidth = (double)plotRect.Width / (double)slotCount;
		float stackOffset = 0f;
		IList stackedSeries = seriesCollection.GetSeriesByKind(axisGroup, kind);
		// Position among the same-side stacked columns; it sets the horizontal offset and how many
		// series lie below this one in the stack.
		int seriesIndex = seriesCollection.GetSeriesIndex(series, axisGroup, kind);
		if (seriesIndex == -1)
		{
			return new ArrayList();
		}
		int groupIndex = series.GetGroupIndex();
		PointCollection points = series.GetPoints();
		// Holds the rectangle and top flag of the last recorded bar; DrawConnectorBetween replaces
		// it by ref.
		ArrayList previousLine = new ArrayList();
		for (int i = 0; i < points.Count; i++)
		{
			DataPoint2 point = points.GetPoint(i);
			// Each slot holds groupCount bars, overlapped by the overlap fraction, plus one gap.
			// Example: slot 100, two groups, overlap 0, gap 150% gives bars 100/3.5 ≈ 28.6 wide, a
			// 42.9 gap split on both sides, and series 1 shifted right by 28.6.
			float barWidth = (float)slotWidth / (float)((double)groupCount - (double)overlap * ((double)groupCount - 1.0) + (double)gapWidth);
			float overlapWidth = barWidth * overlap;
			float gapSize = barWidth * gapWidth;
			stackOffset = (float)((double)seriesIndex * ((double)barWidth - (double)overlapWidth));
			float barX = (float)slotWidth * (float)i + gapSize / 2f + stackOffset;
			// On-tick layout centres the slot on the category position, so the bar moves back half
			// a slot.
			if (!categoryAxis.IsBetweenCategories() && !chart.IsBetweenCategories())
			{
				barX -= (float)((double)slotWidth / 2.0);
			}
			// A reversed category axis mirrors the offset from the right edge and subtracts the
			// bar width, so the bar keeps the same distance from the right edge as it would from
			// the left.
			barX = ((!categoryAxis.IsReversed()) ? ((float)plotRect.X + barX) : ((float)plotRect.X + (float)plotRect.Width - barX - barWidth));
			ArrayList currentLine = new ArrayList();
			double value = point.GetValue();
			double stackValue = value;
			// Positive values stack only on the positive values of lower series and negative ones
			// only on non-positive values, so each sign grows away from zero. Example: lower
			// series 30 and 20 under a value of 10 give a stack total of 60. Lower series with a
			// null point here add nothing.
			if (value >= 0.0)
			{
				for (int j = 0; j < seriesIndex; j++)
				{
					DataPoint2 lowerPoint = ((ChartSeries2)stackedSeries[j]).GetPoints().GetPoint(i);
					if (lowerPoint != null)
					{
						double lowerValue = lowerPoint.GetValue();
						if (lowerValue > 0.0)
						{
							stackValue += lowerValue;
						}
					}
				}
			}
			else
			{
				for (int k = 0; k < seriesIndex; k++)
				{
					DataPoint2 lowerPoint = ((ChartSeries2)stackedSeries[k]).GetPoints().GetPoint(i);
					if (lowerPoint != null)
					{
						double lowerValue = lowerPoint.GetValue();
						if (lowerValue <= 0.0)
						{
							stackValue += lowerValue;
						}
					}
				}
			}
			// barHeight is this value's own length; stackTop is the length from zero to the far
			// end of the stack, both scaled by the value span.
			float barHeight = (float)Math.Abs(value) / (float)(maximum - minimum) * (float)plotRect.Height;
			float stackTop = (float)Math.Abs(stackValue) / (float)(maximum - minimum) * (float)plotRect.Height;
			bool isZero = false;
			// Zero-height bars are not drawn but still produce label and connector entries.
			if (barHeight == 0f)
			{
				isZero = true;
			}
			ErrorBar errorBar = series.GetErrorBarsPrimary();
			if (errorBar != null && errorBar.GetDisplayType() != AuthScheme.Value2)
			{
				// Error bars hang from the outer end of the whole stack, not from this bar's own
				// top.
				PointF errorPoint = new PointF(barX + barWidth / 2f, zeroLine);
				double plusValue = 0.0;
				double minusValue = 0.0;
				float plusLength = 0f;
				float minusLength = 0f;
				if (errorBar != null)
				{
					// Value0 reads per-point plus and minus entries, each 0 past the end of its
					// list; Value1 uses one fixed amount for both; Value2 treats the amount as a
					// percentage of |value|, so 10 on a value of 40 gives ±4.
					switch (errorBar.GetValueType())
					{
					case NodeKind3.Value0:
						plusValue = ((errorBar.GetPlusValues().Count > i) ? errorBar.ToValue(errorBar.GetPlusValues()[i]) : 0.0);
						minusValue = ((errorBar.GetMinusValues().Count <= i) ? 0.0 : errorBar.ToValue(errorBar.GetMinusValues()[i]));
						break;
					case NodeKind3.Value1:
						plusValue = (minusValue = errorBar.GetAmount());
						break;
					case NodeKind3.Value2:
						plusValue = (minusValue = errorBar.GetAmount() * Math.Abs(value) / 100.0);
						break;
					}
					plusLength = (float)plusValue / (float)(maximum - minimum) * (float)plotRect.Height;
					minusLength = (float)minusValue / (float)(maximum - minimum) * (float)plotRect.Height;
					// The anchor moves from the zero line by the stack length, downward for
					// negative values on a normal axis and the other way on a reversed one.
					if (!valueAxis.IsReversed())
					{
						if (value < 0.0)
						{
							errorPoint.Y += stackTop;
						}
						else
						{
							errorPoint.Y -= stackTop;
						}
					}
					else if (value < 0.0)
					{
						errorPoint.Y -= stackTop;
					}
					else
					{
						errorPoint.Y += stackTop;
					}
				}
				errorBar.AddBar(errorPoint, plusLength, minusLength);
			}
			// Turns stackTop into the bar's top Y. On a normal axis a positive bar's top is the
			// stack end and it runs barHeight down toward zero, while a negative bar ends at the
			// stack end. Example: zero at 200, one unit per pixel, stack 60, value 10 gives top
			// 140 and bottom 150, just above the lower series.
			if (!valueAxis.IsReversed())
			{
				stackTop = ((!(value < 0.0)) ? (zeroLine - stackTop) : (zeroLine + stackTop - barHeight));
			}
			else if (value < 0.0)
			{
				stackTop = zeroLine - stackTop;
			}
			else
			{
				stackTop = zeroLine + stackTop - barHeight;
			}
			// A bordered bar keeps its computed height; an unbordered one ends up one pixel taller
			// through the +1 below.
			if (point.GetBorder().HasBorder())
			{
				barHeight -= 1f;
			}
			RectangleF barRect = new RectangleF(barX, stackTop, barWidth, barHeight + 1f);
			// The top is pulled down to the plot top; a bottom more than one pixel past the plot
			// bottom is trimmed to end exactly on it.
			if (barRect.Y < (float)plotRect.Y)
			{
				barRect.Height -= (float)plotRect.Y - barRect.Y;
				barRect.Y = plotRect.Y;
			}
			if (barRect.Bottom > (float)(plotRect.Bottom + 1))
			{
				barRect.Height -= barRect.Bottom - (float)plotRect.Bottom;
			}
			// Bars wholly left or right of the plot are skipped; bars partly outside are trimmed
			// on the side that sticks out.
			if (!(barRect.Right < (float)plotRect.X) && !(barRect.Left > (float)plotRect.Right))
			{
				if (barRect.X < (float)plotRect.X)
				{
					barRect.Width -= (float)plotRect.X - barRect.X;
					barRect.X = plotRect.X;
				}
				else if (barRect.Right > (float)plotRect.Right)
				{
					barRect.Width -= barRect.Right - (float)plotRect.Right;
				}
				// A bar trimmed to less than about a third of its width is dropped. Example:
				// barWidth 31 gives a threshold of 10, so a remaining width of 8 (8+1 < 10) is
				// skipped.
				if (!(barRect.Width + 1f < (barWidth - 1f) / 3f))
				{
					if (!isZero)
					{
						// The fill colour comes from the series' colour scheme by group index, not
						// by series index.
						DrawDataBar(canvas, point, barRect, chart.GetPalette(series.GetColorScheme()).GetColor(groupIndex), zeroLine, valueAxis);
					}
					// Label record: group index, point index, bar rectangle, category axis, and a
					// flag that is true when the bar's centre lies above the zero line or the
					// value is zero on a non-reversed axis. The same flag later picks the top or
					// bottom edge for connectors.
					object[] labelInfo = new object[5]
					{
						groupIndex,
						i,
						barRect,
						categoryAxis,
						((!(barRect.Y + barRect.Height / 2f < zeroLine)) ? (value == 0.0 && !valueAxis.IsReversed()) : true)
					};
					// Hidden points still stack, draw and join series lines; they only get no
					// label.
					if (!point.IsHidden())
					{
						labels.Add(labelInfo);
					}
					if (series.HasSeriesLines())
					{
						currentLine.Add(barRect);
						currentLine.Add(((!(barRect.Y + barRect.Height / 2f < zeroLine)) ? (value == 0.0 && !valueAxis.IsReversed()) : true));
					}
				}
			}
			// Called for every point: an empty currentLine draws nothing and leaves previousLine
			// as it was, so the next recorded bar joins the last recorded one across skipped
			// points.
			DrawConnectorBetween(canvas, series, ref previousLine, currentLine);
		}
		return labels;
	}

	/// <summary>
	/// Draws a series line between the previous and current bars when both are recorded and the
	/// series has series lines. It then makes the current bar the previous one if it was recorded.
	/// Each entry is [RectangleF, bool top flag].
	/// </summary>
	private static void DrawConnectorBetween(IGraphicsCanvas canvas, ChartSeries2 series, ref ArrayList previousLine, ArrayList currentLine)
	{
		if (previousLine.Count > 0 && currentLine.Count > 0 && series.HasSeriesLines())
		{
			RectangleF previousRect = (RectangleF)previousLine[0];
			bool previousAtTop = (bool)previousLine[1];
			RectangleF currentRect = (RectangleF)currentLine[0];
			bool currentAtTop = (bool)currentLine[1];
			PointF start;
			PointF end;
			// Comparing X covers a reversed category axis. Left to right joins the previous bar's
			// right edge to the current bar's left edge, and right to left joins the opposite
			// edges; each flag chooses top or bottom.
			if (previousRect.X < currentRect.X)
			{
				start = ((!previousAtTop) ? new PointF(previousRect.Right, previousRect.Bottom) : new PointF(previousRect.Right, previousRect.Top));
				end = ((!currentAtTop) ? new PointF(currentRect.Left, currentRect.Bottom) : new PointF(currentRect.Left, currentRect.Top));
			}
			else
			{
				start = ((!previousAtTop) ? new PointF(previousRect.Left, previousRect.Bottom) : new PointF(previousRect.Left, previousRect.Top));
				end = ((!currentAtTop) ? new PointF(currentRect.Right, currentRect.Bottom) : new PointF(currentRect.Right, currentRect.Top));
			}
			LineRenderer.DrawConnector(canvas, start, end, series.GetDateAxis());
		}
		if (currentLine.Count > 0)
		{
			previousLine = currentLine;
		}
	}

	/// <summary>
	/// Column layout for the SelectionMode2.Value2 category type. Each category value is parsed as
	/// an integer, aligned to the axis base unit, and placed by its count of base units from the
	/// axis minimum. The loop runs over the category count rather than the point count, and nothing
	/// is drawn for indices whose point is null.
	/// </summary>
	private static ArrayList BuildIndexedColumnLayout(IGraphicsCanvas canvas, ChartSeries2 series, Rectangle plotRect)
	{
		ChartModel chart = series.GetChart();
		AccessLevel axisGroup = series.GetVisibilityState();
		ChartKind kind = ChartKind.StackedColumn;
		SeriesCollection2 seriesCollection = chart.GetSeriesCollection();
		int groupCount;
		float overlap = (float)series.GetOverlap() / 100f;
		float gapWidth = (float)series.GetGapWidth() / 100f;
		Axis valueAxis;
		Axis categoryAxis;
		ArrayList categories;
		if (axisGroup == AccessLevel.Value0)
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
			groupCount = seriesCollection.GetGroupCount(AccessLevel.Value0, kind);
			categories = ChartUtils.GetCategoryValues(chart.GetSeriesCollection().GetPrimaryCategories(), series.GetChart().IsDate1904());
		}
		else
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			groupCount = seriesCollection.GetGroupCount(AccessLevel.Value1, kind);
			categories = ChartUtils.GetCategoryValues(chart.GetSeriesCollection().GetSecondaryCategories(), series.GetChart().IsDate1904());
		}
		float zeroLine = 0f;
		// Here the zero line and all heights use the raw axis bounds with no logarithm step.
		zeroLine = ((!valueAxis.IsReversed()) ? ((float)plotRect.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height) : ((float)plotRect.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height));
		ArrayList labels = new ArrayList();
		int count = categories.Count;
		RankTier baseUnit = categoryAxis.GetBaseUnit();
		int min = (int)categoryAxis.GetMinimum();
		int max = (int)categoryAxis.GetMaximum();
		int slotCount = 0;
		// Slot count is the number of base units between the axis minimum and maximum, floored at
		// one on tick marks and one larger when categories sit between ticks.
		if (!categoryAxis.IsBetweenCategories() && !chart.IsBetweenCategories())
		{
			slotCount = AxisCalculator.GetUnitSpan(baseUnit, max, min, series.GetChart().IsDate1904());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		else
		{
			slotCount = AxisCalculator.GetUnitSpan(baseUnit, max, min, series.GetChart().IsDate1904()) + 1;
		}
		double slotWidth = (double)plotRect.Width / (double)slotCount;
		ArrayList previousLine = new ArrayList();
		for (int i = 0; i < count; i++)
		{
			DataPoint2 point = series.GetPoints().GetPoint(i);
			float barWidth = (float)(slotWidth / ((double)groupCount - (double)overlap * ((double)groupCount - 1.0) + (double)gapWidth));
			float overlapWidth = barWidth * overlap;
			float gapSize = barWidth * gapWidth;
			// int.Parse throws when a category's text is not an integer.
			int category = int.Parse(categories[i].ToString());
			category = AxisCalculator.AlignToUnit(baseUnit, category, series.GetChart().IsDate1904());
			// Example: slot width 20 and a category three units after the axis minimum give slotX
			// 60, or 50 with on-tick centring.
			int unitOffset = AxisCalculator.GetUnitSpan(baseUnit, category, min, series.GetChart().IsDate1904());
			float slotX = (float)(slotWidth * (double)unitOffset);
			if (!categoryAxis.IsBetweenCategories() && !chart.IsBetweenCategories())
			{
				slotX -= (float)(slotWidth / 2.0);
			}
			// Adds a one-pixel inset from the slot edge; on a reversed axis the position is
			// mirrored from the right edge, minus the bar width and the inset.
			float barX = ((!categoryAxis.IsReversed()) ? ((float)plotRect.X + slotX + gapSize / 2f + 1f) : ((float)plotRect.X + (float)plotRect.Width - slotX - gapSize / 2f - barWidth - 1f));
			IList stackedSeries = seriesCollection.GetSeriesByKind(axisGroup, kind);
			int seriesIndex = seriesCollection.GetSeriesIndex(series, axisGroup, kind);
			// A series not among this side's stacked columns stops the loop, and the labels
			// gathered so far are returned.
			if (seriesIndex == -1)
			{
				break;
			}
			int groupIndex = series.GetGroupIndex();
			// The series offset moves the bar right on a normal axis and left on a reversed one,
			// so series order is mirrored as well.
			barX = ((!categoryAxis.IsReversed()) ? (barX + (float)((double)seriesIndex * ((double)barWidth - (double)overlapWidth))) : (barX - (float)((double)seriesIndex * ((double)barWidth - (double)overlapWidth))));
			ArrayList currentLine = new ArrayList();
			// A null point skips all drawing and leaves currentLine empty.
			if (point != null)
			{
				double value = point.GetValue();
				double stackValue = value;
				if (value >= 0.0)
				{
					for (int j = 0; j < seriesIndex; j++)
					{
						DataPoint2 lowerPoint = ((ChartSeries2)stackedSeries[j]).GetPoints().GetPoint(i);
						if (lowerPoint != null)
						{
							double lowerValue = lowerPoint.GetValue();
							if (lowerValue > 0.0)
							{
								stackValue += lowerValue;
							}
						}
					}
				}
				else
				{
					for (int k = 0; k < seriesIndex; k++)
					{
						DataPoint2 lowerPoint = ((ChartSeries2)stackedSeries[k]).GetPoints().GetPoint(i);
						if (lowerPoint != null)
						{
							double lowerValue = lowerPoint.GetValue();
							if (lowerValue <= 0.0)
							{
								stackValue += lowerValue;
							}
						}
					}
				}
				float barHeight = (float)Math.Abs(value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
				float stackTop = (float)Math.Abs(stackValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
				bool isZero = false;
				if (barHeight == 0f)
				{
					isZero = true;
				}
				ErrorBar errorBar = series.GetErrorBarsPrimary();
				if (errorBar != null && errorBar.GetDisplayType() != AuthScheme.Value2)
				{
					PointF errorPoint = new PointF(barX + barWidth / 2f, zeroLine);
					double plusValue = 0.0;
					double minusValue = 0.0;
					float plusLength = 0f;
					float minusLength = 0f;
					if (errorBar != null)
					{
						switch (errorBar.GetValueType())
						{
						case NodeKind3.Value0:
							plusValue = ((errorBar.GetPlusValues().Count > i) ? errorBar.ToValue(errorBar.GetPlusValues()[i]) : 0.0);
							minusValue = ((errorBar.GetMinusValues().Count <= i) ? 0.0 : errorBar.ToValue(errorBar.GetMinusValues()[i]));
							break;
						case NodeKind3.Value1:
							plusValue = (minusValue = errorBar.GetAmount());
							break;
						case NodeKind3.Value2:
							plusValue = (minusValue = errorBar.GetAmount() * Math.Abs(value) / 100.0);
							break;
						}
						plusLength = (float)plusValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
						minusLength = (float)minusValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
						if (!valueAxis.IsReversed())
						{
							if (value < 0.0)
							{
								errorPoint.Y += stackTop;
							}
							else
							{
								errorPoint.Y -= stackTop;
							}
						}
						else if (value < 0.0)
						{
							errorPoint.Y -= stackTop;
						}
						else
						{
							errorPoint.Y += stackTop;
						}
					}
					errorBar.AddBar(errorPoint, plusLength, minusLength);
				}
				if (!valueAxis.IsReversed())
				{
					stackTop = ((!(value < 0.0)) ? (zeroLine - stackTop) : (zeroLine + stackTop - barHeight));
				}
				else if (value < 0.0)
				{
					stackTop = zeroLine - stackTop;
				}
				else
				{
					stackTop = zeroLine + stackTop - barHeight;
				}
				if (point.GetBorder().HasBorder())
				{
					barHeight -= 1f;
				}
				RectangleF barRect = new RectangleF(barX, stackTop, barWidth, barHeight + 1f);
				if (barRect.Y < (float)plotRect.Y)
				{
					barRect.Height -= (float)plotRect.Y - barRect.Y;
					barRect.Y = plotRect.Y;
				}
				if (barRect.Bottom > (float)(plotRect.Bottom + 1))
				{
					barRect.Height -= barRect.Bottom - (float)plotRect.Bottom;
				}
				if (!(barRect.Right < (float)plotRect.X) && !(barRect.Left > (float)plotRect.Right))
				{
					if (barRect.X < (float)plotRect.X)
					{
						barRect.Width -= (float)plotRect.X - barRect.X;
						barRect.X = plotRect.X;
					}
					else if (barRect.Right > (float)plotRect.Right)
					{
						barRect.Width -= barRect.Right - (float)plotRect.Right;
					}
					if (!(barRect.Width + 1f < (barWidth - 1f) / 3f))
					{
						if (!isZero)
						{
							DrawDataBar(canvas, point, barRect, chart.GetPalette(series.GetColorScheme()).GetColor(groupIndex), zeroLine, valueAxis);
						}
						object[] labelInfo = new object[5]
						{
							groupIndex,
							i,
							barRect,
							categoryAxis,
							((!(barRect.Y + barRect.Height / 2f < zeroLine)) ? (value == 0.0 && !valueAxis.IsReversed()) : true)
						};
						if (!point.IsHidden())
						{
							labels.Add(labelInfo);
						}
						if (series.HasSeriesLines())
						{
							currentLine.Add(barRect);
							currentLine.Add(((!(barRect.Y + barRect.Height / 2f < zeroLine)) ? (value == 0.0 && !valueAxis.IsReversed()) : true));
						}
					}
				}
			}
			DrawConnectorBetween(canvas, series, ref previousLine, currentLine);
		}
		return labels;
	}

	/// <summary>
	/// Lays out one stacked line series and draws its line, drop lines, error bars, high-low lines,
	/// up/down bars and markers. It returns label records of [groupIndex, point index, PointF,
	/// category axis]. axisBottom is the Y that drop lines run down to.
	/// </summary>
	internal static ArrayList BuildLineSeriesLayout(IGraphicsCanvas canvas, ChartSeries2 series, Rectangle plotRect, float axisBottom, int pointCount)
	{
		ArrayList labels = new ArrayList();
		ChartModel chart = series.GetChart();
		ChartKind[] kinds = new ChartKind[2]
		{
			ChartKind.StackedLine,
			ChartKind.StackedLineMarkers
		};
		AccessLevel axisGroup = series.GetVisibilityState();
		Axis valueAxis;
		Axis categoryAxis;
		if (axisGroup == AccessLevel.Value0)
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
		}
		else
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
		}
		// This category type is handed to ComputeColumnLayout instead.
		if (categoryAxis.GetCategoryType() == SelectionMode2.Value2)
		{
			return ComputeColumnLayout(canvas, series, plotRect, axisBottom);
		}
		float zeroLine = 0f;
		zeroLine = ((!valueAxis.IsReversed()) ? ((float)plotRect.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height) : ((float)plotRect.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height));
		SeriesCollection2 seriesCollection = chart.GetSeriesCollection();
		int seriesCount = seriesCollection.Count;
		float gapWidth = (float)series.GetGapWidth() / 100f;
		bool hasDropLines = series.HasDropLines();
		// Used below as the drop-line format, the high-low line format, the up-bar fill and the
		// down-bar fill, in that order.
		LegendFontSource dropLineFormat = series.GetCategoryAxis();
		LegendFontSource highLowFormat = series.GetValueAxis();
		BackgroundInfo upBarFill = series.GetFrame();
		BackgroundInfo downBarFill = series.GetPlotArea();
		int slotCount = 0;
		int categoryCount = pointCount;
		if (categoryAxis.HasFixedMaximum)
		{
			categoryCount = (int)categoryAxis.GetMaximum();
		}
		if (!categoryAxis.IsBetweenCategories() && !chart.IsBetweenCategories())
		{
			slotCount = categoryCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		else
		{
			slotCount = categoryCount;
		}
		double slotWidth = (double)plotRect.Width / (double)slotCount;
		// allLines keeps one point list per included series, with nulls for missing points so that
		// index m is category m in every list. currentPoints is the same for the requested series
		// only and feeds the markers.
		ArrayList allLines = new ArrayList();
		ArrayList currentPoints = new ArrayList();
		IList stackedSeries = seriesCollection.GetSeriesByKind(axisGroup, kinds);
		for (int i = 0; i < stackedSeries.Count; i++)
		{
			ChartSeries2 lineSeries = (ChartSeries2)stackedSeries[i];
			// In single-series mode only the requested series is processed. Otherwise other
			// stacked lines are included only when up/down bars or high-low lines need their
			// points, and they are positioned but not drawn.
			if (!(!chart.IsSingleSeriesMode() || lineSeries.Equals(series)))
			{
				continue;
			}
			if (!series.HasUpDownBars() && !series.HasHighLowLines() && !lineSeries.Equals(series))
			{
				continue;
			}
			// Index among the stacked lines, giving how many series lie below this one in the
			// stack.
			int seriesIndex = seriesCollection.GetSeriesIndex(lineSeries, axisGroup, kinds);
			int groupIndex = lineSeries.GetGroupIndex();
			Pen pen = null;
			ArrayList linePoints = new ArrayList();
			PointCollection points = lineSeries.GetPoints();
			for (int j = 0; j < pointCount; j++)
			{
				DataPoint2 point = points.GetPoint(j);
				if (point != null)
				{
					// A pen is built from each non-null point's border and the previous one
					// disposed, so the series line is drawn with the last non-null point's border.
					if (pen != null)
					{
						pen.Dispose();
					}
					pen = LineRenderer.CreatePen(point.GetBorder());
					// Points sit on slot boundaries plus one pixel; between-tick layout moves them
					// to the slot centre. Example: slot 50 and j 2 give 101, or 126 between ticks.
					double x = (float)slotWidth * (float)j + 1f;
					if (categoryAxis.IsBetweenCategories() || chart.IsBetweenCategories())
					{
						x += (float)(slotWidth / 2.0);
					}
					x = ((!categoryAxis.IsReversed()) ? ((float)plotRect.X + x) : ((float)plotRect.X + (float)plotRect.Width - x));
					double value = point.GetValue();
					double stackValue = value;
					// Same sign-separated stacking as the column layouts; y below is the pixel
					// distance from zero to the stack total.
					if (value >= 0.0)
					{
						for (int k = 0; k < seriesIndex; k++)
						{
							DataPoint2 lowerPoint = ((ChartSeries2)stackedSeries[k]).GetPoints().GetPoint(j);
							if (lowerPoint != null)
							{
								double lowerValue = lowerPoint.GetValue();
								if (lowerValue > 0.0)
								{
									stackValue += lowerValue;
								}
							}
						}
					}
					else
					{
						for (int l = 0; l < seriesIndex; l++)
						{
							DataPoint2 lowerPoint = ((ChartSeries2)stackedSeries[l]).GetPoints().GetPoint(j);
							if (lowerPoint != null)
							{
								double lowerValue = lowerPoint.GetValue();
								if (lowerValue <= 0.0)
								{
									stackValue += lowerValue;
								}
							}
						}
					}
					float y = (float)Math.Abs(stackValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
					ErrorBar errorBar = series.GetErrorBarsPrimary();
					if (errorBar != null && errorBar.GetDisplayType() != AuthScheme.Value2)
					{
						PointF errorPoint = new PointF((float)x, zeroLine);
						double plusValue = 0.0;
						double minusValue = 0.0;
						float plusLength = 0f;
						float minusLength = 0f;
						// A hidden point leaves both lengths at zero and adds no error bar.
						if (errorBar != null && !point.IsHidden())
						{
							switch (errorBar.GetValueType())
							{
							case NodeKind3.Value0:
								plusValue = ((errorBar.GetPlusValues().Count > j) ? errorBar.ToValue(errorBar.GetPlusValues()[j]) : 0.0);
								minusValue = ((errorBar.GetMinusValues().Count <= j) ? 0.0 : errorBar.ToValue(errorBar.GetMinusValues()[j]));
								break;
							case NodeKind3.Value1:
								plusValue = (minusValue = errorBar.GetAmount());
								break;
							case NodeKind3.Value2:
								plusValue = (minusValue = errorBar.GetAmount() * Math.Abs(value) / 100.0);
								break;
							}
							plusLength = (float)plusValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
							minusLength = (float)minusValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotRect.Height;
							if (!valueAxis.IsReversed())
							{
								if (value < 0.0)
								{
									errorPoint.Y += y;
								}
								else
								{
									errorPoint.Y -= y;
								}
							}
							else if (value < 0.0)
							{
								errorPoint.Y -= y;
							}
							else
							{
								errorPoint.Y += y;
							}
						}
						// Error bars belong to the requested series, so anchors computed for other
						// included series are not added.
						if (lineSeries.Equals(series) && !point.IsHidden())
						{
							errorBar.AddBar(errorPoint, plusLength, minusLength);
						}
					}
					// Positive totals go above zero (smaller Y) on a normal axis and below it on a
					// reversed one. Example: zero at 200 and a total of 60 at one unit per pixel
					// give Y 140.
					if (!valueAxis.IsReversed())
					{
						y = ((!(value < 0.0)) ? (zeroLine - y) : (zeroLine + y));
					}
					else if (value < 0.0)
					{
						y = zeroLine - y;
					}
					else
					{
						y = zeroLine + y;
					}
					PointF linePoint = new PointF((float)x, y);
					linePoints.Add(linePoint);
					if (lineSeries.Equals(series))
					{
						if (hasDropLines)
						{
							// Drop lines run straight down from the point to axisBottom.
							LineRenderer.DrawLine(canvas, (float)x, y, (float)x, axisBottom, dropLineFormat);
						}
						currentPoints.Add(linePoint);
						if (!point.IsHidden())
						{
							object[] labelInfo = new object[4] { groupIndex, j, linePoint, categoryAxis };
							labels.Add(labelInfo);
						}
					}
				}
				else
				{
					linePoints.Add(null);
					if (lineSeries.Equals(series))
					{
						currentPoints.Add(null);
					}
				}
			}
			if (lineSeries.Equals(series))
			{
				// With no non-null point no pen was made, so the series' own line format is used.
				if (pen == null)
				{
					pen = LineRenderer.CreatePen(lineSeries.GetPrimaryAxis());
				}
				DrawSeriesLine(canvas, lineSeries, linePoints, pen, plotRect);
			}
			if (pen != null)
			{
				pen.Dispose();
			}
			allLines.Add(linePoints);
		}
		// Second pass, per category: reads each included series' point at index m, skipping lists
		// with no point there.
		for (int m = 0; m < pointCount; m++)
		{
			bool hasHigh = false;
			bool hasLow = false;
			float high = 0f;
			float low = 0f;
			float lineX = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;
			for (int n = 0; n < allLines.Count; n++)
			{
				ArrayList line = (ArrayList)allLines[n];
				if (line.Count <= m || line[m] == null)
				{
					continue;
				}
				PointF linePoint2 = (PointF)line[m];
				lineX = linePoint2.X;
				// Screen Y grows downward, so high holds the largest Y and low the smallest; a
				// single point sets only high, and then no high-low line is drawn.
				if (!hasHigh)
				{
					high = linePoint2.Y;
					hasHigh = true;
				}
				else if (!hasLow)
				{
					if (high < linePoint2.Y)
					{
						low = high;
						high = linePoint2.Y;
						hasLow = true;
					}
					else
					{
						low = linePoint2.Y;
						hasLow = true;
					}
				}
				else
				{
					if (high < linePoint2.Y)
					{
						high = linePoint2.Y;
					}
					if (low > linePoint2.Y)
					{
						low = linePoint2.Y;
					}
				}
				// first comes from the list at index 0 and last from the final list. With one list
				// n is always 0, so hasLast stays false and no up/down bar is drawn. lineX ends as
				// the X of the last list that has a point.
				if (n == 0)
				{
					firstY = linePoint2.Y;
					hasFirst = true;
				}
				else if (n == allLines.Count - 1)
				{
					lastY = linePoint2.Y;
					hasLast = true;
				}
			}
			// ClipLine receives both endpoints by ref, and its result decides whether the line is
			// drawn.
			if (series.HasHighLowLines() & hasHigh & hasLow && ClipLine(valueAxis.GetClipBounds(), plotRect, ref lineX, ref high, ref lineX, ref low))
			{
				LineRenderer.DrawLine(canvas, lineX, high, lineX, low, highLowFormat);
			}
			if (series.HasUpDownBars() && hasFirst && hasLast)
			{
				// Up/down bars are one slot wide divided by one plus the gap fraction, truncated
				// to whole pixels: slot 50 with gap 150% gives 20.
				int barWidth = (int)((double)slotWidth / (1.0 + (double)gapWidth));
				RectangleF barRect = default(RectangleF);
				// firstY greater than lastY means the last series ends higher on screen than the
				// first, and the up-bar fill spans lastY to firstY. Otherwise the down-bar fill
				// spans firstY to lastY, with zero height when they are equal.
				if (!(firstY <= lastY))
				{
					barRect.Width = barWidth;
					barRect.Height = firstY - lastY;
					barRect.X = lineX - barRect.Width / 2f;
					barRect.Y = lastY;
					DrawFrameBackground(canvas, upBarFill, barRect);
				}
				else
				{
					barRect.Width = barWidth;
					barRect.Height = lastY - firstY;
					barRect.X = lineX - barRect.Width / 2f;
					barRect.Y = firstY;
					DrawFrameBackground(canvas, downBarFill, barRect);
				}
			}
		}
		// Markers use currentPoints, nulls included, and are drawn after all lines and bars.
		DrawSeriesMarkers(canvas, series, currentPoints, plotRect);
		return labels;
	}
}
