/*
 * Draws a five-pointed star as ten straight segments that alternate between outer and inner
 * vertices. The inner size comes from adjustment mld[0] in 100000ths, 20040 by default. Width and
 * height are rescaled by trigonometric factors before the vertices are placed, and hdn.arkt
 * chooses between upright and vertically mirrored placement.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class StarShape2 : ShapeBase
{
	internal StarShape2(RenderContext context, float width, float height, ShapeStyle2 style)
		: base(context, width, height, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		// Every branch scales the height: when width > height the minimum is the height, and
		// otherwise the maximum is. With the default factor and a height of 100, inset is 20.04.
		float inset = 0f;
		if (hdn.arlg == null)
		{
			if (width > height)
			{
				inset = Math.Min(width, height) * 20040f / 100000f;
			}
			else
			{
				inset = Math.Max(width, height) * 20040f / 100000f;
			}
		}
		else if (hdn.arlg.mld.Count <= 0)
		{
			if (width > height)
			{
				inset = Math.Min(width, height) * 20040f / 100000f;
			}
			else
			{
				inset = Math.Max(width, height) * 20040f / 100000f;
			}
		}
		else if (width > height)
		{
			inset = Math.Min(width, height) * Convert.ToSingle(hdn.arlg.mld[0]) / 100000f;
		}
		else
		{
			inset = Math.Max(width, height) * Convert.ToSingle(hdn.arlg.mld[0]) / 100000f;
		}
		height = (float)(2f * height / (1.0 + Math.Sin(AngleHelper.agru(54.0))));
		width = (float)(width / Math.Cos(AngleHelper.agru(18.0)));
		// Uses the original bounds height: with height 100 and inset 20.04, offset is 35.96, so
		// innerHeight is the scaled height minus 71.92, and innerWidth keeps the scaled aspect
		// ratio.
		float offset = bounds.Height / 2f - inset + 6f;
		float innerHeight = height - 2f * offset;
		float innerWidth = innerHeight * width / height;
		x = (float)(x - width * (1.0 - Math.Cos(AngleHelper.agru(18.0))) / 2.0);
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[3];
		// Values 1 and 4 place vertices with y growing downward from the centre; 2 and 3 mirror
		// each y across the scaled height; any other value returns an empty path.
		switch (hdn.arkt)
		{
		case 1:
		case 4:
			for (int i = 0; i < 5; i++)
			{
				// Each pass adds the outer vertex at 18 + 72i, the inner one at 54 + 72i and the
				// next outer one, with coordinates truncated to whole numbers by the int casts.
				points[0] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleHelper.agru(18 + i * 72)) * width / 2.0), (float)(int)(y + height / 2f + -Math.Sin(AngleHelper.agru(18 + i * 72)) * height / 2.0));
				points[1] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleHelper.agru(54 + i * 72)) * innerWidth / 2.0), (float)(int)(y + height / 2f + -Math.Sin(AngleHelper.agru(54 + i * 72)) * innerHeight / 2.0));
				points[2] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleHelper.agru(18 + (i + 1) * 72)) * width / 2.0), (float)(int)(y + height / 2f + -Math.Sin(AngleHelper.agru(18 + (i + 1) * 72)) * height / 2.0));
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
			}
			break;
		case 2:
		case 3:
			for (int k = 0; k < 5; k++)
			{
				points[0] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleHelper.agru(18 + k * 72)) * width / 2.0), (float)(int)(y + height - (height / 2f + -Math.Sin(AngleHelper.agru(18 + k * 72)) * height / 2.0)));
				points[1] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleHelper.agru(54 + k * 72)) * innerWidth / 2.0), (float)(int)(y + height - (height / 2f + -Math.Sin(AngleHelper.agru(54 + k * 72)) * innerHeight / 2.0)));
				points[2] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleHelper.agru(18 + (k + 1) * 72)) * width / 2.0), (float)(int)(y + height - (height / 2f + -Math.Sin(AngleHelper.agru(18 + (k + 1) * 72)) * height / 2.0)));
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
			}
			break;
		}
		return graphicsPath;
	}
}
