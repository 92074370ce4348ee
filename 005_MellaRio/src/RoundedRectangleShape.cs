/*
 * Builds the outline path of a rectangle with rounded corners, or of a plain rectangle when the
 * computed corner radius is zero or negative.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System;

internal class RoundedRectangleShape : ShapeBase2
{
	internal RoundedRectangleShape(IGraphicsCanvas canvas, float x, float y, DiagramElement element)
	    : base(canvas, x, y, element)
    {
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		// Despite its name, this holds the corner radius: the smaller side times the first
		// parameter over float_2, or a fifth of the smaller side.
		float height;
	    if (class1240_0.Controller.arrayList_0.Count > 0)
	    {
	        height = Math.Min(rect.Width, rect.Height)*
	                 Convert.ToSingle(
	                     ((ShapeParameter) class1240_0.Controller.arrayList_0[0]).method_0())/float_2;
	    }
        else
	    {
            height = Math.Min(rect.Width, rect.Height) * 0.2f;
        }
		if (0f >= height)
		{
			graphicsPath.AddRectangle(rect);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// Each corner arc sits in a square twice the radius wide; a 100 by 50 rect with no
		// parameters gets radius 10 and a 20 by 20 square.
		float diameter = height * 2f;
		SizeF size = new SizeF(diameter, diameter);
		RectangleF layoutRectangle = new RectangleF(rect.Location, size);
		// The arcs go clockwise from top-left, and GraphicsPath joins consecutive arcs with
		// straight lines that form the four sides.
		graphicsPath.AddArc(layoutRectangle, 180f, 90f);
		layoutRectangle.X = rect.Right - diameter;
		graphicsPath.AddArc(layoutRectangle, 270f, 90f);
		layoutRectangle.Y = rect.Bottom - diameter;
		graphicsPath.AddArc(layoutRectangle, 0f, 90f);
		layoutRectangle.X = rect.Left;
		graphicsPath.AddArc(layoutRectangle, 90f, 90f);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
