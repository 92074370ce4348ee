/*
 * Builds the outline of a four-pointed star for ShapeBase: tips at the midpoints of the bounds'
 * sides, inner corners on a smaller ellipse sized by the first DrawingState.aqep.mdr value, or
 * 13542 by default.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcChevronShape : ShapeBase
{
	internal ArcChevronShape(RenderContext context, float width, float height, ShapeStyle style)
		: base(context, width, height, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		// The names are swapped: height holds the bounds width and width holds the bounds height.
		float height = bounds.Width;
		float width = bounds.Height;
		float num = 0f;
		if (DrawingState.aqep != null)
		{
			// Both conditional branches yield width, since Min picks it when height > width and
			// Max picks it otherwise; the factor is per 100000.
			num = ((DrawingState.aqep.mdr.Count <= 0) ? (((height > width) ? Math.Min(height, width) : Math.Max(height, width)) * 13542f / 100000f) : (((height > width) ? Math.Min(height, width) : Math.Max(height, width)) * Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000f));
		}
		else
		{
			num = ((height > width) ? Math.Min(height, width) : Math.Max(height, width)) * 13542f / 100000f;
		}
		float num2 = width / 2f - num;
		float num3 = width - 2f * num2;
		// num3 is 2 * num; for 200x100 bounds, num = 13.542, giving inner radii 27.084 across and
		// 13.542 down.
		float num4 = num3 * height / width;
		GraphicsPath obj = new GraphicsPath();
		PointF[] array = new PointF[3];
		int i = 0;
		for (; i < 4; i++)
		{
			// Sine is negated because screen y grows downward; each pass draws tip, diagonal inner
			// corner, next tip.
			array[0] = new PointF((float)((double)(x + height / 2f) + Math.Cos(AngleConverter3.afrj(i * 90)) * (double)height / 2.0), (float)((double)(y + width / 2f) + (0.0 - Math.Sin(AngleConverter3.afrj(i * 90)) * (double)width / 2.0)));
			array[1] = new PointF((float)((double)(x + height / 2f) + Math.Cos(AngleConverter3.afrj(45 + i * 90)) * (double)num4 / 2.0), (float)((double)(y + width / 2f) + (0.0 - Math.Sin(AngleConverter3.afrj(45 + i * 90)) * (double)num3 / 2.0)));
			array[2] = new PointF((float)((double)(x + height / 2f) + Math.Cos(AngleConverter3.afrj((i + 1) * 90)) * (double)height / 2.0), (float)((double)(y + width / 2f) + (0.0 - Math.Sin(AngleConverter3.afrj((i + 1) * 90)) * (double)width / 2.0)));
			obj.AddLine(array[0], array[1]);
			obj.AddLine(array[1], array[2]);
		}
		return obj;
	}
}
