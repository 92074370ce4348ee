/*
 * Builds a closed triangular GraphicsPath from the rectangle's width and height, placed at
 * (OffsetX, OffsetY). The rectangle's X and Y are not used. The first adjustment value sets the
 * apex's horizontal position. Direction 1 or 4 puts the apex at top and the base along the bottom;
 * direction 2 or 3 puts the base along the top and the apex at bottom.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TriangleShape : ShapeBase
{
	internal TriangleShape(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF A_0)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[3];
		float num;
		// Adjustments are scaled so that 100000 equals the full width: width 200 with value 25000
		// gives num 50. With no adjustments, the apex sits at half the width.
		if (DrawingState.Adjustments == null)
		{
			num = A_0.Width / 2f;
		}
		else if (DrawingState.Adjustments.Values.Count <= 0)
		{
			num = A_0.Width / 2f;
		}
		else
		{
			num = A_0.Width * Convert.ToSingle(DrawingState.Adjustments.Values[0]) / 100000f;
		}
		switch (DrawingState.Direction)
		{
		case 1:
			array[0] = new PointF(num + OffsetX, OffsetY);
			array[1] = new PointF(A_0.Width + OffsetX, A_0.Height + OffsetY);
			array[2] = new PointF(OffsetX, A_0.Height + OffsetY);
			break;
		case 2:
			array[0] = new PointF(OffsetX, OffsetY);
			array[1] = new PointF(A_0.Width + OffsetX, OffsetY);
			array[2] = new PointF(num + OffsetX, A_0.Height + OffsetY);
			break;
		case 3:
			array[0] = new PointF(OffsetX, OffsetY);
			array[1] = new PointF(A_0.Width + OffsetX, OffsetY);
			array[2] = new PointF(num + OffsetX, A_0.Height + OffsetY);
			break;
		case 4:
			array[0] = new PointF(num + OffsetX, OffsetY);
			array[1] = new PointF(A_0.Width + OffsetX, A_0.Height + OffsetY);
			array[2] = new PointF(OffsetX, A_0.Height + OffsetY);
			break;
		}
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
