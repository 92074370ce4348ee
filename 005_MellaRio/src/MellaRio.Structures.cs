using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Lays out and draws three-dimensional bar shapes of a chart.
/// </summary>
internal partial struct ChartLayout3
{
	#region Methods

	/// <summary>
	/// Draws a data point in the bar shape of its series.
	/// </summary>
	/// <param name="context">Render context.</param>
	/// <param name="point">Data point to draw.</param>
	/// <param name="plotArea">Plot area of the chart.</param>
	/// <param name="position">Position of the bar.</param>
	/// <param name="width">Width of the bar.</param>
	/// <param name="depth">Depth of the bar.</param>
	/// <param name="start">Value where the bar starts.</param>
	/// <param name="length">Value length of the bar.</param>
	/// <param name="total">Stacked total up to the end of the bar.</param>
	private static void DrawBarShape(RenderContext context, DataPoint2 point, PlotArea2 plotArea, float position, float width, float depth, float start, float length, double total)
	{
		Series2 series = point.GetOwner().GetSeries();
		double topScale = 1d;
		double baseScale = 1d;
		double positiveTotal;
		double negativeTotal;
		double range;
		LabelPosition3 shape = series.GetBarShape();

		switch (shape)
		{
			case LabelPosition3.PyramidToPoint:
			case LabelPosition3.ConeToPoint:
				// Unstacked pointed shapes taper from full size at the start face to zero at the
				// tip.
				if (!series.IsStacked() && !series.IsPercentStacked())
				{
					topScale = 0d;
					break;
				}
				ArcPainter.GetStackTotals(series.GetGroup(), point.GetCategoryIndex(), out positiveTotal, out negativeTotal);
				// Positive values taper against the positive stack and others against the negative
				// one, so each direction narrows on its own.
				range = point.GetValue() > 0d ? positiveTotal : negativeTotal;
				// Scales shrink with the share of the stack already used, e.g. range 10, total 6,
				// value 4 gives top 0.4 and base 0.8. A zero range keeps full size and avoids
				// dividing by zero.
				topScale = range == 0d ? 1d : (range - total) / range;
				baseScale = range == 0d ? 1d : (range - (total - point.GetValue())) / range;
				break;
			case LabelPosition3.PyramidToMax:
			case LabelPosition3.ConeToMax:
				if (series.IsStacked())
				{
					ArcPainter.GetPeakTotals(series.GetGroup(), point.GetCategoryIndex(), out positiveTotal, out negativeTotal);
				}
				else if (series.IsPercentStacked())
				{
					ArcPainter.GetStackTotals(series.GetGroup(), point.GetCategoryIndex(), out positiveTotal, out negativeTotal);
				}
				else
				{
					topScale = (float)ArcPainter.GetMaxValue(point);
					baseScale = 1d;
					break;
				}
				range = point.GetValue() > 0d ? positiveTotal : negativeTotal;
				topScale = range == 0d ? 1d : (range - total) / range;
				baseScale = range == 0d ? 1d : (range - (total - point.GetValue())) / range;
				break;
		}

		// Box and Cylinder skip the first switch, so they keep both scales at 1.
		switch (shape)
		{
			case LabelPosition3.Box:
			case LabelPosition3.PyramidToPoint:
			case LabelPosition3.PyramidToMax:
				BuildBoxPath(context, point, plotArea, position, width, depth, start, length, (float)topScale, (float)baseScale);
				break;
			case LabelPosition3.Cylinder:
			case LabelPosition3.ConeToPoint:
			case LabelPosition3.ConeToMax:
				BuildArcPath(context, point, plotArea, position, width, depth, start, length, (float)topScale, (float)baseScale);
				break;
		}
	}

