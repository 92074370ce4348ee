/*
 * Builds a ring outline: an ellipse filling the shape's box plus a second ellipse inset inside it,
 * which the default Alternate fill mode leaves hollow.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class EllipseShape : ShapeBase2
{
	internal EllipseShape(RenderContext2 context, float x, float y, spr័ style)
		: base(context, x, y, style)
	{
	}

	internal override GraphicsPath CreateOutline(RectangleF bounds)
	{
		GraphicsPath graphicsPath = null;
		float left = originalLeft;
		float top = originalTop;
		float width = transform.ᜏ().Width;
		float height = transform.ᜏ().Height;
		float ratio = 0.25f;
		if (transform.tnk != null)
		{
			if (transform.tnk.ᜀ.Count > 0)
			{
				// The first stored value is scaled by 1/100000, so 25000 gives 0.25, the same as
				// the default used when nothing is stored.
				ratio = Convert.ToSingle(transform.tnk.ᜀ[0]) / 100000f;
			}
		}
		float size;
		if (width <= height)
		{
			size = width;
		}
		else
		{
			size = height;
		}
		graphicsPath = new GraphicsPath();
		RectangleF rectangleF = new RectangleF(left, top, width, height);
		graphicsPath.AddEllipse(rectangleF);
		// The inset is ratio times the shorter side on every edge: 200 by 100 at 0.25 insets 25,
		// leaving a 150 by 50 inner ellipse.
		rectangleF.Inflate((0f - ratio) * size, (0f - ratio) * size);
		graphicsPath.AddEllipse(rectangleF);
		return graphicsPath;
	}
}
