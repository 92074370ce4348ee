/*
 * Builds a closed triangle path in the given bounds, offset by the shape origin, with its tip
 * placed horizontally by the first geometry adjustment.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

	internal class LinearCurveShape : ShapeBase
	{
		internal LinearCurveShape(RenderContext context, float width, float height, ShapeStyle style) : base(context, width, height, style)
		{
		}

		internal override GraphicsPath CreatePath(RectangleF bounds)
		{
			float apex;
			GraphicsPath graphicsPath = new GraphicsPath();
			PointF[] array = new PointF[3];
			// With no adjustment the tip is centered; otherwise the value is scaled by
			// width/21600, so width 200 and value 5400 put the tip at 50.
			if (ShapeHost.Geometry.Adjustments.Count <= 0)
			{
				apex = bounds.Width / 2f;
			}
			else
			{
				apex = bounds.Width * Convert.ToSingle(((ShapeParameter)ShapeHost.Geometry.Adjustments[0]).GetValue()) / 21600f;
			}
			// Directions 1 and 4 put the tip on top and the base at the bottom; 2 and 3 reverse
			// this.
			switch (ShapeHost.Direction)
			{
			case 1:
			case 4:
				array[0] = new PointF(apex + OriginX, OriginY);
				array[1] = new PointF(bounds.Width + OriginX, bounds.Height + OriginY);
				array[2] = new PointF(OriginX, bounds.Height + OriginY);
				break;
			case 2:
			case 3:
				array[0] = new PointF(OriginX, OriginY);
				array[1] = new PointF(bounds.Width + OriginX, OriginY);
				array[2] = new PointF(apex + OriginX, bounds.Height + OriginY);
				break;
			}
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[0]);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
	}