	/// <summary>
	/// Draws a box or pyramid shaped bar.
	/// </summary>
	/// <param name="context">Render context.</param>
	/// <param name="point">Data point to draw.</param>
	/// <param name="plotArea">Plot area of the chart.</param>
	/// <param name="position">Position of the bar.</param>
	/// <param name="width">Width of the bar.</param>
	/// <param name="depth">Depth of the bar.</param>
	/// <param name="start">Value where the bar starts.</param>
	/// <param name="length">Value length of the bar.</param>
	/// <param name="topScale">Scale of the end face.</param>
	/// <param name="baseScale">Scale of the start face.</param>
	private static void BuildBoxPath(RenderContext context, DataPoint2 point, PlotArea2 plotArea, float position, float width, float depth, float start, float length, float topScale, float baseScale)
	{
		CurveSmoother fill = point.GetFill();
		LineFormat border = point.GetLineFormat();
		PointF[] corners = new PointF[8];
		float crossValue = plotArea.GetValueAxis().GetCrossValue();
		float value = start;
		int offset = 3;
		float scaledDepth = depth * baseScale;
		float scaledWidth = width * baseScale;
		// Shifts the scaled face right by half the width it lost, so the taper stays centred on
		// the bar.
		float left = position - width * (1f - baseScale) / 2f;

		// Pass 0 fills the start face into slots 0, 3, 4 and 7. Pass 1 fills the end face into
		// slots 1, 2, 5 and 6. Slots 4 to 7 sit one scaled width above slots 0 to 3.
		for (int face = 0; face < 2; face++)
		{
			// Faces at or below the cross value use corner kinds 0 and 3, and those above use 1
			// and 2, so the bar grows away from the axis both ways.
			if (value <= crossValue)
			{
				float height = 2f * (crossValue - value);
				corners[face] = ArcPainter.GetCorner(plotArea, left, height, scaledDepth, 0);
				corners[face + 4] = new PointF(corners[face].X, corners[face].Y - scaledWidth);
				corners[face + offset] = ArcPainter.GetCorner(plotArea, left, height, scaledDepth, 3);
				corners[face + offset + 4] = new PointF(corners[face + offset].X, corners[face + offset].Y - scaledWidth);
			}
			else
			{
				float height = 2f * (value - crossValue);
				corners[face] = ArcPainter.GetCorner(plotArea, left, height, scaledDepth, 1);
				corners[face + 4] = new PointF(corners[face].X, corners[face].Y - scaledWidth);
				corners[face + offset] = ArcPainter.GetCorner(plotArea, left, height, scaledDepth, 2);
				corners[face + offset + 4] = new PointF(corners[face + offset].X, corners[face + offset].Y - scaledWidth);
			}
			// From here on, corners go to the end face, with the value moved by the length and the
			// tip scale applied.
			offset = 1;
			value += length;
			left = position - width * (1f - topScale) / 2f;
			scaledDepth = depth * topScale;
			scaledWidth = width * topScale;
		}

		// A zero-length bar has flat side and top faces, so only its end face is drawn.
		if (length != 0f)
		{
			GraphicsPath sidePath = new GraphicsPath();
			sidePath.AddPolygon(new PointF[] { corners[0], corners[1], corners[5], corners[4] });
			fill.Fill(sidePath);
			GraphicsPath topPath = new GraphicsPath();
			topPath.AddPolygon(new PointF[] { corners[4], corners[5], corners[6], corners[7] });
			// The top face gets a different shade from the side face so the two read as separate
			// faces.
			fill.Fill(topPath, 0.6666667f);
			border.Draw(sidePath);
			border.Draw(topPath);
		}

		GraphicsPath endPath = new GraphicsPath();
		// A positive bar shows its end face (slots 1, 2, 6, 5). A negative bar shows its start
		// face, shaded darker. A zero bar shows its start face.
		if (length > 0f)
		{
			endPath.AddPolygon(new PointF[] { corners[1], corners[2], corners[6], corners[5] });
			fill.Fill(endPath, 0.5f);
		}
		else if (length < 0f)
		{
			endPath.AddPolygon(new PointF[] { corners[0], corners[3], corners[7], corners[4] });
			fill.Fill(endPath, 0f);
		}
		else
		{
			endPath.AddPolygon(new PointF[] { corners[0], corners[3], corners[7], corners[4] });
			fill.Fill(endPath, 0.5f);
		}
		border.Draw(endPath);
	}
	#endregion
}
