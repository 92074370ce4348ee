/*
 * Builds a wave-edged rectangle path from two cubic Beziers, one along the top and one along the
 * bottom, which CloseFigure joins with straight sides. The wave depth and horizontal shift come
 * from AppState.appw.lsm when it has entries, and the path is mirrored horizontally when
 * AppState.apro() and AppState.aprn() differ.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedRectangleShape : ShapeBase
{
	internal RoundedRectangleShape(RenderContext3 a_s, Single a_w, Single a_h, ShapeStyle a_b) : base(a_s, a_w, a_h, a_b)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF a_r)
	{
		Single x = a_r.X;
		Single y = a_r.Y;
		Single width = a_r.Width;
		Single height = a_r.Height;
		return this.CreatePath(x, y, width, height);
	}

	private GraphicsPath CreatePath(Single a_x, Single a_y, Single a_w, Single a_h)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		Single waveHeight = 0f;
		Single waveShift = 0f;
		if (AppState.appw != null)
		{
			if (AppState.appw.lsm.Count > 0)
			{
				// Values are in 1/100000 of the size, so an lsm[0] of 12500 with a height of 80
				// gives a wave height of 10.
				waveHeight = Convert.ToSingle(AppState.appw.lsm[0]) * a_h / 100000f;
				waveShift = AppState.appw.lsm.Count > 1 ? Convert.ToSingle(AppState.appw.lsm[1]) * a_w / 100000f : 0f;
			}
			else
			{
				waveHeight = 12500f * a_h / 100000f;
				waveShift = 0f * a_w / 100000f;
			}
		}
		else
		{
			waveHeight = 12500f * a_h / 100000f;
			waveShift = 0f * a_w / 100000f;
		}
		bool mirrored = false;
		if (AppState.apro() != AppState.aprn())
		{
			mirrored = true;
		}
		// The sign of the shift picks which ends of the top and bottom edges are inset by twice
		// its magnitude. innerWidth is what remains: a width of 100 with a shift of 5 gives 90.
		Single innerWidth = a_w - 2f * Math.Abs(waveShift);
		if (waveShift >= 0f)
		{
			graphicsPath.AddBezier(a_x, a_y + waveHeight, a_x + innerWidth / 2f, a_y - 2f * waveHeight, a_x + 1f * innerWidth / 2f, a_y + 4f * waveHeight, a_x + innerWidth, a_y + waveHeight);
			graphicsPath.AddBezier(a_x + a_w, a_y + a_h - waveHeight, a_x + 2f * Math.Abs(waveShift) + 1f * innerWidth / 2f, a_y + a_h + 2f * waveHeight, a_x + 2f * Math.Abs(waveShift) + innerWidth / 2f, a_y + a_h - 4f * waveHeight, a_x + 2f * Math.Abs(waveShift), a_y + a_h - waveHeight);
		}
		else
		{
			graphicsPath.AddBezier(a_x + 2f * Math.Abs(waveShift), a_y + waveHeight, a_x + 2f * Math.Abs(waveShift) + innerWidth / 2f, a_y - 2f * waveHeight, a_x + 2f * Math.Abs(waveShift) + innerWidth / 2f, a_y + 4f * waveHeight, a_x + a_w, a_y + waveHeight);
			graphicsPath.AddBezier(a_x + innerWidth, a_y + a_h - waveHeight, a_x + innerWidth / 2f, a_y + a_h + 2f * waveHeight, a_x + innerWidth / 2f, a_y + a_h - 4f * waveHeight, a_x, a_y + a_h - waveHeight);
		}
		graphicsPath.CloseFigure();
		if (mirrored)
		{
			// Maps x to 2*a_x + a_w - x, which reflects the path about the rectangle's vertical
			// centre line and leaves y unchanged.
			using (Matrix flip = new Matrix(-1, 0, 0, 1, 2 * a_x + a_w, 0))
			{
				graphicsPath.Transform(flip);
			}
		}
		return graphicsPath;
	}
}
