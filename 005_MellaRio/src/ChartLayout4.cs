/*
 * Lays out and draws data labels for horizontal bar series, with categories along the height and
 * values along the width. LayoutLabels turns each non-blank, visible point into a pixel rectangle
 * and records error bars and point, fill and border bounds along the way. It returns a list of
 * four-element object arrays (series index, point index, rectangle, direction flag). DrawLabels
 * unpacks that list and hands each entry to DrawLabel, which places the text beside or inside its
 * bar and renders it. LayoutLabels must therefore run first.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout4
{
	internal static ArrayList LayoutLabels(RenderContext2 context, ChartModel chart, DataSeries series, Rectangle bounds, float origin, double crossValue, int categoryCount)
	{
		// The axis group selects both axes and which bar series are counted, so bars are sized
		// only against series in the same group.
		LegendPosition axisGroup = series.AxisGroup();
		TokenKind chartType = TokenKind.Bar;
		SeriesCollection2 seriesList = chart.GetSeries();
		AxisScale categoryAxis;
		AxisScale valueAxis;
		int seriesCount;

		if (axisGroup == LegendPosition.Primary)
		{
			categoryAxis = chart.PrimaryCategoryAxis();
			valueAxis = chart.PrimaryValueAxis();
			seriesCount = seriesList.CountSeries(LegendPosition.Primary, TokenKind.Bar);
		}
		else
		{
			categoryAxis = chart.SecondaryCategoryAxis();
			valueAxis = chart.SecondaryValueAxis();
			seriesCount = seriesList.CountSeries(LegendPosition.Secondary, TokenKind.Bar);
		}
		// Date category axes are laid out by LayoutBarRows, and the rest of this method is
		// skipped.
		if (categoryAxis.GetAxisType() == LabelPosition2.Date)
		{
			return LayoutBarRows(context, chart, series, bounds, origin, crossValue);
		}
		// On a log axis the limits and the crossing value all move into transformed space, so the
		// pixel ratio below stays linear.
		double maximum = valueAxis.IsLogScale() ? valueAxis.TransformValue(valueAxis.Maximum()) : valueAxis.Maximum();
		double minimum = valueAxis.IsLogScale() ? valueAxis.TransformValue(valueAxis.Minimum()) : valueAxis.Minimum();
		crossValue = valueAxis.IsLogScale() ? valueAxis.TransformValue(crossValue) : crossValue;
		// Overlap and gap width arrive as percentages: 50 becomes 0.5.
		float overlap = series.Overlap() / 100f;
		float gapWidth = series.GapWidth() / 100f;
		ArrayList result = new ArrayList();
		int divisions;
		// Between tick marks each category owns a full band; on tick marks n categories span n-1
		// intervals, with a floor of one so a single category can't divide by zero.
		if (categoryAxis.IsBetweenCategories() || chart.UsesCategoryBands())
		{
			divisions = categoryCount;
		}
		else
		{
			divisions = categoryCount - 1;
			if (divisions == 0)
			{
				divisions = 1;
			}
		}
		double categoryHeight = (double)bounds.Height / divisions;
		// The position among bar series of this group picks the bar's slot in its band; a series
		// not found gets no labels.
		int seriesIndex = seriesList.IndexOfSeries(series, axisGroup, new TokenKind[] { chartType });
		if (seriesIndex == -1)
		{
			return new ArrayList();
		}
		int index = series.Index();
		DataPointCollection points = series.Points();
		for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
		{
			DataPoint2 point = points.GetPoint(pointIndex);
			// A band holds seriesCount bars, minus shared overlaps, plus one gap. Example: band
			// 100, two series, overlap 0, gap 1.5 gives 100 / 3.5 ≈ 28.6 per bar and a gap of
			// about 42.9 split above and below; the second series starts 28.6 further in.
			float barHeight = (float)categoryHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			float offset = seriesIndex * (barHeight - overlapHeight);
			float top = (float)categoryHeight * pointIndex + gapHeight / 2f + offset;
			// On tick marks the bars move back half a band so they center on the tick.
			if (!categoryAxis.IsBetweenCategories() && !chart.UsesCategoryBands())
			{
				top -= (float)(categoryHeight / 2d);
			}
			// Unreversed, the offset counts up from the bottom edge, so the first category is
			// lowest.
			if (categoryAxis.IsReversed())
			{
				top = bounds.Y + top;
			}
			else
			{
				top = bounds.Y + bounds.Height - top - barHeight;
			}
			// Blank points are skipped only after top is computed, so later points keep their
			// slots.
			if (point == null || point.IsBlank())
			{
				continue;
			}
			double value = point.Value();
			// Length is signed, and a value above the crossing value gives a negative number.
			// Example: cross 0, value 50, range 100, width 200 gives -100.
			float length = (float)(crossValue - value) / (float)(maximum - minimum) * bounds.Width;
			bool isZero = length == 0f;
			SeriesErrorBars errorBars = series.ErrorBars();
			if (errorBars != null)
			{
				// The anchor starts at the origin at the bar's vertical middle and moves to the
				// bar's end using the still-signed length.
				PointF anchor = new PointF(origin, top + barHeight / 2f);
				double plusValue = 0d;
				double minusValue = 0d;
				switch (errorBars.ValueMode())
				{
				case LabelMode.Custom:
					// Custom lists shorter than the point list give zero for the missing points.
					plusValue = errorBars.PlusValues().Count > pointIndex ? errorBars.ToDouble(errorBars.PlusValues()[pointIndex]) : 0d;
					minusValue = errorBars.MinusValues().Count > pointIndex ? errorBars.ToDouble(errorBars.MinusValues()[pointIndex]) : 0d;
					break;
				case LabelMode.Fixed:
					plusValue = errorBars.Amount();
					minusValue = plusValue;
					break;
				case LabelMode.Percentage:
					plusValue = errorBars.Amount() * Math.Abs(value) / 100d;
					minusValue = plusValue;
					break;
				}
				float plusLength = (float)plusValue / (float)(maximum - minimum) * bounds.Width;
				float minusLength = (float)minusValue / (float)(maximum - minimum) * bounds.Width;
				if (valueAxis.IsReversed())
				{
					anchor.X += length;
				}
				else
				{
					anchor.X -= length;
				}
				errorBars.AddBar(anchor, plusLength, minusLength);
			}
			// The sign is folded into position: unreversed, a value above the crossing value
			// extends right from the origin and one below extends left; a reversed axis mirrors
			// this.
			float left = origin;
			if (valueAxis.IsReversed())
			{
				if (length < 0f)
				{
					length = -length;
					left -= length;
				}
			}
			else
			{
				if (length < 0f)
				{
					length = -length;
				}
				else
				{
					left -= length;
				}
			}
			RectangleF rect = new RectangleF(left, top, length + 1f, barHeight);
			if (rect.X < bounds.X)
			{
				rect.Width -= bounds.X - rect.X;
				rect.X = bounds.X;
			}
			if (rect.Right > bounds.Right + 1)
			{
				rect.Width -= rect.Right - bounds.Right;
			}
			// Bars wholly above or below the plot are dropped; partly visible ones are trimmed.
			if (rect.Bottom < bounds.Y || rect.Y > bounds.Bottom)
			{
				continue;
			}
			if (rect.Y < bounds.Y)
			{
				rect.Height -= bounds.Y - rect.Y;
				rect.Y = bounds.Y;
			}
			if (rect.Bottom > bounds.Bottom)
			{
				rect.Height -= rect.Bottom - bounds.Bottom;
			}
			// A bar trimmed to under about a third of its height is dropped. Example: barHeight 28
			// needs a trimmed height of at least 8.
			if (rect.Height + 1f < (barHeight - 1f) / 3f)
			{
				continue;
			}
			if (!isZero)
			{
				ClampLabelRect(context, point, rect, origin, valueAxis);
			}
			object[] item = new object[4];
			bool positive;
			// A zero value takes its direction from whether the value axis is reversed.
			if (rect.X < origin)
			{
				positive = false;
			}
			else if (value != 0d)
			{
				positive = true;
			}
			else
			{
				positive = !valueAxis.IsReversed();
			}
			// This is the series' own index, which DrawLabels looks up in the whole series list,
			// not the bar-only position used for layout.
			item[0] = index;
			item[1] = pointIndex;
			item[2] = rect;
			item[3] = positive;
			result.Add(item);
		}
		return result;
	}

	/// <summary>
	/// Point bounds are set only for a point with a fill or a visible border. The border rectangle
	/// is narrowed by half the border width; RectangleF is a struct, so this stays local.
	/// </summary>
	private static void ClampLabelRect(RenderContext2 context, DataPoint2 point, RectangleF rect, float origin, AxisScale valueAxis)
	{
		if (point.Fill().FillType() != 0 || point.Border().IsVisible())
		{
			point.SetBounds(new RectangleF(rect.X, rect.Y, rect.Width, rect.Height));
		}
		ChartLayout.ApplyPointLayout(point);
		if (point.Fill().FillType() != 0)
		{
			point.Fill().SetBounds(rect);
		}
		rect.Width -= point.Border().Width() / 2f;
		rect.Height -= point.Border().Width() / 2f;
		point.Border().SetBounds(rect);
	}

	internal static void DrawLabels(RenderContext2 context, ChartModel chart, Rectangle bounds, ArrayList items)
	{
		if (ShapeGeometry2.IsEmptyRect(bounds))
		{
			return;
		}
		SeriesCollection2 seriesList = chart.GetSeries();
		for (int index = 0; index < items.Count; index++)
		{
			object[] item = (object[])items[index];
			int seriesIndex = (int)item[0];
			int pointIndex = (int)item[1];
			RectangleF rect = (RectangleF)item[2];
			bool positive = (bool)item[3];
			DataSeries series = seriesList.ItemAt(seriesIndex);
			// The group's category axis is what gets passed on as the axis argument.
			AxisScale valueAxis = series.AxisGroup() == LegendPosition.Primary ? chart.PrimaryCategoryAxis() : chart.SecondaryCategoryAxis();
			DrawLabel(context, valueAxis, seriesList, seriesIndex, pointIndex, rect, positive, bounds.Width);
		}
	}

	private static void DrawLabel(RenderContext2 context, AxisScale valueAxis, SeriesCollection2 seriesList, int seriesIndex, int pointIndex, RectangleF rect, bool positive, int width)
	{
		seriesList.ItemAt(seriesIndex);
		SliceLabel label = seriesList.ItemAt(seriesIndex).Points().GetPoint(pointIndex).DataLabel();
		SizeF size = CellRenderer3.MeasureText(context, valueAxis, seriesList, seriesIndex, pointIndex, width);
		float x = 0;
		float y = rect.Y + (rect.Height - size.Height) / 2;
		int shift = 0;
		LabelPosition position = label.Position();
		if (position == LabelPosition.Auto)
		{
			position = CellRenderer3.GetCodeCategory(seriesList.ItemAt(seriesIndex).ChartType());
		}
		// Positive bars grow right, so inside-base text hugs the left edge and the default places
		// it past the right edge; negative bars mirror this.
		switch (position)
		{
		case LabelPosition.Center:
			x = rect.X + rect.Width / 2 - size.Width / 2;
			break;
		case LabelPosition.InsideBase:
			if (positive)
			{
				x = rect.X;
				shift = 5;
				x += shift;
			}
			else
			{
				x = rect.X + rect.Width - size.Width;
			}
			break;
		case LabelPosition.InsideEnd:
			if (positive)
			{
				x = rect.X + rect.Width - size.Width;
				shift = -1;
				x += shift;
			}
			else
			{
				x = rect.X;
				shift = 6;
				x += shift;
			}
			break;
		default:
			if (positive)
			{
				x = rect.X + rect.Width;
				shift = 5;
				x += shift;
			}
			else
			{
				x = rect.X - size.Width;
			}
			break;
		}
		// The text is then kept at least Gap clear of the bar's base side, pushed right for
		// positive bars and pulled left for negative ones.
		if (positive)
		{
			if (x - CellRenderer3.Gap < rect.X)
			{
				x += rect.X - (x - CellRenderer3.Gap);
			}
		}
		else
		{
			if (x + CellRenderer3.Gap + size.Width > rect.Right)
			{
				x -= x + CellRenderer3.Gap + size.Width - rect.Right;
			}
		}
		// Position is rounded and size rounded up, so the measured text fits the integer bounds.
		label.Layout().Bounds = new Rectangle(ShapeGeometry2.RoundToInt(x), ShapeGeometry2.RoundToInt(y), ShapeGeometry2.CeilingToInt(size.Width), ShapeGeometry2.CeilingToInt(size.Height));
		label.Layout().SetDirection(positive);
		label.Layout().Update();
		CellRenderer3.RenderCellBounds(context, valueAxis, seriesList, seriesIndex, pointIndex, label.Layout().ContentBounds);
	}
}
