/*
 * Draws a vertical date axis: the axis line, a second line where the other axis crosses, labels
 * centred in date slots, and tick marks. DrawLabels works out the crossing offset from the value
 * range, draws both lines, places each label, then hands the offset to DrawDateTickMarks. Both
 * tick methods run their body at the edge point. If the offset is positive, they move points[0].X
 * by it and run once more. DrawSeries spaces its ticks by a fixed division count instead of date
 * units.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
	private static void DrawLabels(RenderContext3 context, AxisScale scale)
	{
		ChartData2 chartData = scale.GetChartData();
		LayoutMetrics metrics = chartData.GetMetrics();
		PointF[] points = EdgePoints.GetPoints(chartData);
		EdgePoints.Update(chartData);
		double distance;
		if (chartData.GetValueRange().IsReversed())
		{
			distance = chartData.GetValueRange().GetMaximum() - chartData.GetValueRange().GetCrossesAt();
		}
		else
		{
			distance = chartData.GetValueRange().GetCrossesAt() - chartData.GetValueRange().GetMinimum();
		}
		// The crossing distance is scaled by the plotted width. For example, a range of 0 to 10
		// that crosses at 4 with width 200 gives 4 / 10 * 200 = 80 pixels.
		int offset = (int)(distance / (chartData.GetValueRange().GetMaximum() - chartData.GetValueRange().GetMinimum()) * chartData.GetMetrics().GetWidth());
		LineDrawer.DrawLine(context, points[0].X, points[0].Y, points[0].X, points[0].Y - chartData.GetMetrics().GetHeight(), scale.GetLineStyle());
		if (offset > 0)
		{
			LineDrawer.DrawLine(context, points[0].X + offset, points[0].Y, points[0].X + offset, points[0].Y - chartData.GetMetrics().GetHeight(), scale.GetLineStyle());
		}
		if (scale.GetLabelPosition() == LayoutMode2.NextToAxis)
		{
			// With labels next to the axis, later label X positions follow the crossing line
			// instead of the edge.
			points[0].X += offset;
		}
		ArrayList labels = scale.Labels;
		float indent = scale.GetTextStyle().GetIndent();
		float halfHeight = scale.LabelHeight / 2f;
		TextAlignment horizontalAlignment = TextAlignment.Right;
		float labelX = points[0].X - scale.LabelWidth - indent;
		TextStyle style = scale.GetTextStyle();
		ArrayList items = chartData.GetLabelSource().GetItems();
		int maximum = (int)scale.GetMaximum();
		int minimum = (int)scale.GetMinimum();
		Affine2D baseUnit = scale.GetBaseUnit();
		// There is one slot per base unit from minimum to maximum inclusive. A date difference of
		// 9 gives 10 slots, so a height of 200 yields slots 20 pixels tall.
		int slotCount = GetDateDifference(baseUnit, maximum, minimum, chartData.Uses1904Dates()) + 1;
		float slotHeight = metrics.GetHeight() / slotCount;
		for (int index = 0; index < labels.Count; index++)
		{
			// Labels must parse as integers (date serials); any other text throws FormatException.
			int value = int.Parse(scale.Labels[index].ToString());
			int position = GetDateDifference(baseUnit, value, minimum, chartData.Uses1904Dates());
			// Labels sit at slot centres. Position 3 with 20-pixel slots gives 3 * 20 + 10 = 70
			// pixels along the axis.
			float centerOffset = slotHeight * position;
			centerOffset += slotHeight / 2f;
			float labelY;
			// A reversed scale measures the offset down from the top edge; otherwise it measures
			// up from the bottom point.
			if (scale.IsReversed())
			{
				labelY = points[0].Y - metrics.GetHeight() + centerOffset;
			}
			else
			{
				labelY = points[0].Y - centerOffset;
			}
			// The position is computed for every label, but only every interval-th label is drawn.
			// An interval of zero would throw DivideByZeroException.
			if (scale.GetLabelPosition() == LayoutMode2.None || index % scale.GetLabelInterval() != 0)
			{
				continue;
			}
			Color color = style.GetColor();
			string text = FormatCellValue(scale, (object)value);
			color = TextFormatter.ApplyFormat((object)value, style.GetNumberFormat(), color);
			// When linked to source, the first item whose date serial equals this value replaces
			// the text and colour with its own number format.
			if (style.IsLinkedToSource() && chartData.GetLabelSource().HasCustomFormats)
			{
				foreach (LabelItem item in items)
				{
					if (LayoutCalculator.ToDateSerial(item.GetValue(), chartData.Uses1904Dates()) == value)
					{
						string numberFormat = item.GetNumberFormat();
						bool linkedToSource = item.IsLinkedToSource();
						text = TextFormatter.ApplyFormat(chartData.GetFormatSettings(), (object)value, numberFormat, linkedToSource);
						color = TextFormatter.ApplyFormat((object)value, numberFormat, color);
						break;
					}
				}
			}
			// The box ends indent pixels left of the axis and is centred vertically on labelY, and
			// its text is right-aligned.
			RectangleF bounds = new RectangleF(labelX, labelY - halfHeight, scale.LabelWidth, scale.LabelHeight);
			DrawAlignedText(context, Rectangle.Round(bounds), text, style.GetRotation(), style.GetFont(), color, horizontalAlignment, TextAlignment.Middle);
		}
		DrawDateTickMarks(context, offset, scale);
	}

	private static void DrawSeries(RenderContext3 context, AxisScale scale, int offset, int divisions)
	{
		ChartData2 chartData = scale.GetChartData();
		LayoutMetrics metrics = chartData.GetMetrics();
		// Nothing is drawn unless at least one tick kind is set and the axis line is visible.
		if (scale.GetMajorTickMark() == EdgeKind.None && scale.GetMinorTickMark() == EdgeKind.None)
		{
			return;
		}
		if (!scale.GetLineStyle().IsVisible())
		{
			return;
		}
		PointF[] points = EdgePoints.GetPoints(chartData);
		// Runs at most twice: once at the edge point, and once at the crossing offset if that is
		// positive.
		while (true)
		{
			bool majorInside = false;
			bool majorOutside = false;
			switch (scale.GetMajorTickMark())
			{
				case EdgeKind.Cross:
					majorInside = true;
					majorOutside = true;
					break;
				case EdgeKind.Inside:
					majorInside = true;
					break;
				case EdgeKind.Outside:
					majorOutside = true;
					break;
			}
			bool minorInside = false;
			bool minorOutside = false;
			switch (scale.GetMinorTickMark())
			{
				case EdgeKind.Cross:
					minorInside = true;
					minorOutside = true;
					break;
				case EdgeKind.Inside:
					minorInside = true;
					break;
				case EdgeKind.Outside:
					minorOutside = true;
					break;
			}
			PointF start;
			PointF end;
			if (scale.IsReversed())
			{
				start = new PointF(points[0].X, points[0].Y - metrics.GetHeight());
				end = new PointF(points[0].X, points[0].Y);
			}
			else
			{
				start = new PointF(points[0].X, points[0].Y);
				end = new PointF(points[0].X, points[0].Y - metrics.GetHeight());
			}
			// Step is negative for a normal axis, because screen Y decreases upward.
			float step = (end.Y - start.Y) / divisions;
			float axisX = start.X;
			float y = start.Y;
			// Y is accepted between the ends in either direction, or when it rounds to an end, so
			// float drift does not drop the final tick.
			while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y) || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
			{
				if (majorInside)
				{
					LineDrawer.DrawLine(context, axisX, y, axisX + scale.GetMajorTickLength(), y, scale.GetLineStyle());
				}
				if (majorOutside)
				{
					LineDrawer.DrawLine(context, axisX - scale.GetMajorTickLength(), y, axisX, y, scale.GetLineStyle());
				}
				// Each minor tick goes halfway back toward the previous major tick and is kept
				// only if it lies on the axis. It uses the major tick length.
				float minorY = y - scale.GetTickSpacing() * step / 2f;
				if ((start.Y <= minorY && minorY <= end.Y) || (start.Y >= minorY && minorY >= end.Y) || Math.Round(minorY) == Math.Round(start.Y) || Math.Round(minorY) == Math.Round(end.Y))
				{
					if (minorInside)
					{
						LineDrawer.DrawLine(context, axisX, minorY, axisX + scale.GetMajorTickLength(), minorY, scale.GetLineStyle());
					}
					if (minorOutside)
					{
						LineDrawer.DrawLine(context, axisX - scale.GetMajorTickLength(), minorY, axisX, minorY, scale.GetLineStyle());
					}
				}
				y += scale.GetTickSpacing() * step;
			}
			// After the loop, one more minor tick may go half a spacing behind the overshooting y,
			// again only if it lands on the axis.
			if (scale.GetTickSpacing() * step > end.Y - start.Y)
			{
				float lastMinorY = y - scale.GetTickSpacing() * step / 2f;
				if ((start.Y <= lastMinorY && lastMinorY <= end.Y) || (start.Y >= lastMinorY && lastMinorY >= end.Y) || Math.Round(lastMinorY) == Math.Round(start.Y) || Math.Round(lastMinorY) == Math.Round(end.Y))
				{
					if (minorInside)
					{
						LineDrawer.DrawLine(context, axisX, lastMinorY, axisX + scale.GetMajorTickLength(), lastMinorY, scale.GetLineStyle());
					}
					if (minorOutside)
					{
						LineDrawer.DrawLine(context, axisX - scale.GetMajorTickLength(), lastMinorY, axisX, lastMinorY, scale.GetLineStyle());
					}
				}
			}
			// The second pass repeats the ticks on the crossing line; zeroing offset ends the loop
			// after it.
			if (offset <= 0)
			{
				return;
			}
			points[0].X += offset;
			offset = 0;
		}
	}

	private static void DrawDateTickMarks(RenderContext3 context, int offset, AxisScale scale)
	{
		ChartData2 chartData = scale.GetChartData();
		LayoutMetrics metrics = chartData.GetMetrics();
		if (scale.GetMajorTickMark() == EdgeKind.None && scale.GetMinorTickMark() == EdgeKind.None)
		{
			return;
		}
		if (!scale.GetLineStyle().IsVisible())
		{
			return;
		}
		PointF[] points = EdgePoints.GetPoints(chartData);
		while (true)
		{
			bool majorInside = false;
			bool majorOutside = false;
			switch (scale.GetMajorTickMark())
			{
				case EdgeKind.Cross:
					majorInside = true;
					majorOutside = true;
					break;
				case EdgeKind.Inside:
					majorInside = true;
					break;
				case EdgeKind.Outside:
					majorOutside = true;
					break;
			}
			PointF start;
			PointF end;
			if (scale.IsReversed())
			{
				start = new PointF(points[0].X, points[0].Y - metrics.GetHeight());
				end = new PointF(points[0].X, points[0].Y);
			}
			else
			{
				start = new PointF(points[0].X, points[0].Y);
				end = new PointF(points[0].X, points[0].Y - metrics.GetHeight());
			}
			Affine2D baseUnit = scale.GetBaseUnit();
			double span;
			// A date category axis counts base-unit slots inclusively, matching the label slots;
			// any other axis uses the raw value span.
			if (scale.GetAxisType() == 0 && scale.GetDirection() == Direction.Date)
			{
				span = GetDateDifference(baseUnit, (int)scale.GetMaximum(), (int)scale.GetMinimum(), chartData.Uses1904Dates()) + 1;
			}
			else
			{
				span = scale.GetMaximum() - scale.GetMinimum();
			}
			// This is the number of pixels per unit, signed in the same direction as the axis.
			float unitLength = (float)((end.Y - start.Y) / span);
			float axisX = start.X;
			float y = start.Y;
			while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y) || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
			{
				if (majorInside)
				{
					LineDrawer.DrawLine(context, axisX, y, axisX + scale.GetMajorTickLength(), y, scale.GetLineStyle());
				}
				if (majorOutside)
				{
					LineDrawer.DrawLine(context, axisX - scale.GetMajorTickLength(), y, axisX, y, scale.GetLineStyle());
				}
				// This is the number of base units covered by one major unit added to the minimum.
				// It does not change between iterations, so ticks are evenly spaced.
				int majorSpan = GetDateDifference(baseUnit, AddDateUnits(scale.GetBaseUnit(), scale.GetMajorUnitScale(), (int)scale.GetMajorUnit(), (int)scale.GetMinimum(), chartData.Uses1904Dates()), (int)scale.GetMinimum(), chartData.Uses1904Dates());
				// A zero or negative span would never advance y, so the loop stops instead of
				// repeating forever.
				if (majorSpan <= 0)
				{
					break;
				}
				y += unitLength * majorSpan;
			}
			bool minorInside = false;
			bool minorOutside = false;
			switch (scale.GetMinorTickMark())
			{
				case EdgeKind.Cross:
					minorInside = true;
					minorOutside = true;
					break;
				case EdgeKind.Inside:
					minorInside = true;
					break;
				case EdgeKind.Outside:
					minorOutside = true;
					break;
			}
			// The minor pass restarts from the axis start and uses the minor unit and minor tick
			// length.
			axisX = start.X;
			y = start.Y;
			while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y) || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
			{
				if (minorInside)
				{
					LineDrawer.DrawLine(context, axisX, y, axisX + scale.GetMinorTickLength(), y, scale.GetLineStyle());
				}
				if (minorOutside)
				{
					LineDrawer.DrawLine(context, axisX - scale.GetMinorTickLength(), y, axisX, y, scale.GetLineStyle());
				}
				// Like the major span, a non-positive minor span ends this pass.
				int minorSpan = GetDateDifference(baseUnit, AddDateUnits(scale.GetBaseUnit(), scale.GetMinorUnitScale(), (int)scale.GetMinorUnit(), (int)scale.GetMinimum(), chartData.Uses1904Dates()), (int)scale.GetMinimum(), chartData.Uses1904Dates());
				if (minorSpan <= 0)
				{
					break;
				}
				y += unitLength * minorSpan;
			}
			// As in DrawSeries, a positive offset triggers a single repeat on the crossing line.
			if (offset <= 0)
			{
				return;
			}
			points[0].X += offset;
			offset = 0;
		}
	}
}
