/*
 * Builds a GraphicsPath outlining a plus-shaped cross. Each corner of the bounding rectangle is
 * notched by a square of side val, which gives twelve vertices joined into one closed figure. The
 * notch size comes from the shape's first adjustment value, or from a default fraction when there
 * is none. A non-positive size yields a plain rectangle instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class CrossShape : ShapeRenderer3
{
	internal CrossShape(RenderContext2 A_0, float A_1, float A_2, ShapeStyle A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[12];
		float val = 0f;
		if (Shape.ausx.ShapeAdjustments.Count > 0)
		{
			// The adjustment is in 21600ths of the smaller side, so a value of 5400 on a 100 by 50
			// box gives 50 * 5400 / 21600 = 12.5.
			val = Math.Min(A_0.Width, A_0.Height) * Convert.ToSingle(((ShapeAdjustment)Shape.ausx.ShapeAdjustments[0]).xzz()) / 21600f;
		}
		else
		{
			val = Math.Min(A_0.Width, A_0.Height) * 0.24f;
		}
		if (val <= 0f)
		{
			graphicsPath.AddRectangle(A_0);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// Vertices run clockwise from the upper corner of the left arm, placed relative to
		// OriginLeft and OriginTop rather than A_0's own X and Y.
		array[0] = new PointF(OriginLeft, val + OriginTop);
		array[1] = new PointF(val + OriginLeft, val + OriginTop);
		array[2] = new PointF(val + OriginLeft, OriginTop);
		array[3] = new PointF(A_0.Width - val + OriginLeft, OriginTop);
		array[4] = new PointF(A_0.Width - val + OriginLeft, val + OriginTop);
		array[5] = new PointF(A_0.Width + OriginLeft, val + OriginTop);
		array[6] = new PointF(A_0.Width + OriginLeft, A_0.Height - val + OriginTop);
		array[7] = new PointF(A_0.Width - val + OriginLeft, A_0.Height - val + OriginTop);
		array[8] = new PointF(A_0.Width - val + OriginLeft, A_0.Height + OriginTop);
		array[9] = new PointF(val + OriginLeft, A_0.Height + OriginTop);
		array[10] = new PointF(val + OriginLeft, A_0.Height - val + OriginTop);
		array[11] = new PointF(OriginLeft, A_0.Height - val + OriginTop);
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[5]);
		graphicsPath.AddLine(array[5], array[6]);
		graphicsPath.AddLine(array[6], array[7]);
		graphicsPath.AddLine(array[7], array[8]);
		graphicsPath.AddLine(array[8], array[9]);
		graphicsPath.AddLine(array[9], array[10]);
		graphicsPath.AddLine(array[10], array[11]);
		graphicsPath.AddLine(array[11], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
