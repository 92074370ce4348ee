/*
 * Lays out the horizontal bars of one series and later places their data labels. LayoutRows picks
 * axes by the series direction and sends date category axes to LayoutBars. Otherwise it splits the
 * plot height into category slots and computes each bar's rectangle and clips it to the plot area.
 * It then positions error bars, paints the bar through DrawCellBorder and records a four-entry
 * row. DrawRows reads those rows back in the same order of entries and hands each to DrawCellText,
 * which places the label inside or beside its bar.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarLayout
{
	internal static ArrayList LayoutRows(RenderContext graph, ChartModel2 chart, ChartSeries2 plot, Rectangle rcDraw, float fBarSpace, double minY, int productCount)
	{
		ArrowType2 xDir = plot.Mode();
		SymbolSet barType = SymbolSet.Bar;
		NodeList graphs = chart.GetSeriesNodes();

		AxisRange xAxis;
		AxisRange pEnum;
		int count;
		// Left_to_Right series use the secondary axes and every other direction uses the primary
		// ones. count holds the number of same-direction Bar series that share each category slot.
		if (xDir == ArrowType2.Left_to_Right)
		{
			xAxis = chart.GetSecondaryCategoryAxis();
			pEnum = chart.GetSecondaryValueAxis();
			count = graphs.CountByKindAndTemplate(ArrowType2.Left_to_Right, SymbolSet.Bar);
		}
		else
		{
			xAxis = chart.GetCategoryAxis();
			pEnum = chart.GetValueAxis();
			count = graphs.CountByKindAndTemplate(ArrowType2.Right_to_Left, SymbolSet.Bar);
		}

		if (xAxis.GetKind() == AxisKind.Date)
			return LayoutBars(graph, chart, plot, rcDraw, fBarSpace, minY);

		// On a logarithmic value axis the bounds and the baseline minY are taken as log10, so the
		// lengths below scale evenly in log space.
		double maxY = pEnum.IsLogarithmic() ? GeometryHelper.ComputeLog10(pEnum.GetMaximum()) : pEnum.GetMaximum();
		double minValue = pEnum.IsLogarithmic() ? GeometryHelper.ComputeLog10(pEnum.GetMinimum()) : pEnum.GetMinimum();
		minY = pEnum.IsLogarithmic() ? GeometryHelper.ComputeLog10(minY) : minY;

		float barSpace = plot.Rotation() / 100f;
		float gap = plot.Duration() / 100f;
		ArrayList sBd = new ArrayList();

		int slotCount;
		// When the axis sits between categories, each category owns a whole slot. On-tick layout
		// has productCount - 1 intervals, raised to 1 so a single category does not divide by
		// zero.
		if (xAxis.IsCrossBetween() || chart.IsBetweenCategories())
		{
			slotCount = productCount;
		}
		else
		{
			slotCount = productCount - 1;
			if (slotCount == 0)
				slotCount = 1;
		}

		double rate = (double)rcDraw.Height / (double)slotCount;
		int item = graphs.IndexOfNodeByKindAndTemplates(plot, xDir, new SymbolSet[] { barType });
		int seriesIndex = plot.IndexInParent();
		DataSeries points = plot.Values2();

		for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
		{
			DataPoint point = points.GetPoint(pointIndex);
			// The slot holds count bars, less the overlap (barSpace) between neighbours, plus one
			// gap. Example: rate 75, count 2, barSpace 0, gap 1.5 gives 75 / 3.5 = 21.43 per bar
			// and a gap of 32.14, half of it before the first bar.
			float barHeight = (float)rate / (count - barSpace * (count - 1) + gap);
			float space = barHeight * barSpace;
			float realGap = barHeight * gap;
			float fbegin = item * (barHeight - space);
			float beginx = (float)rate * pointIndex + realGap / 2f + fbegin;

			// On-tick layout centres the group on the tick, so it moves back half a slot.
			if (!xAxis.IsCrossBetween() && !chart.IsBetweenCategories())
				beginx -= (float)(rate / 2d);

			// Without reversal the offset is measured up from the bottom edge, so the first point
			// sits lowest.
			if (xAxis.IsReversed())
				beginx = rcDraw.Y + beginx;
			else
				beginx = rcDraw.Y + rcDraw.Height - beginx - barHeight;

			// Empty points are skipped only after positioning, so they still hold their slot but
			// add no row.
			if (point == null || point.IsEmpty())
				continue;

			double value = point.GetValue();
			// The length is signed and measured from fBarSpace, the baseline x. Example: minY 0,
			// value 50, range 0..100 and width 400 give -200, a bar to the right.
			float barLength = (float)(minY - value) / (float)(maxY - minValue) * rcDraw.Width;
			// This is taken before the sign is normalised below. A zero-length bar still gets a
			// row, but DrawCellBorder does not paint it.
			bool zeroLength = barLength == 0f;

			ValueSeries errorBars = plot.Path();
			PointF anchor = new PointF(fBarSpace, beginx + barHeight / 2f);
			double plus = 0d;
			double minus = 0d;
			float plusLength = 0f;
			float minusLength = 0f;
			if (errorBars != null)
			{
				// Custom reads per-point lists and falls back to 0 past their end or after a
				// logged conversion failure. Percentage takes that percent of |value|, so 10 on
				// -40 gives 4 each way.
				switch (errorBars.GetValueType())
				{
					case LabelMode.Custom:
						double custom = 0d;
						try
						{
							custom = errorBars.GetPlusValues().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.GetPlusValues()[pointIndex]);
						}
						catch (Exception ex)
						{
							GraphicsUtils.LogException(ex);
						}
						plus = custom;
						try
						{
							custom = errorBars.GetMinusValues().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.GetMinusValues()[pointIndex]);
						}
						catch (Exception ex)
						{
							GraphicsUtils.LogException(ex);
						}
						minus = custom;
						break;
					case LabelMode.FixedValue:
						plus = errorBars.GetValue();
						minus = plus;
						break;
					case LabelMode.Percentage:
						plus = errorBars.GetValue() * Math.Abs(value) / 100d;
						minus = plus;
						break;
				}

				plusLength = (float)plus / (float)(maxY - minValue) * rcDraw.Width;
				minusLength = (float)minus / (float)(maxY - minValue) * rcDraw.Width;
				// Moves the error-bar anchor from the baseline to the bar's far end.
				if (pEnum.IsReversed())
					anchor.X += barLength;
				else
					anchor.X -= barLength;

				errorBars.SetPosition(anchor, plusLength, minusLength);
			}

			// Turns the signed length into a positive width with a left edge. On a normal axis a
			// negative length grows right from the baseline and a positive one grows left. A
			// reversed axis mirrors this.
			float barX = fBarSpace;
			if (!pEnum.IsReversed())
			{
				if (barLength < 0f)
					barLength = -barLength;
				else
					barX -= barLength;
			}
			else if (barLength < 0f)
			{
				barLength = -barLength;
				barX -= barLength;
			}

			RectangleF rc = new RectangleF(barX, beginx, barLength + 1f, barHeight);
			if (rc.X < rcDraw.X)
			{
				rc.Width -= rcDraw.X - rc.X;
				rc.X = rcDraw.X;
			}
			// One pixel of overhang on the right is allowed before trimming.
			if (rc.Right > rcDraw.Right + 1)
				rc.Width -= rc.Right - rcDraw.Right;

			if (!(rc.Bottom >= rcDraw.Y) || !(rc.Y <= rcDraw.Bottom))
				continue;

			if (rc.Y < rcDraw.Y)
			{
				rc.Height -= rcDraw.Y - rc.Y;
				rc.Y = rcDraw.Y;
			}
			else if (rc.Bottom > rcDraw.Bottom)
			{
				rc.Height -= rc.Bottom - rcDraw.Bottom;
			}

			// Drops bars clipped to under about a third of their height. With barHeight 22 the
			// clipped height must be at least 6.
			if (!(rc.Height + 1f >= (barHeight - 1f) / 3f))
				continue;

			if (!zeroLength)
				DrawCellBorder(graph, point, rc, chart.GetColorScheme(plot.Marked()).GetColor(seriesIndex), fBarSpace, pEnum);

			bool positive;
			// positive means the bar lies at or right of the baseline. For a zero value, axis
			// reversal decides. DrawCellText uses this flag to choose the label side.
			if (rc.X < fBarSpace)
				positive = false;
			else if (value != 0d)
				positive = true;
			else
				positive = !pEnum.IsReversed();

			sBd.Add(new object[4] { seriesIndex, pointIndex, rc, positive });
		}
		return sBd;
	}

	private static void DrawCellBorder(RenderContext graph, DataPoint chart, RectangleF rc, Color color, float fBarSpace, AxisRange axis)
	{
		rc.Y = (int)rc.Y;
		// The point's own fill overrides the series invert-if-negative setting only when that fill
		// is not default.
		bool auto = chart.GetOwner().GetSeries().Bounds().InvertIfNegative();

		if (!chart.GetFill().IsDefault)
		{
			auto = chart.GetFill().InvertIfNegative();
		}

		bool para = false;
		// para is true when the bar reaches more than 2 px past the baseline on its negative side,
		// and it is passed to the brush factory.
		if (rc.X + 2f < fBarSpace && auto && !axis.IsReversed())
			para = true;
		else if (rc.Right - 2f > fBarSpace && auto && axis.IsReversed())
			para = true;

		if (chart.GetFill().GetFillType() != 0)
		{
			Brush brush = BrushFactory.CreateBrush(chart.GetFill(), rc, para);
			graph.FillRectangle(brush, rc);
		}

		// Pulls the right and bottom edges in by half the border width, but only where the size
		// exceeds that amount.
		if (rc.Width > chart.GetBorder().GetStyle().GetWidth() / 2d)
			rc.Width -= (float)chart.GetBorder().GetStyle().GetWidth() / 2f;
		if (rc.Height > chart.GetBorder().GetStyle().GetWidth() / 2d)
			rc.Height -= (float)chart.GetBorder().GetStyle().GetWidth() / 2f;

		StrokeDrawing.DrawRectangle(graph, rc, chart.GetBorder());

		bool leftward = false;
		// A bar ending left of the baseline gets only the bottom shadow line and no right one.
		if (rc.Right - 2f < fBarSpace)
			leftward = true;

		if (!chart.HasShadow())
			return;
		if (chart.GetFill().GetFillType() == 0 && chart.GetBorder().GetFillType() == 0)
			return;

		Pen pen = new Pen(Color.Black, 2f);
		GraphicsPath path = new GraphicsPath();
		path.AddLine(rc.X + 2, rc.Bottom + 1, rc.Right + 1, rc.Bottom + 1);
		if (!leftward)
			path.AddLine(rc.Right + 1, rc.Bottom + 1, rc.Right + 1, rc.Y + 2);
		graph.DrawPath(pen, path);
	}

	internal static void DrawRows(RenderContext graph, ChartModel2 chart, Rectangle rcDraw, ArrayList rows)
	{
		if (GeometryHelper.CheckRectangleSize(rcDraw))
			return;

		NodeList graphs = chart.GetSeriesNodes();
		for (int n = 0; n < rows.Count; n++)
		{
			object[] row = (object[])rows[n];
			int seriesIndex = (int)row[0];
			int pointIndex = (int)row[1];
			RectangleF rc = (RectangleF)row[2];
			bool positive = (bool)row[3];

			ChartSeries2 series = graphs.GetItem(seriesIndex);
			AxisRange xAxis;
			if (series.Mode() == ArrowType2.Left_to_Right)
				xAxis = chart.GetSecondaryCategoryAxis();
			else
				xAxis = chart.GetCategoryAxis();

			DrawCellText(graph, xAxis, graphs, seriesIndex, pointIndex, rc, positive, rcDraw.Width);
		}
	}

	private static void DrawCellText(RenderContext graph, AxisRange axis, NodeList graphs, int seriesIndex, int pointIndex, RectangleF rc, bool positive, int width)
	{
		SliceLabel label = graphs.GetItem(seriesIndex).Values2().GetPoint(pointIndex).GetLabel();
		SizeF size = TextLayoutHelper.MeasureText(graph, axis, graphs, seriesIndex, pointIndex, width);
		float x = 0f;
		float y = rc.Y + (rc.Height - size.Height) / 2f;

		// Labels are centred vertically in the bar. InsideBase and InsideEnd choose an edge by the
		// bar's side, and the default case puts the label just outside the far end.
		switch (label.GetPlacement())
		{
			case LabelPlacement.Center:
				x = rc.X + rc.Width / 2f - size.Width / 2f;
				break;
			case LabelPlacement.InsideBase:
				if (!positive)
					x = rc.X + rc.Width - size.Width;
				else
					x = rc.X + 5;
				break;
			case LabelPlacement.InsideEnd:
				if (!positive)
					x = rc.X + 6;
				else
					x = rc.X + rc.Width - size.Width - 1;
				break;
			default:
				if (!positive)
					x = rc.X - size.Width;
				else
					x = rc.X + rc.Width + 5;
				break;
		}

		ChartSeries2 series = graphs.GetItem(seriesIndex);
		// Shifts a bar label horizontally so that the label plus padding stays within the bar's
		// rectangle on the negative-side right or positive-side left edge. A negative bar 3 px
		// wide or less pins the label at its right edge unless the frame is manual and fixed.
		if (series.HasAnyType(new SymbolSet[] { SymbolSet.Bar }))
		{
			if (!positive)
			{
				if (x + TextLayoutHelper.Padding + size.Width > rc.Right)
					x -= x + TextLayoutHelper.Padding + size.Width - rc.Right;

				if (!(label.GetTextFrame().IsManualLayout() && label.GetTextFrame().IsFixed()) && rc.Width <= 3f)
					x = rc.Right;
			}
			else if (x - TextLayoutHelper.Padding < rc.X)
			{
				x += rc.X - (x - TextLayoutHelper.Padding);
			}
		}

		// The position is rounded and the size is rounded up. UpdateLayout runs before TextBounds
		// is read for drawing.
		label.GetTextFrame().Bounds = new Rectangle(GeometryHelper.RoundToInt(x), GeometryHelper.RoundToInt(y), GeometryHelper.CeilToInt(size.Width), GeometryHelper.CeilToInt(size.Height));
		label.GetTextFrame().UpdateLayout();
		TextLayoutHelper.DrawTextInRectangle(graph, axis, graphs, seriesIndex, pointIndex, label.GetTextFrame().TextBounds);
	}
}
