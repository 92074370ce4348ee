/*
 * Builds a closed triangle path with its apex at x along one edge and its base spanning the
 * opposite edge; zoom 1 and 4 put the apex on top, 2 and 3 at the bottom.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System;

internal class IsoscelesTriangleShape : ShapeBase2
{
	internal IsoscelesTriangleShape(IGraphicsCanvas canvas, float x, float y, DiagramElement element)
	    : base(canvas, x, y, element)
    {
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[3];
		float x;
	    // x is the rect width times the first parameter over float_2, or half the width, so a
	    // 200-wide rect with no parameters puts the apex at 100 plus float_4.
	    if (class1240_0.Controller.arrayList_0.Count > 0)
	    {
	        x = rect.Width*
	            Convert.ToSingle(((ShapeParameter) class1240_0.Controller.arrayList_0[0]).method_0())/float_2;
	    }
        else
	    {
	        x = rect.Width/2;
	    }
	    switch (class1240_0.zoom)
		{
		case 1:
			// Points are offset by float_4 and float_5 rather than by rect.X and rect.Y, so only
			// rect's size is used.
			array[0] = new PointF(x + float_4, float_5);
			array[1] = new PointF(rect.Width + float_4, rect.Height + float_5);
			array[2] = new PointF(float_4, rect.Height + float_5);
			break;
		case 2:
			array[0] = new PointF(float_4, float_5);
			array[1] = new PointF(rect.Width + float_4, float_5);
			array[2] = new PointF(x + float_4, rect.Height + float_5);
			break;
		case 3:
			array[0] = new PointF(float_4, float_5);
			array[1] = new PointF(rect.Width + float_4, float_5);
			array[2] = new PointF(x + float_4, rect.Height + float_5);
			break;
		case 4:
			array[0] = new PointF(x + float_4, float_5);
			array[1] = new PointF(rect.Width + float_4, rect.Height + float_5);
			array[2] = new PointF(float_4, rect.Height + float_5);
			break;
		}
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
