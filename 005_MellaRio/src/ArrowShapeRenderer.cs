/*
 * Builds a closed four-sided outline inside the given bounds, shifted by the renderer's offsets.
 * The outline is a trapezoid whose narrow edge is inset by an amount taken from the shape's first
 * adjust value. It falls back to a plain rectangle when that inset is not positive. The flip mode
 * decides whether the top or the bottom edge is the narrow one.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShapeRenderer : ShapeBase
{
	internal ArrowShapeRenderer(IGraphicsCanvas graphics, float left, float top, DrawingShape drawingShape) : base(graphics, left, top, drawingShape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float num;
		if (shape.hyperlink != null)
		{
			if (shape.hyperlink.adjustValues.Count > 0)
			{
				// The inset scales the shorter side by the first adjust value divided by
				// adjustScale.
				num = Math.Min(bounds.Width, bounds.Height) * (Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustScale);
			}
			else
			{
				// The default inset is a quarter of the shorter side, so bounds of 200 by 100 give
				// 25.
				num = (float)((double)Math.Min(bounds.Width, bounds.Height) * 0.25);
			}
		}
		else
		{
			num = (float)((double)Math.Min(bounds.Width, bounds.Height) * 0.25);
		}
		if (num <= 0f)
		{
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		PointF[] array = new PointF[4];
		// Modes 1 and 4 inset the top edge at both ends. With inset 25 and width 200 it runs from
		// x 25 to 175, while the bottom spans the full width.
		if (shape.flipMode == 1 || shape.flipMode == 4)
		{
			array[0] = new PointF(num + offsetX, offsetY);
			array[1] = new PointF(bounds.Width - num + offsetX, offsetY);
			array[2] = new PointF(bounds.Width + offsetX, bounds.Height + offsetY);
			array[3] = new PointF(offsetX, bounds.Height + offsetY);
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[3]);
			graphicsPath.AddLine(array[3], array[0]);
		}
		// Modes 2 and 3 mirror that, keeping the top at full width and insetting the bottom edge
		// instead.
		if (shape.flipMode == 2 || shape.flipMode == 3)
		{
			array[0] = new PointF(offsetX, offsetY);
			array[1] = new PointF(bounds.Width + offsetX, offsetY);
			array[2] = new PointF(bounds.Width - num + offsetX, bounds.Height + offsetY);
			array[3] = new PointF(num + offsetX, bounds.Height + offsetY);
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[3]);
			graphicsPath.AddLine(array[3], array[0]);
		}
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
