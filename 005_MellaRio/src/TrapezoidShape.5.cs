/*
 * Builds a closed trapezoid outline. The inset comes from the first adjustment value scaled by
 * 1/100000 of the shorter side, or is a quarter of that side when no value is given. tmy values
 * 1/4 narrow the top edge and 2/3 narrow the bottom. Corners are placed from
 * originalLeft/originalTop, and A_0 supplies only the size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security;

internal class TrapezoidShape : ShapeBase2
{
	internal TrapezoidShape(RenderContext2 A_0, float A_1, float A_2, spr័ A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath CreateOutline(RectangleF A_0)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float num;
		if (transform.tnk != null && transform.tnk.ᜀ.Count > 0)
		{
			// Example: a 200x100 box with value 50000 gives 100*0.5=50.
			num = Math.Min(A_0.Width, A_0.Height) * (Convert.ToSingle(transform.tnk.ᜀ[0]) / 100000f);
		}
		else
		{
			num = Math.Min(A_0.Width, A_0.Height) * 0.25f;
		}
		// A zero or negative inset gives a plain rectangle.
		if (num <= 0f)
		{
			graphicsPath.AddRectangle(A_0);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		PointF[] array = new PointF[4];
		if (transform.tmy == 1 || transform.tmy == 4)
		{
			// The top edge is pulled in by num at both ends, and the bottom spans the full width.
			array[0] = new PointF(num + originalLeft, originalTop);
			array[1] = new PointF(A_0.Width - num + originalLeft, originalTop);
			array[2] = new PointF(A_0.Width + originalLeft, A_0.Height + originalTop);
			array[3] = new PointF(originalLeft, A_0.Height + originalTop);
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[3]);
			graphicsPath.AddLine(array[3], array[0]);
		}
		else if (transform.tmy == 2 || transform.tmy == 3)
		{
			// The top spans the full width, and the bottom is pulled in by num at both ends.
			array[0] = new PointF(originalLeft, originalTop);
			array[1] = new PointF(A_0.Width + originalLeft, originalTop);
			array[2] = new PointF(A_0.Width - num + originalLeft, A_0.Height + originalTop);
			array[3] = new PointF(num + originalLeft, A_0.Height + originalTop);
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[3]);
			graphicsPath.AddLine(array[3], array[0]);
		}
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
