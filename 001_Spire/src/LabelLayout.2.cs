/*
 * Lays out one series as clustered bars inside a plot rectangle, draws each bar, its error bars
 * and its shadow, and then places and draws the data labels. CollectLabelPositions turns each
 * category's value into a clipped rectangle and draws it through DrawLeaderFrame. It returns one
 * five-element entry per kept bar: series index, point index, rectangle, category axis and an
 * upward flag. DrawLabelRows2 unpacks those entries in list order and hands each one to
 * DrawLabelRow. DrawLabelRow places the label against its bar, writes the bounds into the label
 * model and then draws it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class LabelLayout
{
    /// <summary>
    /// 计算绘制图表时所需的参数，如单位数值对应的高度、绘制数据的开始点坐标、每组绘制数据间的间距
    /// </summary>
	private static ArrayList CollectLabelPositions(RenderContext5 context, DataSeries series, Rectangle bounds, float baseline, double crossValue)
	{
		ChartData chart = series.Chart();
		AxisScaler scaler = chart.Scaler();
		SeriesKind kind = series.Kind();
		// When the chart has no first series of this kind, overlap is 0 and the gap is 1.5 bar
		// widths. Otherwise both come from that series as percentages divided by 100.
		float overlap = 0f;
		float gapWidth = 1.5f;
		DataSeries first = chart.Scaler().FirstOf(kind);
		if (first != null)
		{
			overlap = first.Overlap() / 100f;
			gapWidth = first.GapWidth() / 100f;
		}
		AxisRange categoryAxis;
		AxisRange valueAxis;
		int seriesCount;
		ArrayList categories;
		// Only Primary uses the primary axes. Every other kind uses the secondary axes and counts
		// Unspecified2 series.
		if (kind == SeriesKind.Primary)
		{
			categoryAxis = chart.PrimaryCategoryAxis();
			valueAxis = chart.PrimaryValueAxis();
			seriesCount = scaler.CountOf(SeriesKind.Primary);
			categories = ListFilter.Filter((IList)chart.Scaler().PrimaryCategories(), series.Chart().Options());
		}
		else
		{
			categoryAxis = chart.SecondaryCategoryAxis();
			valueAxis = chart.SecondaryValueAxis();
			seriesCount = scaler.CountOf(SeriesKind.Unspecified2);
			categories = ListFilter.Filter((IList)chart.Scaler().SecondaryCategories(), series.Chart().Options());
		}
		// On a logarithmic axis the maximum, minimum and cross value all move to log10 space, so
		// the height ratio below uses a single scale.
		double maximum = valueAxis.IsLogarithmic() ? ShapeLayoutHelper.ToLog10(valueAxis.Maximum()) : valueAxis.Maximum();
		double minimum = valueAxis.IsLogarithmic() ? ShapeLayoutHelper.ToLog10(valueAxis.Minimum()) : valueAxis.Minimum();
		crossValue = valueAxis.IsLogarithmic() ? ShapeLayoutHelper.ToLog10(crossValue) : crossValue;
		ArrayList result = new ArrayList();
		int categoryCount = categories.Count;
		ValueRange range = categoryAxis.GetValueRange();
		int axisMinimum = (int)categoryAxis.Minimum();
		int axisMaximum = (int)categoryAxis.Maximum();
		int slotCount;
		// Cross-between or a category offset adds one slot so that bars sit between ticks.
		// Otherwise the count is raised to at least 1 so the width division never divides by zero.
		if (categoryAxis.IsCrossBetween() || chart.HasCategoryOffset())
		{
			slotCount = LabelMetrics.CountBetween(range, axisMaximum, axisMinimum, series.Chart().Options()) + 1;
		}
		else
		{
			slotCount = LabelMetrics.CountBetween(range, axisMaximum, axisMinimum, series.Chart().Options());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)bounds.Width / (double)slotCount;
		for (int index = 0; index < categoryCount; index++)
		{
			DataPoint2 point = series.Points().Get(index);
			// Each slot holds every bar of the kind plus one gap. For example, with a slot width
			// of 100, 2 series, overlap 0 and gap 1.5, the bar width is 100/3.5=28.57 and the gap
			// is 42.86, which together fill the slot exactly.
			float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
			float overlapWidth = barWidth * overlap;
			float gapSpace = barWidth * gapWidth;
			int categoryValue = int.Parse(categories[index].ToString());
			categoryValue = LabelMetrics.Normalize(range, categoryValue, series.Chart().Options());
			int slotIndex = LabelMetrics.CountBetween(range, categoryValue, axisMinimum, series.Chart().Options());
			float offset = (float)(slotWidth * slotIndex);
			// Without cross-between, categories are centred on ticks, so the slot start moves back
			// by half a slot.
			if (!categoryAxis.IsCrossBetween() && !chart.HasCategoryOffset())
			{
				offset -= (float)(slotWidth / 2d);
			}
			float left;
			if (!categoryAxis.IsReversed())
			{
				left = bounds.X + offset + gapSpace / 2f + 1f;
			}
			else
			{
				// A reversed category axis mirrors the slot from the right edge; barWidth is
				// subtracted so that left is still the bar's left edge.
				left = bounds.X + bounds.Width - offset - gapSpace / 2f - barWidth - 1f;
			}
			// This is the series' position among the labelled series of its kind. If it is -1, the
			// method stops and returns only the entries gathered so far.
			int position = scaler.IndexOf(series, kind, new AxisKind[1] { AxisKind.DataLabel });
			if (position == -1)
			{
				return result;
			}
			int seriesIndex = series.Index();
			if (!categoryAxis.IsReversed())
			{
				left += position * (barWidth - overlapWidth);
			}
			else
			{
				left -= position * (barWidth - overlapWidth);
			}
			// Missing or empty points are skipped after positioning, which leaves their place in
			// the cluster blank.
			if (point == null || point.IsEmpty())
			{
				continue;
			}
			double value = point.Value();
			// With the cross value at 0, a value of 5, an axis from 0 to 10 and a height of 200,
			// height is -100. A negative height means the bar rises above the baseline.
			float height = (float)(crossValue - value) / (float)(maximum - minimum) * bounds.Height;
			bool isFlat = false;
			// A flat bar still produces a label entry, but DrawLeaderFrame is not called for it.
			if (height == 0f)
			{
				isFlat = true;
			}
			ValueSeries errorBars = series.ErrorBars();
			PointF anchor = new PointF(left + barWidth / 2f, baseline);
			double plus = 0d;
			double minus = 0d;
			float plusLength = 0f;
			float minusLength = 0f;
			if (errorBars != null)
			{
				switch (errorBars.Mode())
				{
				// Per-point lists give the plus and minus amounts, and an index past a list's end
				// gives 0. A failed conversion is logged and the earlier value of amount is kept,
				// so a failed minus reuses plus.
				case Layout.Option0:
				{
					double amount = 0d;
					try
					{
						amount = errorBars.PlusValues().Count <= index ? 0d : Convert.ToDouble(errorBars.PlusValues()[index]);
					}
					catch (Exception ex)
					{
						ErrorLogger.Log(ex);
					}
					plus = amount;
					try
					{
						amount = errorBars.MinusValues().Count <= index ? 0d : Convert.ToDouble(errorBars.MinusValues()[index]);
					}
					catch (Exception ex2)
					{
						ErrorLogger.Log(ex2);
					}
					minus = amount;
					break;
				}
				case Layout.Option1:
					plus = errorBars.Amount();
					minus = plus;
					break;
				// The amount is a percentage of |value|. For example, an amount of 10 with a value
				// of -50 gives 5 in each direction.
				case Layout.Option2:
					plus = errorBars.Amount() * Math.Abs(value) / 100d;
					minus = plus;
					break;
				}
				plusLength = (float)plus / (float)(maximum - minimum) * bounds.Height;
				minusLength = (float)minus / (float)(maximum - minimum) * bounds.Height;
				// The error-bar anchor moves from the baseline to the bar's value end before
				// drawing.
				if (valueAxis.IsReversed())
				{
					anchor.Y -= height;
				}
				else
				{
					anchor.Y += height;
				}
				errorBars.Draw(anchor, plusLength, minusLength);
			}
			// The rectangle is normalised to a positive height, with top moved to the upper edge
			// when the bar extends upward on screen.
			float top = baseline;
			if (valueAxis.IsReversed())
			{
				if (height < 0f)
				{
					height = -height;
				}
				else
				{
					top -= height;
				}
			}
			else if (height < 0f)
			{
				height = -height;
				top -= height;
			}
			RectangleF bar = new RectangleF(left, top, barWidth, height + 1f);
			// The bar is clipped vertically to the bounds, and the bottom edge is allowed one
			// pixel of overshoot.
			if (bar.Y < bounds.Y)
			{
				bar.Height -= bounds.Y - bar.Y;
				bar.Y = bounds.Y;
			}
			if (bar.Bottom > bounds.Bottom + 1)
			{
				bar.Height -= bar.Bottom - bounds.Bottom;
			}
			// Bars that lie wholly outside the bounds horizontally are dropped, and partly outside
			// ones are trimmed.
			if (!(bar.Right >= bounds.X) || !(bar.Left <= bounds.Right))
			{
				continue;
			}
			if (bar.X < bounds.X)
			{
				bar.Width -= bounds.X - bar.X;
				bar.X = bounds.X;
			}
			else if (bar.Right > bounds.Right)
			{
				bar.Width -= bar.Right - bounds.Right;
			}
			// A bar trimmed to less than about a third of its width is dropped. For example, with
			// a barWidth of 28, the trimmed width plus 1 must reach 9.
			if (!(bar.Width + 1f >= (barWidth - 1f) / 3f))
			{
				continue;
			}
			if (!isFlat)
			{
				DrawLeaderFrame(context, point, bar, chart.ColorsFor(series.Overlap()).GetColor(seriesIndex), baseline, valueAxis);
			}
			object[] entry = new object[5];
			bool upward;
			// A bar starting above the baseline points upward. A zero value has no direction of
			// its own, so it follows the value axis orientation.
			if (bar.Y < baseline)
			{
				upward = true;
			}
			else if (value != 0d)
			{
				upward = false;
			}
			else
			{
				upward = !valueAxis.IsReversed();
			}
			entry[0] = seriesIndex;
			entry[1] = index;
			entry[2] = bar;
			entry[3] = categoryAxis;
			entry[4] = upward;
			result.Add(entry);
		}
		return result;
	}
    /// <summary>
    /// 绘制柱体
    /// </summary>
    private static void DrawLeaderFrame(RenderContext5 context, DataPoint2 point, RectangleF rect, Color color, float baseline, AxisRange valueAxis)
	{
		// The point's own invert setting overrides the series fill. Inversion applies when the bar
		// reaches more than 2 px past the baseline on the side that shows a negative value.
		rect.X = (int)rect.X;
		bool invert = point.Owner().Format().Fill().InvertIfNegative();
		if (point.FillFormat().IsInvertSet)
		{
			invert = point.FillFormat().InvertIfNegative();
		}
		bool inverted = false;
		if (rect.Bottom - 2f > baseline && invert && !valueAxis.IsReversed())
		{
			inverted = true;
		}
		else if (rect.Y + 2f < baseline && invert && valueAxis.IsReversed())
		{
			inverted = true;
		}
		if ((int)point.FillFormat().FillType() != 0)
		{
			Brush brush = BrushFactory.Create(point.FillFormat(), rect, inverted);
			// The fill is drawn half a pixel higher than the outline rectangle.
			rect.Y -= 0.5f;
			context.FillRectangle(brush, rect);
		}
		// The rectangle shrinks by half the stroke width so that the outline stays within the
		// bar's area.
		if (rect.Width > point.LineFormat().Stroke().Width() / 2.0)
		{
			rect.Width -= (float)(point.LineFormat().Stroke().Width() / 2.0);
		}
		if (rect.Height > point.LineFormat().Stroke().Width() / 2.0)
		{
			rect.Height -= (float)point.LineFormat().Stroke().Width() / 2f;
		}
		Painter.DrawOutline(context, rect, point.LineFormat());
		bool nearBaseline = false;
		// A bar whose bottom is less than 2 px below the baseline gets only the right-hand shadow
		// edge and no bottom edge.
		if (rect.Bottom - 2f < baseline)
		{
			nearBaseline = true;
		}
		if (!point.HasShadow())
		{
			return;
		}
		// The shadow is skipped when the point has neither a fill nor a line style.
		if ((int)point.FillFormat().FillType() == 0 && (int)point.LineFormat().LineStyle() == 0)
		{
			return;
		}
		// The shadow is a 2 px black stroke, offset 1 px to the right and 2 px down along the
		// right edge, and 1 px below the bottom edge.
		Pen pen = new Pen(Color.Black, 2f);
		int offsetY = 2;
		int offsetX = 1;
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddLine(rect.Right + (float)offsetX, rect.Y + (float)offsetY, rect.Right + (float)offsetX, rect.Bottom + (float)offsetX);
		if (!nearBaseline)
		{
			graphicsPath.AddLine(rect.X + (float)offsetY, rect.Bottom + (float)offsetX, rect.Right + (float)offsetX, rect.Bottom + (float)offsetX);
		}
		context.DrawPath(pen, graphicsPath);
	}

    /// <summary>
    /// Fills the label rectangle when a fill type is set. The outline is drawn only when a line
    /// exists, with the width reduced by half the stroke and the height kept at 1 px or more.
    /// </summary>
    private static void DrawLabelBackground(RenderContext5 context, BorderStyle style, RectangleF rect)
	{
		if ((int)style.FillFormat().FillType() != 0)
		{
			context.FillRectangle(BrushFactory.Create(style.FillFormat(), rect), rect);
		}
		if (!style.LineFormat().HasLine())
		{
			return;
		}
		if (rect.Width > style.LineFormat().Stroke().Width() / 2.0)
		{
			rect.Width -= (float)style.LineFormat().Stroke().Width() / 2f;
		}
		if (rect.Height < 1f)
		{
			rect.Height = 1f;
		}
		Painter.DrawOutline(context, rect, style.LineFormat());
    }

    internal static void DrawLabelRows2(RenderContext5 context, ChartData chart, ArrayList rows)
	{
		for (int i = 0; i < rows.Count; i++)
		{
			object[] array = (object[])rows[i];
			int seriesIndex = (int)array[0];
			int pointIndex = (int)array[1];
			RectangleF rect = (RectangleF)array[2];
			AxisRange axis = (AxisRange)array[3];
			bool upward = (bool)array[4];
			// The font size is scaled by ScaleRatio and truncated to an integer for each row.
			int fontSize = (int)((double)chart.LabelFontSize() * ShapeLayoutHelper.ScaleRatio);
			DrawLabelRow(context, axis, seriesIndex, pointIndex, rect, upward, fontSize);
		}
	}

    private static void DrawLabelRow(RenderContext5 context, AxisRange axis, int seriesIndex, int pointIndex, RectangleF rect, bool upward, int fontSize)
	{
		AxisScaler scaler = axis.Chart().Scaler();
		ShapeState label = scaler.Get(seriesIndex).Points().Get(pointIndex).Label();
		SizeF size = LabelPainter.Measure(context, axis, scaler, seriesIndex, pointIndex, fontSize);
		// The label is centred horizontally on the bar. Its vertical position depends on the
		// alignment, on the upward flag and on small pixel nudges of -1 or 5.
		float x = rect.X + rect.Width / 2f - size.Width / 2f;
		float y = 0f;
		int outerOffset = 0;
		int innerOffset = 0;
		switch (label.Alignment())
		{
		case LabelAnchor.Center:
			y = rect.Y + rect.Height / 2f - size.Height / 2f;
			break;
		case LabelAnchor.InsideBase:
			if (upward)
			{
				y = rect.Y + rect.Height - size.Height;
				outerOffset = -1;
				y += (float)outerOffset;
			}
			else
			{
				y = rect.Y;
				innerOffset = 5;
				y += (float)innerOffset;
			}
			break;
		case LabelAnchor.InsideEnd:
			if (upward)
			{
				y = rect.Y;
				outerOffset = 5;
				y += (float)outerOffset;
			}
			else
			{
				y = rect.Y + rect.Height - size.Height;
				innerOffset = -1;
				y += (float)innerOffset;
			}
			break;
		// Any other alignment places the label outside the bar's value end: above the bar when
		// upward, below it when downward.
		default:
			if (upward)
			{
				y = rect.Y - size.Height;
				outerOffset = -1;
				y += (float)outerOffset;
			}
			else
			{
				y = rect.Y + rect.Height;
				innerOffset = 5;
				y += (float)innerOffset;
			}
			break;
		}
		AxisKind[] labelKinds = new AxisKind[1] { AxisKind.DataLabel };
		// For series that carry DataLabel, a downward label is not allowed above the bar's top. An
		// upward label is pulled up until its bottom plus Spacing stays within the bar's bottom.
		if (scaler.Get(seriesIndex).HasLabelKind(labelKinds))
		{
			if (!upward)
			{
				if (y < rect.Y)
				{
					y += rect.Y - y;
				}
			}
			else if (y + LabelPainter.Spacing + size.Height > rect.Bottom)
			{
				y -= y + LabelPainter.Spacing + size.Height - rect.Bottom;
			}
		}
		// Position is rounded while size is rounded up, so the stored bounds fully cover the
		// measured text; they must be set before Refresh and Draw.
		label.Model().Bounds = new Rectangle(ShapeLayoutHelper.RoundToInt(x), ShapeLayoutHelper.RoundToInt(y), ShapeLayoutHelper.CeilingToInt(size.Width), ShapeLayoutHelper.CeilingToInt(size.Height));
		label.Model().Refresh();
		LabelPainter.Draw(context, axis, scaler, seriesIndex, pointIndex, label.Model().Content);
	}
}
