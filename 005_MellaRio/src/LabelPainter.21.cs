/*
 * Places and draws the category labels along one axis line of a plot area. The crossing value on
 * the cross axis becomes a pixel offset, and the axis line is drawn shifted by that offset, at its
 * own position, or both. The span between the two endpoints from GeometryHelper.ajwc is cut into
 * equal steps, one per entry in aqlh. Each kept label gets a rectangle chosen by the line's slope
 * and side, and is drawn rotated. Stroke segments are drawn last, using the same offset and count.
 */
using System;
using System.Drawing;

internal partial struct LabelPainter
{
	internal static void PlaceLabels(RenderContext A_0, ChartCanvas A_1)
	{
		if (A_1.aqmc().akac().hhr())
		{
			return;
		}
		PlotArea2 plotArea = A_1.aqmc();
		plotArea.akah();
		PointF[] array = GeometryHelper.ajwc(plotArea);
		ChartCanvas crossAxis = plotArea.akad();
		double max = crossAxis.aqmi();
		double min = crossAxis.aqmj();
		double crossAt = crossAxis.aqmg();
		bool flag = false;
		// When the two cross-axis values match, the lower-side branch below is turned off.
		if (crossAxis.__nf5ca38f748a1d6eaf726b8a4() == crossAxis.__n5f9c4ab08cac7457e9111a30())
		{
			flag = true;
		}
		// On a reversed cross axis the crossing distance is measured from max instead of min.
		if (crossAxis.__n2c624232cdd221771294dfbb())
		{
			crossAt = max - crossAt;
		}
		else
		{
			crossAt -= min;
		}
		// For example, with min 0, max 100, crossAt 25 and afsg() of 200, the offset is 50. If the
		// axis is reversed, it is 150.
		int offset = (int)(crossAt / (max - min) * plotArea.akah().afsg());
		if (offset != 0)
		{
			A_1.aqme().afwg(array[0].X, array[0].Y - offset, array[1].X, array[1].Y - offset);
		}
		if (plotArea.__n59e19706d51d39f66711c265() >= 0)
		{
			A_1.aqme().afwg(array[0].X, array[0].Y, array[1].X, array[1].Y);
		}
		if (A_1.__n6f4b6612125fb3a0daecd279() == LayoutMode.Low)
		{
			// In Low mode the endpoints follow the shifted line, so labels sit beside it.
			array[0].Y -= offset;
			array[1].Y -= offset;
		}
		plotArea.akab();
		ChartLabelStyle style = A_1.__ne7f6c011776e8db7cd330b54();
		plotArea.akab().oll();
		float gap = A_1.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		// The angle is the line's slope folded into 0 to π/2, and a vertical line is set to π/2
		// directly.
		double angle = (array[1].X == array[0].X) ? (Math.PI / 2.0) : Math.Atan((double)Math.Abs((array[0].Y - array[1].Y) / (array[1].X - array[0].X)));
		float stepX = (float)(array[1].X - array[0].X) / A_1.aqlh.Count;
		float stepY = (float)(array[1].Y - array[0].Y) / A_1.aqlh.Count;
		for (int i = 0; i < A_1.aqlh.Count; i++)
		{
			// On a reversed axis the labels are walked from last to first.
			int index = A_1.__n2c624232cdd221771294dfbb() ? (A_1.aqlh.Count - 1 - i) : i;
			string text = ubs(A_1, A_1.aqlh[index]);
			// A label is skipped when the mode is None or its index is not a multiple of the
			// interval.
			if (A_1.__n6f4b6612125fb3a0daecd279() == LayoutMode.None || index % A_1.__n535fa30d7e25dd8a49f15367() != 0)
			{
				continue;
			}
			RectangleF rect = new RectangleF(0f, 0f, 0f, 0f);
			if (plotArea.__n59e19706d51d39f66711c265() >= 0)
			{
				if (array[0].Y == array[1].Y)
				{
					// A negative step runs leftward. So with X 300 and step -50, cell 0 starts at
					// 250.
					rect.X = (stepX < 0f) ? (array[0].X + (i + 1) * stepX) : (array[0].X + i * stepX);
					rect.Y = array[0].Y + gap;
					rect.Width = Math.Abs(stepX);
					rect.Height = A_1.aqlc;
				}
				else if (angle <= Math.PI / 4.0)
				{
					rect.X = (stepX < 0f) ? (array[0].X + (i + 1) * stepX) : (array[0].X + i * stepX);
					rect.Y = (stepY > 0f) ? (array[0].Y + (i + 1) * stepY) : (array[0].Y + i * stepY);
					rect.Width = Math.Abs(stepX);
					rect.Height = A_1.aqlc;
				}
				else
				{
					rect.X = (stepY > 0f) ? (array[0].X + i * stepX) : (array[0].X + (i + 1) * stepX);
					// On steep lines the box is pushed off the line by gap·sin(angle). It moves
					// left by its own width when both steps share a sign.
					rect.X = (stepX * stepY <= 0f) ? (rect.X + gap * (float)Math.Sin(angle)) : (rect.X - gap * (float)Math.Sin(angle) - A_1.aqlb);
					rect.Y = (stepY > 0f) ? (array[0].Y + i * stepY) : (array[0].Y + (i + 1) * stepY);
					rect.Y += (Math.Abs(stepY) - A_1.aqlc) * (float)Math.Sin(angle) / 2f;
					rect.Width = A_1.aqlb;
					rect.Height = A_1.aqlc;
				}
			}
			else if (!flag && A_1.__n6f4b6612125fb3a0daecd279() == LayoutMode.Low)
			{
				if (array[0].Y == array[1].Y)
				{
					rect.X = (stepX > 0f) ? (array[0].X + i * stepX) : (array[0].X + (i + 1) * stepX);
					// Here the box sits above the line.
					rect.Y = array[0].Y - A_1.aqlc - gap;
					rect.Width = Math.Abs(stepX);
					rect.Height = A_1.aqlc;
				}
				else if (angle <= Math.PI / 4.0)
				{
					rect.X = (stepX < 0f) ? (array[0].X + (i + 1) * stepX) : (array[0].X + i * stepX);
					rect.Y = (stepY < 0f) ? (array[0].Y + (i + 1) * stepY) : (array[0].Y + i * stepY);
					rect.Y -= A_1.aqlc;
					rect.Width = Math.Abs(stepX);
					rect.Height = A_1.aqlc;
				}
				else
				{
					rect.X = (stepY < 0f) ? (array[0].X + i * stepX) : (array[0].X + (i + 1) * stepX);
					rect.X = (stepX * stepY >= 0f) ? (rect.X + gap * (float)Math.Sin(angle)) : (rect.X - gap * (float)Math.Sin(angle) - A_1.aqlb);
					rect.Y = (stepY < 0f) ? (array[0].Y + i * stepY) : (array[0].Y + (i + 1) * stepY);
					rect.Y -= (Math.Abs(stepY) - A_1.aqlc) * (float)Math.Sin(angle) / 2f;
					rect.Y -= A_1.aqlc;
					rect.Width = A_1.aqlb;
					rect.Height = A_1.aqlc;
				}
			}
			else
			{
				// Any other combination leaves the label undrawn.
				continue;
			}
			// Whichever branch ran, the final size is always aqlb by aqlc.
			rect.Width = A_1.aqlb;
			rect.Height = A_1.aqlc;
			DrawRotatedText(A_0, Rectangle.Round(rect), text, style.__nef2d127de37b942baad06145(), style.Font(), style.Color(), Alignment.Center, Alignment.Center);
		}
		DrawStrokeSegments(A_0, A_1, offset, A_1.aqlh.Count);
	}
}
