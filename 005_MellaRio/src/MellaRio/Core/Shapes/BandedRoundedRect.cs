/*
 * Paints a box-sized shape made of a flat band across one end and a body bounded by half-ellipse
 * curves at each end, then lays out the title text below the band. Draw works out the band height
 * from the element's first controller parameter, fills with brushes built from Sizer(), outlines
 * with the pen built from Spacer(), and finally calls DrawText. The zoom value picks whether the
 * band sits at the top (1 or 4) or at the bottom (2 or 3). The band height is kept in a field so
 * that DrawText, run from Draw after the height is set, can push the text down by it. Smoothing is
 * switched to antialias for the whole pass and restored at the end.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MellaRio.Core.Shapes;

internal class BandedRoundedRect : ShapeBase2
{
	/// <summary>
	/// Set by each Draw call and read by DrawText; it stays 0 until Draw first runs, so a DrawText
	/// call made on its own adds no band offset.
	/// </summary>
	private float bandHeight;

	internal BandedRoundedRect(IGraphicsCanvas graphics, float x, float y, DiagramElement owner)
		: base(graphics, x, y, owner)
	{
	}

	internal override void Draw()
	{
		float x = offsetX;
		float y = offsetY;
		float width = element.Bounds().Width;
		float height = element.Bounds().Height;
		RectangleF rectangleF = new RectangleF(x, y, width, height);
		SmoothingMode smoothingMode = canvas.GetSmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rectangleF);
		Brush brush = DrawingHelper.CreateBrush(element.Sizer(), graphicsPath);
		Pen pen = DrawingHelper.CreatePen(element.Spacer());
		if (element.Controller.Parameters.Count > 0)
		{
			// The band height scales the full height by the parameter over adjustDivisor; with no
			// parameter it is a quarter of the height, so a 100-high shape gets a 25-high band.
			bandHeight = rectangleF.Height * (float)((ShapeParameter)element.Controller.Parameters[0]).GetValue() / adjustDivisor;
		}
		else
		{
			bandHeight = rectangleF.Height * 0.25f;
		}
		PointF[] points = new PointF[4];
		if (!element.Sizer().IsNone())
		{
			// A zero band needs no curves, so the whole rectangle is filled flat.
			if (bandHeight == 0f)
			{
				canvas.FillRectangleFSpan(brush, rectangleF, -1f);
			}
			else
			{
				// Zoom values other than 1 to 4 match no case, so neither fill nor outline is
				// drawn for them, though the text still is.
				switch (element.zoom)
				{
				case 1:
				case 4:
				{
					RectangleF rect = new RectangleF(rectangleF.Location, new SizeF(rectangleF.Width, bandHeight));
					RectangleF arc = new RectangleF(rectangleF.Location, new SizeF(rectangleF.Width, bandHeight));
					// Points 0 and 1 sit on the band's mid-line at the left and right edges;
					// points 3 and 2 sit half a band above the bottom, since b + (H - 2b) + b/2 =
					// H - b/2, which is 87.5 for H = 100 and b = 25.
					points[0] = new PointF(offsetX, bandHeight / 2f + offsetY);
					points[1] = new PointF(rectangleF.Width + offsetX, bandHeight / 2f + offsetY);
					points[2] = new PointF(rectangleF.Width + offsetX, bandHeight + (rectangleF.Height - 2f * bandHeight) + bandHeight / 2f + offsetY);
					points[3] = new PointF(offsetX, bandHeight + (rectangleF.Height - 2f * bandHeight) + bandHeight / 2f + offsetY);
					Brush brush2 = null;
					// A gradient fill gets a shaded brush over the whole rectangle path, a
					// non-white fore colour gets a rect-shaded brush over the band only, and
					// white, compared by ARGB value so alpha must match too, falls back to the
					// plain brush.
					brush2 = ((!element.Sizer().IsGradient()) ? ((element.Sizer().GetForeColor().ToArgb() != Color.White.ToArgb()) ? DrawingHelper.CreateRectShadedBrush(element.Sizer(), rect, 0.8f, 80f) : brush) : DrawingHelper.CreateShadedBrush(element.Sizer(), graphicsPath, 0.8f, 0f));
					// The band is filled before the body, so the body's curved top, the lower half
					// of the band's ellipse, paints over the part of the band below that curve.
					canvas.FillRectF(brush2, rect);
					GraphicsPath obj = new GraphicsPath();
					// Angles run clockwise from the positive x axis in y-down coordinates, so a
					// sweep from 0 to 180 traces the lower half of the ellipse from right to left
					// and ends at point 0.
					obj.AddArc(arc, 0f, 180f);
					obj.AddLine(points[0], points[3]);
					// Moving the same ellipse down to H - b gives the lower curve; sweeping -180
					// from 180 runs left to right through its lowest point and ends at point 2.
					arc.Y = bandHeight + (rectangleF.Height - 2f * bandHeight + offsetY);
					obj.AddArc(arc, 180f, -180f);
					obj.AddLine(points[2], points[1]);
					obj.CloseFigure();
					canvas.FillPath(brush, obj);
					break;
				}
				case 2:
				case 3:
				{
					// Mirror of the top-band case: the band fills the last b of height, and the
					// body's curves are the upper halves of the bottom and top ellipses.
					RectangleF rectangleF2 = new RectangleF(x, y + height - bandHeight, width, bandHeight);
					RectangleF arc2 = new RectangleF(x, y + height - bandHeight, width, bandHeight);
					points[0] = new PointF(offsetX, height - bandHeight / 2f + offsetY);
					points[1] = new PointF(rectangleF.Width + offsetX, height - bandHeight / 2f + offsetY);
					points[2] = new PointF(rectangleF.Width + offsetX, bandHeight / 2f + offsetY);
					points[3] = new PointF(offsetX, bandHeight / 2f + offsetY);
					Brush brush3 = null;
					brush3 = ((!element.Sizer().IsGradient()) ? ((element.Sizer().GetForeColor().ToArgb() != Color.White.ToArgb()) ? DrawingHelper.CreateRectShadedBrush(element.Sizer(), rectangleF2, 0.8f, 80f) : brush) : DrawingHelper.CreateShadedBrush(element.Sizer(), graphicsPath, 0.8f, 0f));
					canvas.FillRectF(brush3, rectangleF2);
					GraphicsPath obj2 = new GraphicsPath();
					// A sweep of -180 from 0 runs right to left over the top of the band's ellipse
					// and ends at point 0.
					obj2.AddArc(arc2, 0f, -180f);
					obj2.AddLine(points[0], points[3]);
					// Shifted to the top edge, the ellipse's upper half, from 180 through 270 to
					// 360, closes the body before the line down the right side.
					arc2.Y = offsetY;
					obj2.AddArc(arc2, 180f, 180f);
					obj2.AddLine(points[2], points[1]);
					obj2.CloseFigure();
					canvas.FillPath(brush, obj2);
					break;
				}
				}
			}
		}
		if (!element.Spacer().IsNone())
		{
			if (bandHeight == 0f)
			{
				// The zero-band outline drops the fractional part of every coordinate, so it can
				// sit up to a pixel off the filled area.
				canvas.DrawRectOutlineInts(pen, (int)x, (int)y, (int)width, (int)height);
			}
			else
			{
				switch (element.zoom)
				{
				case 1:
				case 4:
				{
					RectangleF rect2 = new RectangleF(rectangleF.Location, new SizeF(rectangleF.Width, bandHeight));
					RectangleF rect3 = new RectangleF(rectangleF.Location, new SizeF(rectangleF.Width, bandHeight));
					points[0] = new PointF(offsetX, bandHeight / 2f + offsetY);
					points[1] = new PointF(rectangleF.Width + offsetX, bandHeight / 2f + offsetY);
					points[2] = new PointF(rectangleF.Width + offsetX, bandHeight + (rectangleF.Height - 2f * bandHeight) + bandHeight / 2f + offsetY);
					points[3] = new PointF(offsetX, bandHeight + (rectangleF.Height - 2f * bandHeight) + bandHeight / 2f + offsetY);
					// The outline retraces the fill geometry: the band rectangle, then the two
					// half-ellipses joined by the side lines.
					canvas.DrawRectangleOutlineF(pen, rect2);
					canvas.DrawArcRectF(pen, rect3, 0f, 180f);
					canvas.DrawLineF(pen, points[0], points[3], -1, -1);
					rect3.Y = bandHeight + (rectangleF.Height - 2f * bandHeight + offsetY);
					canvas.DrawArcRectF(pen, rect3, 180f, -180f);
					canvas.DrawLineF(pen, points[2], points[1], -1, -1);
					break;
				}
				case 2:
				case 3:
				{
					RectangleF rectangleF3 = new RectangleF(x, y + height - bandHeight, width, bandHeight);
					RectangleF rect4 = new RectangleF(x, y + height - bandHeight, width, bandHeight);
					points[0] = new PointF(offsetX, height - bandHeight / 2f + offsetY);
					points[1] = new PointF(rectangleF.Width + offsetX, height - bandHeight / 2f + offsetY);
					points[2] = new PointF(rectangleF.Width + offsetX, bandHeight / 2f + offsetY);
					points[3] = new PointF(offsetX, bandHeight / 2f + offsetY);
					canvas.DrawRectangleOutlineF(pen, rectangleF3);
					canvas.DrawArcRectF(pen, rect4, 0f, -180f);
					canvas.DrawLineF(pen, points[0], points[3], -1, -1);
					rect4.Y = offsetY;
					canvas.DrawArcRectF(pen, rect4, 180f, 180f);
					canvas.DrawLineF(pen, points[2], points[1], -1, -1);
					break;
				}
				}
			}
		}
		DrawText();
		canvas.SetSmoothingMode(smoothingMode);
	}

	internal override void DrawText()
	{
		// The clip is reset first so earlier clipping cannot cut the text, and the text box starts
		// from the element bounds rather than the offsets used for drawing.
		canvas.ResetClip();
		RectangleF rectangleF = element.Bounds();
		if (!element.Spacer().IsNone())
		{
			rectangleF.Inflate(0f - element.Spacer().GetWidth() / 2f, 0f - element.Spacer().GetWidth() / 2f);
		}
		float num = DrawingHelper.GetTextIndent(element.TextFont());
		// Right-aligned text is moved in by the font's indent, while left-aligned text loses that
		// indent from its width.
		if (element.PrimaryAlignment() == TextAlignment2.Right || element.PrimaryAlignment() == TextAlignment2.BottomRight)
		{
			rectangleF.X += num;
		}
		else if (element.PrimaryAlignment() == TextAlignment2.Left || element.PrimaryAlignment() == TextAlignment2.BottomLeft)
		{
			rectangleF.Width -= num;
		}
		rectangleF.X += element.Background().GetLeft();
		// Text starts below the top margin plus the band; the height is reduced only by the bottom
		// margin.
		rectangleF.Y += (float)element.Background().GetTop() + bandHeight;
		rectangleF.Width -= element.Background().GetRight();
		rectangleF.Height -= element.Background().GetBottom();
		// A box shorter than one line is grown to the font height about the same centre: 10 high
		// with a 16-high font moves up 3 and becomes 16 high.
		if (rectangleF.Height < element.TextFont().Height)
		{
			float num2 = (element.TextFont().Height - rectangleF.Height) / 2f;
			rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - num2, rectangleF.Width, element.TextFont().Height);
		}
		DrawingHelper.DrawText(canvas, element, rectangleF, element.Title(), element.Mode(), element.TextFont(), element.TextColor(), element.PrimaryAlignment(), element.SecondaryAlignment());
	}
}
