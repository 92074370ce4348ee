/*
 * Builds an eighteen-point polygon inside bounds: a horizontal shaft with a head at each end,
 * crossed by a centred vertical bar that runs the full height. Four values from
 * class1065_0.hyperlink.arrayList_0 are each divided by float_2. The first three, scaled by the
 * shorter side, give the shaft thickness, head half-width and head length; the fourth, scaled by
 * the width, gives the bar width. The shape has no direction switch.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CrossArrowShape : ShapeBase
{
	internal CrossArrowShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
	{
	}
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float shaftThickness = 0f;
		float headHalfWidth = 0f;
		float headLength = 0f;
		float stemWidth = 0f;
		PointF[] array = new PointF[18];
		float minSide = Math.Min(bounds.Width, bounds.Height);
		if (this.class1065_0.hyperlink != null)
		{
			// All four values must be present; with fewer, every measure falls back to the
			// defaults, even the ones that were given.
			if (this.class1065_0.hyperlink.arrayList_0.Count > 3)
			{
				shaftThickness = minSide * (Convert.ToSingle(this.class1065_0.hyperlink.arrayList_0[0]) / this.float_2);
				headHalfWidth = minSide * Convert.ToSingle(this.class1065_0.hyperlink.arrayList_0[1]) / this.float_2;
				headLength = minSide * Convert.ToSingle(this.class1065_0.hyperlink.arrayList_0[2]) / this.float_2;
				stemWidth = bounds.Width * Convert.ToSingle(this.class1065_0.hyperlink.arrayList_0[3]) / this.float_2;
			}
			else
			{
				// The default shaft is a quarter of the shorter side, while the head size and bar
				// width come from fixed constants over float_2.
				shaftThickness = minSide * 0.25f;
				headHalfWidth = minSide * 25000f / this.float_2;
				headLength = minSide * 25000f / this.float_2;
				stemWidth = bounds.Width * 48123f / this.float_2;
			}
		}
		else
		{
			shaftThickness = minSide * 0.25f;
			headHalfWidth = minSide * 25000f / this.float_2;
			headLength = minSide * 25000f / this.float_2;
			stemWidth = bounds.Width * 48123f / this.float_2;
		}
		// The points start at the left tip and follow the upper edge: head corner, shaft top, up
		// the bar's left side, across its top, then out to the right head and tip, and back along
		// the lower edge. Example: a 200 by 100 frame at (0,0) with a 25 shaft puts the shaft at y
		// 37.5..62.5, and a bar width of 50 puts the bar at x 75..125.
		array[0] = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
		array[1] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - headHalfWidth);
		array[2] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - shaftThickness / 2f);
		array[3] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f, bounds.Y + bounds.Height / 2f - shaftThickness / 2f);
		array[4] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f, bounds.Y);
		array[5] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Y);
		array[6] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Y + bounds.Height / 2f - shaftThickness / 2f);
		array[7] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - shaftThickness / 2f);
		array[8] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - headHalfWidth);
		array[9] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
		array[10] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f + headHalfWidth);
		array[11] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - shaftThickness / 2f + shaftThickness);
		array[12] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Y + bounds.Height / 2f - shaftThickness / 2f + shaftThickness);
		array[13] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Y + bounds.Height);
		array[14] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f, bounds.Y + bounds.Height);
		array[15] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f, bounds.Y + bounds.Height / 2f - shaftThickness / 2f + shaftThickness);
		array[16] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - shaftThickness / 2f + shaftThickness);
		array[17] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f + headHalfWidth);
		// AddPolygon closes the outline from the last point back to the left tip.
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
