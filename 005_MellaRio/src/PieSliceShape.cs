/*
 * Builds a four-pointed star inside the rectangle. The outer tips sit on the rectangle's inscribed
 * ellipse at 0, 90, 180 and 270 degrees. The inner corners sit at the 45-degree angles on a
 * smaller ellipse whose size comes from the first adjustment.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PieSliceShape : ShapeRenderer3
{
	internal PieSliceShape(RenderContext2 parCanvas, float parX, float parY, ShapeStyle parShapeBean)
		: base(parCanvas, parX, parY, parShapeBean)
	{
	}

	internal override GraphicsPath getPath(RectangleF parRect)
	{
		float x = parRect.X;
		float y = parRect.Y;
		float width = parRect.Width;
		float height = parRect.Height;
		float num = 0f;
		if (Shape.Geometry.ShapeAdjustments.Count > 0)
		{
			ShapeAdjustment adjustment = (ShapeAdjustment)Shape.Geometry.ShapeAdjustments[0];
			// Example: height 100 and adjustment 8100 give 50*(1-0.75) = 12.5; a larger adjustment
			// pulls the inner corners toward the centre.
			num = height / 2f * (1f - System.Convert.ToSingle(adjustment.GetValue()) / 10800f);
		}
		else
		{
			num = height / 2f * 0.24898148f;
		}
		float num2 = height / 2f - num;
		// num3 works out to 2*num, the inner ellipse's height; num4 scales it by the rectangle's
		// aspect ratio.
		float num3 = height - 2f * num2;
		float num4 = num3 * width / height;
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[3];
		for (int i = 0; i < 4; i++)
		{
			// Y subtracts the sine, so the angles turn counter-clockwise on screen. Each pass adds
			// two lines: outer tip to inner corner, then on to the next outer tip.
			array[0] = new PointF((float)((double)(x + width / 2f) + (double)width / 2.0 * Math.Cos(AngleConverter.ToRadians(i * 90))), (float)((double)(y + height / 2f) - (double)height / 2.0 * Math.Sin(AngleConverter.ToRadians(i * 90))));
			array[1] = new PointF((float)((double)(x + width / 2f) + (double)num4 / 2.0 * Math.Cos(AngleConverter.ToRadians(45 + i * 90))), (float)((double)(y + height / 2f) - (double)num3 / 2.0 * Math.Sin(AngleConverter.ToRadians(45 + i * 90))));
			array[2] = new PointF((float)((double)(x + width / 2f) + (double)width / 2.0 * Math.Cos(AngleConverter.ToRadians((i + 1) * 90))), (float)((double)(y + height / 2f) - (double)height / 2.0 * Math.Sin(AngleConverter.ToRadians((i + 1) * 90))));
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
		}
		return graphicsPath;
	}
}
