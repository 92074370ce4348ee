/*
 * Builds a trapezoid path in rect whose shorter edge is inset from both ends; zoom 2 and 3 put the
 * short edge on top, and 1 and 4 put it on the bottom.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
using System;

internal class TrapezoidShape2 : ShapeBase2
{
	internal TrapezoidShape2(IGraphicsCanvas canvas, float x, float y, DiagramElement element)
	    : base(canvas, x, y, element)
    {
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		float x = rect.X;
		float y = rect.Y;
		float width = rect.Width;
		float height = rect.Height;
		PointF[] array = new PointF[4];
		// The inset is the width times the first parameter over float_2, or about a quarter of the
		// width, so for a width of 100 the short edge runs from 25.5 to 74.5.
		float inset = 0f;
	    if (class1240_0.Controller.arrayList_0.Count > 0)
	    {
	        inset = rect.Width*
	                 (Convert.ToSingle(((ShapeParameter) class1240_0.Controller.arrayList_0[0]).method_0())/float_2);
	    }
        else
	    {
	        inset = rect.Width*0.2549537f;
	    }
	    switch (class1240_0.zoom)
		{
		case 2:
		case 3:
			array[0] = new PointF(x + inset, y);
			array[1] = new PointF(x + width - inset, y);
			array[2] = new PointF(x + width, y + height);
			array[3] = new PointF(x, y + height);
			break;
		case 1:
		case 4:
			array[0] = new PointF(x, y);
			array[1] = new PointF(x + width, y);
			array[2] = new PointF(x + width - inset, y + height);
			array[3] = new PointF(x + inset, y + height);
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		// AddPolygon closes the outline from the last point back to the first.
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
