/*
 * Draws a pie wedge in the shape's frame. Its start and end angles come from the first two entries
 * of hyperlink.values, in units where 5400000 is 90 degrees. DrawAdjustedGeometry fills a closed
 * pie path with a brush from TextBody() when that is not empty. It then, separately, strokes only
 * the curved arc with the outline pen when the outline is not none, reading and converting the
 * values again. With no usable start value, both the fill and the stroke fall back to the quarter
 * from 270 to 360 degrees.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PieSliceDrawer : ShapeBase
{
	internal PieSliceDrawer(IGraphicsCanvas targetCanvas, float left, float top, DrawingShape drawingShape) : base(targetCanvas, left, top, drawingShape)
	{
	}

	internal override void DrawAdjustedGeometry()
	{
		SmoothingMode smoothingMode = canvas.GetSmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// The rectangle's position is the draw offset and only its size comes from Frame(); both
		// the fill and the stroke use it.
		RectangleF rect = new RectangleF(offsetX, offsetY, shape.Frame().Width, shape.Frame().Height);
		Pen pen = GraphicsHelper.CreateLinePen(shape.Outline());
		float startValue = 0f;
		float endValue = 0f;
		float startAngle = 0f;
		float sweepAngle = 0f;
		float startDegrees = 0f;
		float endDegrees = 0f;
		if (!shape.TextBody().IsEmpty())
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			// endValue stays 0 unless a second entry exists, so a single positive start still
			// reaches the angle branch.
			if (shape.hyperlink != null)
			{
				if (shape.hyperlink.values.Count > 0)
				{
					// The end value is read only when a second entry is present.
					startValue = Convert.ToSingle(shape.hyperlink.values[0]);
					if (shape.hyperlink.values.Count > 1)
					{
						endValue = Convert.ToSingle(shape.hyperlink.values[1]);
					}
				}
				else
				{
					startValue = 0f;
				}
			}
			else
			{
				startValue = 0f;
			}
			// A negative start, a start and end both zero, or no stored values, draws the fixed
			// quarter wedge from 270 to 360 degrees.
			if (startValue < 0f || (startValue == 0f && endValue <= 0f))
			{
				// The arc runs clockwise from top centre to right middle, and the two lines go to
				// the centre and back up to top centre, closing a wedge in the upper right
				// quarter.
				graphicsPath.AddArc(rect, 270f, 90f);
				graphicsPath.AddLine(offsetX + rect.Width, offsetY + rect.Height / 2f, offsetX + rect.Width / 2f, offsetY + rect.Height / 2f);
				graphicsPath.AddLine(offsetX + rect.Width / 2f, offsetY + rect.Height / 2f, offsetX + rect.Width / 2f, offsetY);
			}
			else
			{
				// Each band divides by its own upper bound and scales by the matching angle, which
				// gives value / 60000 degrees in every band: 8100000 falls in the second band and
				// gives 8100000 / 10800000 * 180 = 135. A value above 21600000 matches no band and
				// leaves the degree variable unchanged.
				if (startValue >= 0f && startValue <= 5400000f)
				{
					startDegrees = startValue / 5400000f * 90f;
				}
				else if (startValue >= 5400000f && startValue <= 1.08E+07f)
				{
					startDegrees = startValue / 1.08E+07f * 180f;
				}
				else if (startValue >= 1.08E+07f && startValue <= 1.62E+07f)
				{
					startDegrees = startValue / 1.62E+07f * 270f;
				}
				else if (startValue >= 1.62E+07f && startValue <= 2.16E+07f)
				{
					startDegrees = startValue / 2.16E+07f * 360f;
				}
				if (endValue >= 0f && endValue <= 5400000f)
				{
					endDegrees = endValue / 5400000f * 90f;
				}
				else if (endValue >= 5400000f && endValue <= 1.08E+07f)
				{
					endDegrees = endValue / 1.08E+07f * 180f;
				}
				else if (endValue >= 1.08E+07f && endValue <= 1.62E+07f)
				{
					endDegrees = endValue / 1.62E+07f * 270f;
				}
				else if (endValue >= 1.62E+07f && endValue <= 2.16E+07f)
				{
					endDegrees = endValue / 2.16E+07f * 360f;
				}
				startAngle = startDegrees;
				// When start and end fall in the same quarter band the sweep is their plain
				// difference, wrapped to a clockwise sweep when negative.
				if (startValue >= 0f && startValue <= 5400000f && endValue >= 0f && endValue <= 5400000f)
				{
					sweepAngle = endDegrees - startDegrees;
				}
				else if (startValue >= 5400000f && startValue <= 1.08E+07f && endValue >= 5400000f && endValue <= 1.08E+07f)
				{
					sweepAngle = endDegrees - startDegrees;
				}
				else if (startValue >= 1.08E+07f && startValue <= 1.62E+07f && endValue >= 1.08E+07f && endValue <= 1.62E+07f)
				{
					sweepAngle = endDegrees - startDegrees;
				}
				else if (startValue >= 1.62E+07f && startValue <= 2.16E+07f && endValue >= 1.62E+07f && endValue <= 2.16E+07f)
				{
					sweepAngle = endDegrees - startDegrees;
				}
				else if (endDegrees - startDegrees < 0f)
				{
					sweepAngle = 360f - Math.Abs(endDegrees - startDegrees);
				}
				else
				{
					sweepAngle = endDegrees - startDegrees;
				}
				// For example, a start of 3000000 (50 degrees) and an end of 1200000 (20 degrees)
				// in the same band give -30 + 360 = 330.
				if (sweepAngle < 0f)
				{
					sweepAngle += 360f;
				}
				// The integer casts truncate the fractional part, so a frame 100.7 wide becomes
				// 100 for the fill, while the outline arc keeps the float rectangle.
				Rectangle rectangle = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
				graphicsPath.AddPie(rectangle, startAngle, sweepAngle);
			}
			// The brush is built for this particular path before filling it.
			Brush brush = GraphicsHelper.CreatePathFillBrush(shape.TextBody(), graphicsPath);
			canvas.FillPath(brush, graphicsPath);
		}
		if (!shape.Outline().IsNone())
		{
			GraphicsPath outlinePath = new GraphicsPath();
			// The stroke reads the values again and applies the same fallback test as the fill, so
			// both fall back together.
			if (shape.hyperlink != null && shape.hyperlink.values.Count > 0)
			{
				startValue = Convert.ToSingle(shape.hyperlink.values[0]);
				if (shape.hyperlink.values.Count > 1)
				{
					endValue = Convert.ToSingle(shape.hyperlink.values[1]);
				}
			}
			else
			{
				startValue = 0f;
			}
			if (startValue < 0f || (startValue == 0f && endValue <= 0f))
			{
				// Only the curved edge is stroked; the lines to the centre are not part of the
				// outline.
				outlinePath.AddArc(rect, 270f, 90f);
			}
			else
			{
				if (startValue >= 0f && startValue <= 5400000f)
				{
					startDegrees = startValue / 5400000f * 90f;
				}
				else if (startValue >= 5400000f && startValue <= 1.08E+07f)
				{
					startDegrees = startValue / 1.08E+07f * 180f;
				}
				else if (startValue >= 1.08E+07f && startValue <= 1.62E+07f)
				{
					startDegrees = startValue / 1.62E+07f * 270f;
				}
				else if (startValue >= 1.62E+07f && startValue <= 2.16E+07f)
				{
					startDegrees = startValue / 2.16E+07f * 360f;
				}
				if (endValue >= 0f && endValue <= 5400000f)
				{
					endDegrees = endValue / 5400000f * 90f;
				}
				else if (endValue >= 5400000f && endValue <= 1.08E+07f)
				{
					endDegrees = endValue / 1.08E+07f * 180f;
				}
				else if (endValue >= 1.08E+07f && endValue <= 1.62E+07f)
				{
					endDegrees = endValue / 1.62E+07f * 270f;
				}
				else if (endValue >= 1.62E+07f && endValue <= 2.16E+07f)
				{
					endDegrees = endValue / 2.16E+07f * 360f;
				}
				startAngle = startDegrees;
				if (startValue >= 0f && startValue <= 5400000f && endValue >= 0f && endValue <= 5400000f)
				{
					sweepAngle = endDegrees - startDegrees;
				}
				else if (startValue >= 5400000f && startValue <= 1.08E+07f && endValue >= 5400000f && endValue <= 1.08E+07f)
				{
					sweepAngle = endDegrees - startDegrees;
				}
				else if (startValue >= 1.08E+07f && startValue <= 1.62E+07f && endValue >= 1.08E+07f && endValue <= 1.62E+07f)
				{
					sweepAngle = endDegrees - startDegrees;
				}
				else if (startValue >= 1.62E+07f && startValue <= 2.16E+07f && endValue >= 1.62E+07f && endValue <= 2.16E+07f)
				{
					sweepAngle = endDegrees - startDegrees;
				}
				else if (endDegrees - startDegrees < 0f)
				{
					sweepAngle = 360f - Math.Abs(endDegrees - startDegrees);
				}
				else
				{
					sweepAngle = endDegrees - startDegrees;
				}
				if (sweepAngle < 0f)
				{
					sweepAngle += 360f;
				}
				// The stroke uses AddArc with the same angles, so it follows the pie's curved edge
				// only.
				outlinePath.AddArc(rect, startAngle, sweepAngle);
			}
			canvas.DrawPathSimple(pen, outlinePath);
		}
		// The saved smoothing mode is restored before DrawText is called.
		canvas.SetSmoothingMode(smoothingMode);
		base.DrawText();
	}
}
