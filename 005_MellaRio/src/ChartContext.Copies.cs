// CornerCutShape, moved unchanged out of ChartContext.cs: another version of the CornerCutShape built from its own file (listed in Copies.props).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CornerCutShape : ShapeBase2
{

	internal CornerCutShape(RenderContext2 context, float left, float top, ShapeTransform shapeTransform) : base(context, left, top, shapeTransform)
	{
	}

	/// <summary>
	/// Returns a five-point closed polygon: the bounding rectangle with one corner cut away by a
	/// diagonal.
	/// </summary>
	internal override GraphicsPath CreateOutline(RectangleF bounds)
	{
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        PointF[] array = new PointF[5];
        // Each case cuts off the corner at 20% of the width and height. Orientation 1 cuts
        // top-left, 2 bottom-left, 3 bottom-right and 4 top-right. For a 100 x 50 box in case 3,
        // the cut runs from (100, 40) to (80, 50).
        switch (transform.Orientation)
		{
		case 3:
			array[0] = new PointF(left, top);
			array[1] = new PointF(left + width, top);
			array[2] = new PointF(left + width, top + 0.8f * height);
			array[3] = new PointF(left + 0.8f * width, top + height);
			array[4] = new PointF(left, top + height);
			break;
		case 2:
			array[0] = new PointF(left, top);
			array[1] = new PointF(left + width, top);
			array[2] = new PointF(left + width, top + height);
			array[3] = new PointF(left + 0.2f * width, top + height);
			array[4] = new PointF(left, top + 0.8f * height);
			break;
		case 4:
			array[0] = new PointF(left, top);
			array[1] = new PointF(left + 0.8f * width, top);
			array[2] = new PointF(left + width, top + 0.2f * height);
			array[3] = new PointF(left + width, top + height);
			array[4] = new PointF(left, top + height);
			break;
		case 1:
			array[0] = new PointF(left + 0.2f * width, top);
			array[1] = new PointF(left + width, top);
			array[2] = new PointF(left + width, top + height);
			array[3] = new PointF(left, top + height);
			array[4] = new PointF(left, top + 0.2f * height);
			break;
		// For any other orientation, the array keeps five points at (0,0), so the polygon is
		// degenerate rather than an exception.
		default:
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
