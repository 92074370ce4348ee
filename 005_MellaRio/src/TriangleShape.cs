/*
 * Builds a right-triangle path sized to rect, with zoom choosing the corner that holds the right
 * angle: 1 bottom-left, 2 top-left, 3 top-right, 4 bottom-right.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

internal class TriangleShape : ShapeBase2
{
	internal TriangleShape(IGraphicsCanvas canvas, float x, float y, DiagramElement element)
	    : base(canvas, x, y, element)
    {
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[3];
	    // Points are offset by float_4 and float_5 rather than by rect.X and rect.Y, so only
	    // rect's size is used; a zoom outside 1 to 4 leaves all three points at (0, 0).
	    switch (class1240_0.zoom)
		{
	        case 1:
			array[0] = new PointF(float_4, float_5);
			array[1] = new PointF(rect.Width + float_4, rect.Height + float_5);
			array[2] = new PointF(float_4, rect.Height + float_5);
		    break;
        case 2:
            array[0] = new PointF(float_4, float_5);
            array[1] = new PointF(rect.Width + float_4, float_5);
            array[2] = new PointF(float_4, rect.Height + float_5);
            break;
        case 3:
            array[0] = new PointF(float_4, float_5);
            array[1] = new PointF(rect.Width + float_4, float_5);
            array[2] = new PointF(rect.Width + float_4, rect.Height + float_5);
            break;
	    case 4:
            array[0] = new PointF(rect.Width + float_4, float_5);
            array[1] = new PointF(rect.Width + float_4, rect.Height + float_5);
            array[2] = new PointF(float_4, rect.Height + float_5);
            break;
		}
		// The three lines trace the triangle in array order, and CloseFigure ends the figure.
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
