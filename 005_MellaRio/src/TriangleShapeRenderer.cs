/*
 * Builds a closed triangle inside the given bounds, shifted by the renderer's offsets. One corner
 * is placed along the width by the shape's first adjust value, or at the middle by default. The
 * flip mode puts that corner on the top or the bottom edge. The text override places the caption
 * lower in the frame and indents it by an em height plus a quarter of the frame width.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TriangleShapeRenderer : ShapeBase
{
	internal TriangleShapeRenderer(IGraphicsCanvas graphics, float left, float top, DrawingShape drawingShape) : base(graphics, left, top, drawingShape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float num;
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[3];
		if (shape.hyperlink != null)
		{
			if (shape.hyperlink.adjustValues.Count > 0)
			{
				// The corner sits at the width times the adjust value over adjustScale.
				num = bounds.Width * Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustScale;
			}
			else
			{
				// The default puts the corner at half the width, for example 100 for a width of
				// 200.
				num = bounds.Width / 2f;
			}
		}
		else
		{
			num = bounds.Width / 2f;
		}
		switch (shape.flipMode)
		{
		// Modes 1 and 4 put that corner on the top edge over a full-width base; modes 2 and 3 put
		// it on the bottom edge under a full-width top.
		case 1:
			array[0] = new PointF(num + offsetX, offsetY);
			array[1] = new PointF(bounds.Width + offsetX, bounds.Height + offsetY);
			array[2] = new PointF(offsetX, bounds.Height + offsetY);
			break;
		case 2:
			array[0] = new PointF(offsetX, offsetY);
			array[1] = new PointF(bounds.Width + offsetX, offsetY);
			array[2] = new PointF(num + offsetX, bounds.Height + offsetY);
			break;
		case 3:
			array[0] = new PointF(offsetX, offsetY);
			array[1] = new PointF(bounds.Width + offsetX, offsetY);
			array[2] = new PointF(num + offsetX, bounds.Height + offsetY);
			break;
		case 4:
			array[0] = new PointF(num + offsetX, offsetY);
			array[1] = new PointF(bounds.Width + offsetX, bounds.Height + offsetY);
			array[2] = new PointF(offsetX, bounds.Height + offsetY);
			break;
		}
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	internal override void DrawText()
	{
		RectangleF rectangleF = shape.Frame();
		if (!shape.Outline().IsNone())
		{
			rectangleF.Inflate(-(shape.Outline().LineWidth() / 2f), -(shape.Outline().LineWidth() / 2f));
		}
		// The text box starts half the frame height lower, so a 200 by 100 frame moves Y down by
		// 50. The indent below adds a quarter of the width, which is also 50.
		float num = shape.Frame().Width / 4f;
		float num2 = shape.Frame().Height / 2f;
		rectangleF.Y += num2;
		float num3 = GraphicsHelper.GetFontEmHeight(shape.Font());
		switch (shape.FillMode())
		{
		// These modes push the left edge right by the em height plus the quarter width. Value0 and
		// Value8 instead narrow the width by the same amount.
		case TextAlignment2.Value7:
		case TextAlignment2.Value9:
			rectangleF.X += num3 + num;
			break;
		case TextAlignment2.Value0:
		case TextAlignment2.Value8:
			rectangleF.Width -= num3 + num;
			break;
		}
		GraphicsHelper.DrawTextBody(canvas, shape, rectangleF, shape.Caption(), shape.Align(), shape.Font(), shape.Color(), shape.FillMode(), shape.LineMode());
	}
}
