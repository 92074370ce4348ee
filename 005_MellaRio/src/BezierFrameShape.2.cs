/*
 * Builds a closed wavy band outline whose top and bottom edges are cubic Bézier curves, joined by
 * the closing segments, with wave height and horizontal shift taken from the adjustment values in
 * mld. The override ignores its bounds argument: it reads position and size from hdn and passes
 * them to BuildPath, which can mirror the finished path horizontally.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class BezierFrameShape : ShapeBase
{
	internal BezierFrameShape(RenderContext context, float width, float height, ShapeStyle2 style)
		: base(context, width, height, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float x = hdn.arlx();
		float y = hdn.arly();
		float width = hdn.arlu();
		float height = hdn.arlv();
		return BuildPath(x, y, width, height);
	}

	private GraphicsPath BuildPath(float x, float y, float width, float height)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float wave = 0f;
		float shift = 0f;
		// Adjustments are in 100000ths: mld[0] scales the height and mld[1] the width; with no
		// values the wave is 12500, so a height of 200 gives a wave of 25 and a shift of 0.
		if (hdn.arlg == null)
		{
			wave = 12500f * height / 100000f;
			shift = 0f * width / 100000f;
		}
		else if (hdn.arlg.mld.Count > 0)
		{
			wave = Convert.ToSingle(hdn.arlg.mld[0]) * height / 100000f;
			shift = hdn.arlg.mld.Count > 1 ? Convert.ToSingle(hdn.arlg.mld[1]) * width / 100000f : 0f;
		}
		else
		{
			wave = 12500f * height / 100000f;
			shift = 0f * width / 100000f;
		}
		// A shift of 30 on width 400 leaves 340 for each curve; the bottom edge, or the top one
		// when the shift is negative, is moved right by 60.
		float innerWidth = width - 2f * Math.Abs(shift);
		bool mirrored = false;
		if (hdn.army() != hdn.armx())
		{
			mirrored = true;
		}
		if (shift >= 0f)
		{
			graphicsPath.AddBezier(x, y + wave, x + innerWidth / 2f, y - 2f * wave, x + 1f * innerWidth / 2f, y + 4f * wave, x + innerWidth, y + wave);
			graphicsPath.AddBezier(x + width, y + height - wave, x + 2f * Math.Abs(shift) + 1f * innerWidth / 2f, y + height + 2f * wave, x + 2f * Math.Abs(shift) + innerWidth / 2f, y + height - 4f * wave, x + 2f * Math.Abs(shift), y + height - wave);
			graphicsPath.CloseFigure();
		}
		else
		{
			graphicsPath.AddBezier(x + 2f * Math.Abs(shift), y + wave, x + 2f * Math.Abs(shift) + innerWidth / 2f, y - 2f * wave, x + 2f * Math.Abs(shift) + innerWidth / 2f, y + 4f * wave, x + width, y + wave);
			graphicsPath.AddBezier(x + innerWidth, y + height - wave, x + innerWidth / 2f, y + height + 2f * wave, x + innerWidth / 2f, y + height - 4f * wave, x, y + height - wave);
			graphicsPath.CloseFigure();
		}
		if (mirrored)
		{
			// Reflects about the vertical line at x + width/2, so a point at x lands at x + width.
			using (Matrix flip = new Matrix(-1, 0, 0, 1, 2 * x + width, 0))
			{
				graphicsPath.Transform(flip);
			}
		}
		return graphicsPath;
	}
}
