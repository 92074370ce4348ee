/*
 * Lays out horizontal bars for one data series and then places and draws their data labels.
 * LayoutRows builds a list with one object[4] per visible point: series index, category index,
 * clipped bar rectangle and a flag for whether the bar points right of the value axis. Along the
 * way it hands the bar bounds to each point's fill and border through FitCellContent, and sets
 * error bar geometry. DrawEntries later reads that list back in the same slot order, so LayoutRows
 * must run first. It passes each entry to DrawLabel, which positions the label next to or inside
 * its bar.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

internal partial struct ChartLayout3
{
	internal static ArrayList LayoutRows(RenderContext graphics, Worksheet3 chart, DataSeries series, Rectangle rect, float valAxisOffset, double valAxisCrossValue, int categoryCount)
	{
		ScaleMode axisGroup = series.GetAxisGroup();
		SeriesList format = chart.GetSeriesList();

		AxisScale categoryAxis;
		AxisScale valueAxis;
		int bsg;
		// Primary and secondary axis groups are laid out against their own axes, and bsg counts
		// only the bar series in that group.
		if (axisGroup != ScaleMode.Secondary)
		{
			categoryAxis = chart.GetCategoryAxis();
			valueAxis = chart.GetValueAxis();
			bsg = format.CountSeries(ScaleMode.Primary, TokenKind.Bar);
		}
		else
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			bsg = format.CountSeries(ScaleMode.Secondary, TokenKind.Bar);
		}

		if (categoryAxis.GetAxisType() == Alignment3.Date)
			return LayoutRows(graphics, chart, series, rect, valAxisOffset, valAxisCrossValue);

		double maxValue;
		if (valueAxis.IsLogScale())
			maxValue = valueAxis.ToLogValue(valueAxis.GetMaximum());
		else
			maxValue = valueAxis.GetMaximum();

		double minValue;
		if (valueAxis.IsLogScale())
			minValue = valueAxis.ToLogValue(valueAxis.GetMinimum());
		else
			minValue = valueAxis.GetMinimum();

		// The cross value is converted too, so it can be compared with the log-scaled minimum and
		// maximum.
		if (valueAxis.IsLogScale())
			valAxisCrossValue = valueAxis.ToLogValue(valAxisCrossValue);

		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;

		ArrayList barCollection = new ArrayList();

		int slotCount;
		// When the axis is not between categories and the chart has no bar series, points sit on
		// tick marks, giving one slot fewer; each bar is also shifted up half a slot below.
		if (categoryAxis.IsBetweenCategories())
		{
			slotCount = categoryCount;
		}
		else if (!chart.HasBarSeries())
		{
			slotCount = categoryCount - 1;
			if (slotCount == 0)
				slotCount = 1;
		}
		else
		{
			slotCount = categoryCount;
		}

		double slotHeight = (double)rect.Height / (double)slotCount;
		int groupIndex = format.GetGroupIndex(series, axisGroup, new TokenKind[] { TokenKind.Bar });
		if (groupIndex == -1)
			return new ArrayList();

		int seriesIndex = series.GetIndex();
		CellList2 points = series.GetPoints();

		for (int catIndex = 0; catIndex < points.Count; catIndex++)
		{
			DataPoint point = points.GetPoint(catIndex);
			// The slot holds bsg bars, each overlapping the next by overlap, plus one gap. For
			// example, slotHeight 60, bsg 2, overlap 0 and gapWidth 1.5 give 60/3.5 ≈ 17.14 per
			// bar and a gap of ≈ 25.71, with half the gap before the first bar.
			float barHeight = (float)slotHeight / (bsg - overlap * (bsg - 1) + gapWidth);
			float dynOverlap = barHeight * overlap;
			float gap = barHeight * gapWidth;
			float shift = groupIndex * (barHeight - dynOverlap);
			float y = (float)slotHeight * catIndex + gap / 2f + shift;

			if (!categoryAxis.IsBetweenCategories() && !chart.HasBarSeries())
				y -= (float)(slotHeight / 2d);

			// Without reversal y is flipped from the bottom of rect, so category 0 is drawn
			// lowest.
			if (categoryAxis.IsReversed())
				y = rect.Y + y;
			else
				y = rect.Y + rect.Height - y - barHeight;

			if (point == null)
				continue;
			if (point.IsEmpty())
				continue;

			double value = point.GetValue();
			// dx is signed, and positive when the value lies below the cross value. For example,
			// cross 0, value 5, range 0 to 10 and width 200 give dx = -100.
			float dx = (float)(valAxisCrossValue - value) / (float)(maxValue - minValue) * rect.Width;
			bool isZero = false;
			if (dx == 0f)
				isZero = true;

			AxisModel errorBars = series.GetErrorBars();
			PointF origin = new PointF(valAxisOffset, y + barHeight / 2f);
			double plus = 0d;
			double minus = 0d;
			float plusLength = 0f;
			float minusLength = 0f;
			if (errorBars != null)
			{
				switch (errorBars.GetValueType())
				{
					case LabelAlignment.Custom:
						// Custom error amounts are read per category, and a missing entry counts
						// as 0.
						if (errorBars.GetPlusValues().Count > catIndex)
							plus = errorBars.GetNumber(errorBars.GetPlusValues()[catIndex]);
						else
							plus = 0d;
						if (errorBars.GetMinusValues().Count > catIndex)
							minus = errorBars.GetNumber(errorBars.GetMinusValues()[catIndex]);
						else
							minus = 0d;
						break;
					case LabelAlignment.FixedValue:
						plus = errorBars.GetAmount();
						minus = plus;
						break;
					case LabelAlignment.Percentage:
						// Percentage error is taken of the absolute value, so negative bars get a
						// positive length.
						plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
						minus = plus;
						break;
				}

				// Error bar lengths use the log-converted range when the axis is logarithmic,
				// as dx does.
				plusLength = (float)plus / (float)(maxValue - minValue) * rect.Width;
				minusLength = (float)minus / (float)(maxValue - minValue) * rect.Width;

				if (valueAxis.IsReversed())
					origin.X += dx;
				else
					origin.X -= dx;

				errorBars.SetGeometry(origin, plusLength, minusLength);
			}

			float x = valAxisOffset;
			// This turns the signed dx into a left edge and a positive width. With dx = -100 on a
			// normal axis, the bar starts at valAxisOffset and runs 100 to the right. With dx =
			// 100, it starts 100 to the left.
			if (valueAxis.IsReversed())
			{
				if (dx < 0f)
				{
					dx = -dx;
					x -= dx;
				}
			}
			else
			{
				if (dx < 0f)
					dx = -dx;
				else
					x -= dx;
			}

			RectangleF bar = new RectangleF(x, y, dx + 1f, barHeight);

			// The bar is clipped horizontally to rect, and a bar lying fully above or below rect
			// is dropped.
			if (bar.X < rect.X)
			{
				bar.Width -= rect.X - bar.X;
				bar.X = rect.X;
			}
			if (bar.Right > rect.Right + 1)
			{
				bar.Width -= bar.Right - rect.Right;
			}

			if (!(bar.Bottom >= rect.Y))
				continue;
			if (!(bar.Y <= rect.Bottom))
				continue;

			if (bar.Y < rect.Y)
			{
				bar.Height -= rect.Y - bar.Y;
				bar.Y = rect.Y;
			}
			if (bar.Bottom > rect.Bottom)
			{
				bar.Height -= bar.Bottom - rect.Bottom;
			}

			// Bars left with less than about a third of their height after clipping are skipped.
			if (!(bar.Height + 1f >= (barHeight - 1f) / 3f))
				continue;

			// A zero-length bar gets no fill or border bounds.
			if (!isZero)
				FitCellContent(graphics, point, bar, valAxisOffset, valueAxis);

			object[] objs = new object[4];
			bool isRight;
			// A zero value has no direction of its own, so it points right unless the value axis
			// is reversed.
			if (bar.X < valAxisOffset)
				isRight = false;
			else if (value == 0d)
				isRight = !valueAxis.IsReversed();
			else
				isRight = true;

			objs[0] = seriesIndex;
			objs[1] = catIndex;
			objs[2] = bar;
			objs[3] = isRight;
			barCollection.Add(objs);
		}

		return barCollection;
	}

	private static void FitCellContent(RenderContext graphics, DataPoint format, RectangleF bounds, float pos, AxisScale axis)
	{
		// Fill bounds are set only when the fill type is nonzero. The border rectangle is shrunk
		// by half the border width so its stroke stays inside the bar.
		if (format.GetFill().GetFillType() != 0 || format.GetBorder().IsVisible())
			format.SetBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));

		AnchorCalculator.Apply(format);

		if (format.GetFill().GetFillType() != 0)
			format.GetFill().SetBounds(bounds);

		bounds.Width -= format.GetBorder().GetWidth() / 2f;
		bounds.Height -= format.GetBorder().GetWidth() / 2f;
		format.GetBorder().SetBounds(bounds);
	}

	internal static void DrawEntries(RenderContext graphics, Worksheet3 format, Rectangle rect, ArrayList barCollection)
	{
		if (DrawingHelper.HasPositiveSize(rect))
			return;

		SeriesList dataRange = format.GetSeriesList();
		for (int i = 0; i < barCollection.Count; i++)
		{
			object[] objs = (object[])barCollection[i];
			int seriesIndex = (int)objs[0];
			int catIndex = (int)objs[1];
			RectangleF col = (RectangleF)objs[2];
			bool isRight = (bool)objs[3];

			DataSeries ds = dataRange.GetSeries(seriesIndex);
			AxisScale sobj = format.GetCategoryAxis();
			if (ds.GetAxisGroup() == ScaleMode.Secondary)
				sobj = format.GetSecondaryCategoryAxis();

			// Each label is measured against the category axis of its own series' axis group.
			DrawLabel(graphics, sobj, dataRange, seriesIndex, catIndex, col, isRight, rect.Width);
		}
	}

	private static void DrawLabel(RenderContext graphics, AxisScale categoryAxis, SeriesList dataRange, int seriesIndex, int catIndex, RectangleF bar, bool isRight, int areaWidth)
	{
		Box dataPoint = dataRange.GetSeries(seriesIndex).GetPoints().GetPoint(catIndex).GetDataLabel();
		SizeF size = FormatHelper.MeasureLabel(graphics, categoryAxis, dataRange, seriesIndex, catIndex, areaWidth);

		float left = 0;
		// The label is centred vertically on the bar.
		float y = bar.Y + (bar.Height - size.Height) / 2f;

		LabelPosition pos = dataPoint.GetPosition();
		if (pos == LabelPosition.Auto)
			pos = FormatHelper.GetPosition(dataRange.GetSeries(seriesIndex).GetDataLabels());

		switch (pos)
		{
			case LabelPosition.Center:
				// For example, bar.X 100, width 80 and label width 30 give left = 125.
				left = bar.X + bar.Width / 2f - size.Width / 2f;
				break;
			case LabelPosition.InsideBase:
				if (isRight)
					left = bar.X + 5;
				else
					left = bar.X + bar.Width - size.Width;
				break;
			case LabelPosition.InsideEnd:
				if (isRight)
					left = bar.X + bar.Width - size.Width - 1;
				else
					left = bar.X + 6;
				break;
			default:
				if (isRight)
					left = bar.X + bar.Width + 5;
				else
					left = bar.X - size.Width;
				break;
		}

		// This keeps the label at least LabelMargin from the bar's base side. For right-pointing
		// bars that is bar.X, and for left-pointing bars it is bar.Right.
		if (isRight)
		{
			if (left - FormatHelper.LabelMargin < bar.X)
				left += bar.X - (left - FormatHelper.LabelMargin);
		}
		else
		{
			if (left + FormatHelper.LabelMargin + size.Width > bar.Right)
				left -= left + FormatHelper.LabelMargin + size.Width - bar.Right;
		}

		dataPoint.GetLayout().Bounds = new Rectangle(DrawingHelper.ToRoundedInt(left), DrawingHelper.ToRoundedInt(y), DrawingHelper.ToCeilingInt(size.Width), DrawingHelper.ToCeilingInt(size.Height));
		dataPoint.GetLayout().SetRightSide(isRight);
		dataPoint.GetLayout().Update();

		FormatHelper.DrawLabelText(graphics, categoryAxis, dataRange, seriesIndex, catIndex, dataPoint.GetLayout().RenderBounds);
	}
}
