/*
 * Builds a closed band whose top and bottom edges are each two cubic Bézier waves. A wave
 * amplitude and a horizontal shift come from up to two adjustment parameters. The shift shortens
 * each edge's span by twice its magnitude and slides the top and bottom edges in opposite
 * directions. Comparing Hidden() with Locked() chooses between two mirrored layouts. CreatePath
 * uses the element's own rectangle rather than its bounds argument.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class WavePathShape2 : ShapeBase2
{
	internal WavePathShape2(IGraphicsCanvas graphicsCanvas, float originX, float originY, DiagramElement shapeElement)
		: base(graphicsCanvas, originX, originY, shapeElement)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float num = element.X();
		float num2 = element.Y();
		float num3 = element.Width();
		float num4 = element.Height();
		return BuildWavePath(num, num2, num3, num4);
	}

	public GraphicsPath BuildWavePath(float x, float y, float width, float height)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		// With two parameters, the first is the amplitude and the second the shift. With one
		// parameter, Id 327 makes it the amplitude and any other Id makes it the shift. With none,
		// or with more than two, the defaults are an amplitude of 2880 and no shift. The shift is
		// centred on 10800, so a value of 10800 gives zero.
		int count = element.Controller.Parameters.Count;
		if (count != 1)
		{
			if (count == 2)
			{
				num = Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).Value()) * height / adjustScale;
				num2 = (Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[1]).Value()) - 10800f) * width / adjustScale;
			}
			else
			{
				num = 2880f * height / adjustScale;
				num2 = 0f * width / adjustScale;
			}
		}
		else if (((ShapeParameter)element.Controller.Parameters[0]).Id() == 327)
		{
			num = Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).Value()) * height / adjustScale;
			num2 = 0f * width / adjustScale;
		}
		else
		{
			num = 2880f * height / adjustScale;
			num2 = (Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).Value()) - 10800f) * width / adjustScale;
		}
		// num3 is the span each edge covers. With width 200 and num2 = 20, num3 = 160.
		num3 = width - 2f * Math.Abs(num2);
		// The two layouts are mirror images. When Hidden() and Locked() differ, each edge's
		// position and direction of travel are reversed.
		if (element.Hidden() == element.Locked())
		{
			if (num2 >= 0f)
			{
				// Each Bézier covers half the span around the baseline y + num. Its two control
				// points share one x, with y values at -2 and +4 times the amplitude, so each
				// segment forms an S-curve. When num2 >= 0, the top edge runs from x to x + num3.
				// The bottom edge runs back from x + width to x + 2|num2|, which is 40 to 200 in
				// the example.
				graphicsPath.AddBezier(x, y + num, x + num3 / 4f, y - 2f * num, x + 1f * num3 / 4f, y + 4f * num, x + num3 / 2f, y + num);
				graphicsPath.AddBezier(x + 1f * num3 / 2f, y + num, x + 1f * num3 / 2f + num3 / 4f, y - 2f * num, x + 1f * num3 / 2f + 1f * num3 / 4f, y + 4f * num, x + num3, y + num);
				graphicsPath.AddBezier(x + width, y + height - num, x + 2f * Math.Abs(num2) + 3f * num3 / 4f, y + height + 2f * num, x + 2f * Math.Abs(num2) + 3f * num3 / 4f, y + height - 4f * num, x + 2f * Math.Abs(num2) + num3 / 2f, y + height - num);
				graphicsPath.AddBezier(x + 2f * Math.Abs(num2) + num3 / 2f, y + height - num, x + 2f * Math.Abs(num2) + 1f * num3 / 4f, y + height + 2f * num, x + 2f * Math.Abs(num2) + 1f * num3 / 4f, y + height - 4f * num, x + 2f * Math.Abs(num2), y + height - num);
				// Consecutive Béziers in one figure are joined by straight lines. CloseFigure then
				// draws the final side back to the start of the top edge.
				graphicsPath.CloseFigure();
				return graphicsPath;
			}
			// When num2 < 0, the spans swap: the top edge starts at x + 2|num2|, and the bottom
			// edge ends at x.
			graphicsPath.AddBezier(x + 2f * Math.Abs(num2), y + num, x + 2f * Math.Abs(num2) + num3 / 4f, y - 2f * num, x + 2f * Math.Abs(num2) + 1f * num3 / 4f, y + 4f * num, x + 2f * Math.Abs(num2) + num3 / 2f, y + num);
			graphicsPath.AddBezier(x + 2f * Math.Abs(num2) + 1f * num3 / 2f, y + num, x + 2f * Math.Abs(num2) + 1f * num3 / 2f + num3 / 4f, y - 2f * num, x + 2f * Math.Abs(num2) + 1f * num3 / 2f + 1f * num3 / 4f, y + 4f * num, x + width, y + num);
			graphicsPath.AddBezier(x + num3, y + height - num, x + 3f * num3 / 4f, y + height + 2f * num, x + 3f * num3 / 4f, y + height - 4f * num, x + num3 / 2f, y + height - num);
			graphicsPath.AddBezier(x + num3 / 2f, y + height - num, x + 1f * num3 / 4f, y + height + 2f * num, x + 1f * num3 / 4f, y + height - 4f * num, x, y + height - num);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		if (num2 >= 0f)
		{
			graphicsPath.AddBezier(x + width, y + num, x + 2f * Math.Abs(num2) + 3f * num3 / 4f, y - 2f * num, x + 2f * Math.Abs(num2) + 3f * num3 / 4f, y + 4f * num, x + 2f * Math.Abs(num2) + num3 / 2f, y + num);
			graphicsPath.AddBezier(x + 2f * Math.Abs(num2) + 1f * num3 / 2f, y + num, x + 2f * Math.Abs(num2) + num3 / 4f, y - 2f * num, x + 2f * Math.Abs(num2) + num3 / 4f, y + 4f * num, x + 2f * Math.Abs(num2), y + num);
			graphicsPath.AddBezier(x, y + height - num, x + num3 / 4f, y + height + 2f * num, x + num3 / 4f, y + height - 4f * num, x + num3 / 2f, y + height - num);
			graphicsPath.AddBezier(x + num3 / 2f, y + height - num, x + 3f * num3 / 4f, y + height + 2f * num, x + 3f * num3 / 4f, y + height - 4f * num, x + num3, y + height - num);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		graphicsPath.AddBezier(x + num3, y + num, x + 3f * num3 / 4f, y - 2f * num, x + 3f * num3 / 4f, y + 4f * num, x + num3 / 2f, y + num);
		graphicsPath.AddBezier(x + num3 / 2f, y + num, x + num3 / 4f, y - 2f * num, x + num3 / 4f, y + 4f * num, x, y + num);
		graphicsPath.AddBezier(x + 2f * Math.Abs(num2), y + height - num, x + 2f * Math.Abs(num2) + num3 / 4f, y + height + 2f * num, x + 2f * Math.Abs(num2) + num3 / 4f, y + height - 4f * num, x + 2f * Math.Abs(num2) + num3 / 2f, y + height - num);
		graphicsPath.AddBezier(x + 2f * Math.Abs(num2) + num3 / 2f, y + height - num, x + 2f * Math.Abs(num2) + 3f * num3 / 4f, y + height + 2f * num, x + 2f * Math.Abs(num2) + 3f * num3 / 4f, y + height - 4f * num, x + width, y + height - num);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
