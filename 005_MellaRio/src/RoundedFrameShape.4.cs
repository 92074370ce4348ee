/*
 * Builds a rectangle whose four corners are cut by inward quarter-circle notches, each centred on
 * the corner point itself, with all points shifted by guo and gup. The notch radius is 13% of the
 * height by default, or lsm[0] 100000ths of the shorter side. A radius of zero or less returns the
 * unshifted rectangle A_0.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;

class RoundedFrameShape : ShapeBase
{
    internal RoundedFrameShape(RenderContext3 A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3) 
    {
	}

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
    {
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] pointFArray;
		float single = 0f;
		if (AppState.appw == null)
		{
			single = A_0.Height * 0.13f;
		}
		else if (AppState.appw.lsm.Count <= 0)
		{
			single = A_0.Height * 0.13f;
		}
		else
		{
			single = Math.Min(A_0.Width, A_0.Height) * Convert.ToSingle(AppState.appw.lsm[0]) / 100000f;
		}
		if (single <= 0f)
		{
			graphicsPath.AddRectangle(A_0);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		float single1 = single * 2f;
		SizeF sizeF = new SizeF(single1, single1);
		// A_0 is a local copy, so moving it to (guo - single, gup - single) puts A_0.Right and
		// A_0.Bottom one radius before the far corners. The same box of side 2 * single then
		// centres each arc exactly on a corner.
		A_0.X = -single + guo;
		A_0.Y = -single + gup;
		RectangleF rectangleF = new RectangleF(A_0.Location, sizeF);
		pointFArray = new PointF[] { new PointF(single + guo, gup), new PointF(A_0.Width - single + guo, gup), new PointF(A_0.Width + guo, single + gup), new PointF(A_0.Width + guo, A_0.Height - single + gup), new PointF(A_0.Width - single + guo, A_0.Height + gup), new PointF(single + guo, A_0.Height + gup), new PointF(guo, A_0.Height - single + gup), new PointF(guo, single + gup) };
		PointF[] pointFArray1 = pointFArray;
		// Each -90 degree sweep runs from one edge point to the next around a corner centre, which
		// bows the arc into the shape.
		graphicsPath.AddLine(pointFArray1[6], pointFArray1[7]);
		graphicsPath.AddArc(rectangleF, 90f, -90f);
		graphicsPath.AddLine(pointFArray1[0], pointFArray1[1]);
		rectangleF.X = A_0.Right;
		graphicsPath.AddArc(rectangleF, 180f, -90f);
		graphicsPath.AddLine(pointFArray1[2], pointFArray1[3]);
		rectangleF.Y = A_0.Bottom;
		graphicsPath.AddArc(rectangleF, 270f, -90f);
		graphicsPath.AddLine(pointFArray1[4], pointFArray1[5]);
		rectangleF.X = A_0.Left;
		graphicsPath.AddArc(rectangleF, 360f, -90f);
		graphicsPath.AddLine(pointFArray1[6], pointFArray1[7]);
		return graphicsPath;
	}
}
