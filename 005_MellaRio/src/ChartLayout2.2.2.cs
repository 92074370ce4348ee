/*
 * Lays out and draws the vertical bars of one bar series along a category or date axis.
 * LayoutBarSegments works out each point's bar rectangle from the axis ranges, gap width and
 * overlap, and clips it to the plot area. It draws each bar through DrawBarSegment and collects an
 * object[5] record per kept bar: series index, point index, rectangle, category axis and an
 * above-baseline flag. RenderBarSegments later unpacks those records and passes each one to
 * PlaceLabel, so layout must run before labels are placed. DrawBarFill fills and outlines a cell
 * layout's rectangle.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout2
{
	private static ArrayList LayoutBarSegments(RenderContext2 context, ChartModel3 model, Rectangle plotArea, float baseline, double origin)
	{
		ChartModel4 chart = model.GetChart();
		_ = chart.GetSeriesCollection().Count;
		SeriesCollection seriesCollection = chart.GetSeriesCollection();
		LegendPosition axisGroup = model.GetAxisGroup();
		float overlap = 0f;
		float gapWidth = 1.5f;
		// Overlap and gap width are stored as percentages, so 50 and 150 become 0.5 and 1.5; with
		// no group found the defaults 0 and 1.5 apply.
		ChartModel3 group = chart.GetSeriesCollection().FindGroup(axisGroup);
		if (group != null)
		{
			overlap = group.GetOverlap() / 100f;
			gapWidth = group.GetGapWidth() / 100f;
		}

		ChartSeries2 categoryAxis;
		ChartSeries2 valueAxis;
		int barCount;
		ArrayList categories;
		if (axisGroup == LegendPosition.Primary)
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
			barCount = seriesCollection.CountBarSeries(LegendPosition.Primary);
			categories = AxisTickCalculator.FlattenNestedLists(chart.GetSeriesCollection().GetPrimaryCategories(), model.GetChart().IsDate1904());
		}
		else
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			barCount = seriesCollection.CountBarSeries(LegendPosition.Secondary);
			categories = AxisTickCalculator.FlattenNestedLists(chart.GetSeriesCollection().GetSecondaryCategories(), model.GetChart().IsDate1904());
		}

		// On a log axis the maximum, minimum and origin are all converted to log10 so that the
		// later height ratios stay linear in pixels.
		double maximum = valueAxis.IsLogScale() ? MathHelper.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
		double minimum = valueAxis.IsLogScale() ? MathHelper.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
		origin = valueAxis.IsLogScale() ? MathHelper.Log10(origin) : origin;

		ArrayList segments = new ArrayList();
		int categoryCount = categories.Count;
		AxisScale2 dateScale = categoryAxis.GetDateScale();
		int categoryMin = (int)categoryAxis.GetMinimum();
		int categoryMax = (int)categoryAxis.GetMaximum();
		int slotCount;
		// When bars sit between tick marks the category range needs one more slot than the date
		// difference, so a difference of 4 gives 5 slots; otherwise the difference is used, with
		// at least 1 slot to avoid dividing by zero.
		if (categoryAxis.IsCrossBetween() || chart.IsBetweenCategories())
		{
			slotCount = ChartRenderer4.GetDateDifference(dateScale, categoryMax, categoryMin, model.GetChart().IsDate1904()) + 1;
		}
		else
		{
			slotCount = ChartRenderer4.GetDateDifference(dateScale, categoryMax, categoryMin, model.GetChart().IsDate1904());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotWidth = (double)plotArea.Width / (double)slotCount;
		for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
		{
			DataPoint3 point = model.GetPoints().GetPoint(pointIndex);
			// Each slot holds barCount bars, reduced by the overlaps between neighbours, plus one
			// gap. For example, slotWidth 100, 2 bars, overlap 0 and gap 1.5 give 100 / 3.5 ≈
			// 28.6; with overlap 0.5 this becomes 100 / 3.0 ≈ 33.3.
			float barWidth = (float)(slotWidth / (barCount - overlap * (barCount - 1) + gapWidth));
			float overlapWidth = barWidth * overlap;
			float gapSize = barWidth * gapWidth;
			// Categories must be integer text once flattened; int.Parse throws a FormatException
			// otherwise.
			int category = int.Parse(categories[pointIndex].ToString());
			category = ChartRenderer4.TruncateDatePart(dateScale, category, model.GetChart().IsDate1904());
			int slot = ChartRenderer4.GetDateDifference(dateScale, category, categoryMin, model.GetChart().IsDate1904());
			float categoryOffset = (float)(slotWidth * slot);
			// When bars sit on the tick marks, the slot is shifted half a slot left so the bar
			// group centres on its tick.
			if (!categoryAxis.IsCrossBetween() && !chart.IsBetweenCategories())
			{
				categoryOffset -= (float)(slotWidth / 2d);
			}

			float left;
			if (!categoryAxis.IsReversed())
			{
				left = plotArea.X + categoryOffset + gapSize / 2f + 1f;
			}
			else
			{
				left = plotArea.X + plotArea.Width - categoryOffset - gapSize / 2f - barWidth - 1f;
			}

			// The series' position among the bar series of its axis group shifts the bar sideways
			// by one bar width minus the overlap. When the series is not found, the method returns
			// the segments gathered so far.
			int seriesOffset = seriesCollection.IndexOfSeries(model, axisGroup, new TokenKind[] { TokenKind.Bar });
			if (seriesOffset == -1)
			{
				return segments;
			}
			int seriesIndex = model.GetSeriesIndex();
			if (!categoryAxis.IsReversed())
			{
				left += seriesOffset * (barWidth - overlapWidth);
			}
			else
			{
				left -= seriesOffset * (barWidth - overlapWidth);
			}

			// Empty points are skipped only after their position is computed, so they still leave
			// their slot free.
			if (point == null || point.IsEmpty())
			{
				continue;
			}

			double value = point.GetValue();
			// Screen Y grows downward, so a value above the origin gives a negative height. With
			// origin 0, value 50, range 0 to 100 and a plot height of 200, the height is -100,
			// which becomes a 100 px bar whose top is 100 px above the baseline.
			float barHeight = (float)(origin - value) / (float)(maximum - minimum) * plotArea.Height;
			bool isZeroHeight = barHeight == 0f;

			BarSeries errorBars = model.GetErrorBars();
			// Only non-horizontal error bars are drawn here; their centre is moved from the
			// baseline to the bar's far end.
			if (errorBars != null && errorBars.GetDirection() != FlagKind.Horizontal)
			{
				PointF center = new PointF(left + barWidth / 2f, baseline);
				double plus = 0d;
				double minus = 0d;
				switch (errorBars.GetValueType())
				{
					case LabelMode.Custom:
						plus = errorBars.GetPlusValues().Count > pointIndex ? errorBars.ToDouble(errorBars.GetPlusValues()[pointIndex]) : 0d;
						minus = errorBars.GetMinusValues().Count > pointIndex ? errorBars.ToDouble(errorBars.GetMinusValues()[pointIndex]) : 0d;
						break;
					case LabelMode.Fixed:
						plus = errorBars.GetAmount();
						minus = plus;
						break;
					case LabelMode.Percentage:
						plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
						minus = plus;
						break;
				}
				// Error amounts are scaled by the same value range as the bar height.
				float plusHeight = (float)plus / (float)(maximum - minimum) * plotArea.Height;
				float minusHeight = (float)minus / (float)(maximum - minimum) * plotArea.Height;
				if (valueAxis.IsReversed())
				{
					center.Y -= barHeight;
				}
				else
				{
					center.Y += barHeight;
				}
				errorBars.AddErrorBar(center, plusHeight, minusHeight);
			}

			float top = baseline;
			if (valueAxis.IsReversed())
			{
				if (barHeight < 0f)
				{
					barHeight = -barHeight;
				}
				else
				{
					top -= barHeight;
				}
			}
			else if (barHeight < 0f)
			{
				barHeight = -barHeight;
				top -= barHeight;
			}

			// One extra pixel of height makes the bar reach the baseline.
			RectangleF barRect = new RectangleF(left, top, barWidth, barHeight + 1f);
			// The rectangle is clipped to the plot area. Bars lying wholly outside it horizontally
			// are dropped.
			if (barRect.Y < plotArea.Y)
			{
				barRect.Height -= plotArea.Y - barRect.Y;
				barRect.Y = plotArea.Y;
			}
			if (barRect.Bottom > plotArea.Bottom + 1)
			{
				barRect.Height -= barRect.Bottom - plotArea.Bottom;
			}
			if (!(barRect.Right >= plotArea.X) || !(barRect.Left <= plotArea.Right))
			{
				continue;
			}
			if (barRect.X < plotArea.X)
			{
				barRect.Width -= plotArea.X - barRect.X;
				barRect.X = plotArea.X;
			}
			else if (barRect.Right > plotArea.Right)
			{
				barRect.Width -= barRect.Right - plotArea.Right;
			}
			// Bars clipped to slivers are dropped. With barWidth 28, the width plus 1 must be at
			// least 9.
			if (!(barRect.Width + 1f >= (barWidth - 1f) / 3f))
			{
				continue;
			}

			// Zero-height bars are not drawn but are still recorded, so their labels can still be
			// placed.
			if (!isZeroHeight)
			{
				DrawBarSegment(context, point, barRect, chart.GetPalette(model.GetStyle()).GetColor(seriesIndex), baseline, valueAxis);
			}

			object[] segment = new object[5];
			bool isAbove;
			// A zero value counts as above the baseline unless the value axis is reversed.
			if (barRect.Y < baseline)
			{
				isAbove = true;
			}
			else if (value == 0d)
			{
				isAbove = !valueAxis.IsReversed();
			}
			else
			{
				isAbove = false;
			}
			segment[0] = seriesIndex;
			segment[1] = pointIndex;
			segment[2] = barRect;
			segment[3] = categoryAxis;
			segment[4] = isAbove;
			segments.Add(segment);
		}
		return segments;
	}

	/// <summary>
	/// Records the bounds on a point that has a fill or a visible border. The bar is filled,
	/// inverted when it extends more than 2 px past the baseline on the negative side and
	/// invert-if-negative is set. The border is then drawn inside the bar, and an optional black
	/// shadow line is drawn on the right and bottom edges.
	/// </summary>
	private static void DrawBarSegment(RenderContext2 context, DataPoint3 point, RectangleF bounds, Color color, float baseline, ChartSeries2 valueAxis)
	{
		if (point.GetFill().GetFillType() != 0 || point.GetBorder().IsVisible())
		{
			point.SetBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
		}
		// Bars narrower than 10 px get a whole-pixel X.
		if (bounds.Width < 10f)
		{
			bounds.X = (int)bounds.X;
		}

		bool invertIfNegative = point.GetParent().GetOwner().GetFill().InvertIfNegative();
		// A point with its own non-automatic fill overrides the invert setting inherited from its
		// owner.
		if (!point.GetFill().IsAutomatic)
		{
			invertIfNegative = point.GetFill().InvertIfNegative();
		}

		bool isNegative = false;
		if (bounds.Bottom - 2f > baseline && invertIfNegative && !valueAxis.IsReversed())
		{
			isNegative = true;
		}
		else if (bounds.Y + 2f < baseline && invertIfNegative && valueAxis.IsReversed())
		{
			isNegative = true;
		}

		if (point.GetFill().GetFillType() != 0)
		{
			using (Brush brush = BrushFactory.CreateBrush(point.GetFill(), bounds, isNegative))
			{
				// The fill is raised half a pixel before drawing.
				bounds.Y -= 0.5f;
				context.FillRectangle(brush, bounds);
			}
		}

		// The border is shrunk by half its stroke width, but only when the bar is larger than that
		// amount.
		if (bounds.Width > point.GetBorder().GetStroke().GetWidth() / 2d)
		{
			bounds.Width -= (float)(point.GetBorder().GetStroke().GetWidth() / 2d);
		}
		if (bounds.Height > point.GetBorder().GetStroke().GetWidth() / 2d)
		{
			bounds.Height -= (float)point.GetBorder().GetStroke().GetWidth() / 2f;
		}
		LineRenderer.DrawRectangle(context, bounds, point.GetBorder());
		// A bar whose bottom lies less than 2 px below the baseline gets no bottom shadow edge.
		bool touchesBaseline = bounds.Bottom - 2f < baseline;

		if (!point.HasShadow())
		{
			return;
		}
		if (point.GetFill().GetFillType() == 0 && point.GetBorder().GetStyle() == 0)
		{
			return;
		}

		using (Pen pen = new Pen(Color.Black, 2f))
		{
			int offset = 2;
			int depth = 1;
			GraphicsPath path = new GraphicsPath();
			path.AddLine(bounds.Right + depth, bounds.Y + offset, bounds.Right + depth, bounds.Bottom + depth);
			if (!touchesBaseline)
			{
				path.AddLine(bounds.X + offset, bounds.Bottom + depth, bounds.Right + depth, bounds.Bottom + depth);
			}
			context.DrawPath(pen, path);
		}
	}

	/// <summary>
	/// Fills the rectangle with the layout's fill, then draws its visible border reduced by half
	/// the stroke width, at least 1 px high.
	/// </summary>
	private static void DrawBarFill(RenderContext2 context, CellLayout layout, RectangleF bounds)
	{
		if (layout.GetSizer().GetFillType() != 0)
		{
			using (Brush brush = BrushFactory.CreateBrush(layout.GetSizer(), bounds))
			{
				context.FillRectangle(brush, bounds);
			}
		}
		if (!layout.GetBorder().IsVisible())
		{
			return;
		}
		if (bounds.Width > layout.GetBorder().GetStroke().GetWidth() / 2d)
		{
			bounds.Width -= (float)layout.GetBorder().GetStroke().GetWidth() / 2f;
		}
		if (bounds.Height < 1f)
		{
			bounds.Height = 1f;
		}
		LineRenderer.DrawRectangle(context, bounds, layout.GetBorder());
	}

	/// <summary>
	/// Unpacks each object[5] record made by LayoutBarSegments in the same slot order and passes it
	/// to PlaceLabel, along with a size scaled by the chart zoom.
	/// </summary>
	internal static void RenderBarSegments(RenderContext2 context, ChartModel4 chart, ArrayList segments)
	{
		for (int index = 0; index < segments.Count; index++)
		{
			object[] segment = (object[])segments[index];
			int seriesIndex = (int)segment[0];
			int pointIndex = (int)segment[1];
			RectangleF bounds = (RectangleF)segment[2];
			ChartSeries2 axis = (ChartSeries2)segment[3];
			bool isAbove = (bool)segment[4];
			int scaledSize = (int)(chart.GetZoom() * MathHelper.ScaleFactor);
			PlaceLabel(context, axis, seriesIndex, pointIndex, bounds, isAbove, scaledSize);
		}
	}
}
